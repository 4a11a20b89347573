/*
 * Lists the given room names under the label, preselects the first, and stores the picked room's
 * index in returnValue when OK or Enter is used; Cancel, Escape or closing the window leaves it at
 * -1.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace OutlookAddIn
{
    public partial class FreeRoomForm : Form
    {
        /// <summary>
        /// The index in availableRooms of the room the user picked; -1 when none was.
        /// </summary>
        public int returnValue = -1;

        public FreeRoomForm(List<string> availableRooms, string groupLabel)
        {
            InitializeComponent();
            groupLabelText.Text = groupLabel;
            foreach (string room in availableRooms)
            {
                roomList.Items.Add(room);
            }
            if (roomList.Items.Count > 0)
            {
                roomList.SelectedIndex = 0;
            }
        }

        private void okButton_Click(object sender, System.EventArgs e)
        {
            // With an empty list SelectedIndex is -1, so OK then also reports that no room was
            // picked.
            returnValue = roomList.SelectedIndex;
            Close();
        }
    }
}
