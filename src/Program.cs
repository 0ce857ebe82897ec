using System;
using System.Windows.Forms;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    static class Program
    {
        /// <summary>
        /// Reads the current release from the registry file, then opens the main form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                TestHelper.Initialize();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "FSE Upgrade Verification", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Application.Run(new MainForm());
        }
    }
}
