using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Ellelin.ClientStorage;
using OutlookAddIn.BuyNow;
using Xunit;

namespace QuickRoom.Tests
{
    /// <summary>
    /// Sends this process's standard output, which the programs that it starts inherit, into a file
    /// for a while, so that a test reads what the browser stand-in printed.
    /// </summary>
    public class StandardOutputCapture : IDisposable
    {
        [DllImport("libc")]
        private static extern int dup(int fd);

        [DllImport("libc")]
        private static extern int dup2(int fd, int fd2);

        [DllImport("libc")]
        private static extern int close(int fd);

        private string file = Path.GetTempFileName();
        private FileStream stream;
        private int saved;

        public StandardOutputCapture()
        {
            stream = new FileStream(file, FileMode.Open, FileAccess.Write, FileShare.ReadWrite);
            saved = dup(1);
            dup2((int)stream.SafeFileHandle.DangerousGetHandle(), 1);
        }

        /// <summary>
        /// The first whole line that starts with prefix, waiting up to ten seconds for it.
        /// </summary>
        public string WaitForLine(string prefix)
        {
            for (int tries = 0; tries < 100; tries++)
            {
                // Only lines already ended by a newline are whole.
                string[] lines = File.ReadAllText(file).Split('\n');
                string line = lines.Take(lines.Length - 1).FirstOrDefault(text => text.StartsWith(prefix));
                if (line != null)
                    return line;
                Thread.Sleep(100);
            }
            return null;
        }

        public void Dispose()
        {
            dup2(saved, 1);
            close(saved);
            stream.Dispose();
            File.Delete(file);
        }
    }

    /// <summary>
    /// The Buy Now dialog as the add-in shows it, driven through its own buttons; the browser and
    /// the activation server are the stand-ins that stubs/with-stand-ins puts in place.
    /// </summary>
    public class BuyNowTests : IDisposable
    {
        private BuyNowForm form;

        public BuyNowTests()
        {
            DataStoreTests.Reset();
            form = new BuyNowForm();
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private Button Button(string name)
        {
            return (Button)form.Controls.Find(name, true)[0];
        }

        private void Click(string name)
        {
            Button(name).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// The controls of that name that the dialog shows now.
        /// </summary>
        private Control[] Shown(string name)
        {
            return form.Controls.Find(name, true).Where(control => control.Visible).ToArray();
        }

        private string Error(Control control)
        {
            FieldInfo errors = typeof(BuyNowForm).GetField("errorProvider1", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((ErrorProvider)errors.GetValue(form)).GetError(control);
        }

        [Fact]
        public void PurchaseOffersThePaidLevelsAndOpensTheOrderPage()
        {
            Click("next");
            Assert.Equal(new[] { "Standard", "Enterprise" }, Shown("LicenseSelection").Select(level => level.Text));

            string url;
            using (StandardOutputCapture browser = new StandardOutputCapture())
            {
                Click("next");
                url = browser.WaitForLine("https://");
            }
            Assert.Equal("Launched Internet browser to enable payment.", Shown("completionLabel").Single().Text);
            string machine = HttpUtility.UrlEncode(DataStoreTests.Open().UniqueMachineID);
            Assert.Equal("https://usd.swreg.org/cgi-bin/s.cgi?s=YOUR_SHOP_ID&p=YOUR_SHOP_ID-2&d=0&q=1&a=100&t=" + machine + "&x=1", url);
        }

        [Fact]
        public void ABlankKeyIsAskedAgainAndAKeyIsRefused()
        {
            ((RadioButton)form.Controls.Find("enterProductKeyRadio", true)[0]).Checked = true;
            Click("next");
            Control key = Shown("productKey").Single();
            Assert.False(Button("next").Enabled);

            key.Text = "   ";
            Click("next");
            Assert.Equal("Please enter a valid Product Key.", Error(key));
            Assert.Empty(form.Controls.Find("webAnimationIcon", true));

            key.Text = "ABCD-1234-EFGH";
            Click("next");
            Assert.Equal("Product activation failed. No such product key.", Error(Shown("productKey").Single()));
            Assert.Equal(ProductState.Trial, DataStoreTests.Open().GetProductState);
        }
    }
}
