/*
 * A WinForms progress dialog: the constructor sets the bar's range from 0 to size, and each
 * incrementProgress call advances it by one.
 */
using System.Windows.Forms;

namespace OutlookAddIn
{
    public partial class ProcessingForm : Form
    {
        public ProcessingForm(int size)
        {
            InitializeComponent();
            progressBar.Minimum = 0;
            progressBar.Maximum = size;
            progressBar.Step = 1;
        }

        public void incrementProgress()
        {
            progressBar.PerformStep();
        }
    }
}
