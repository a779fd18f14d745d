/*
 * Entry point: runs the multi-account window only when the product is activated.
 */
using System;
using System.Windows.Forms;

namespace LanviTec
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs the UI thread in a single-threaded COM apartment, for example for
        /// file dialogs.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Activation is checked before any window opens. On failure, the message goes to both
            // standard error and a dialog, and the program exits.
            if (!Config.IsProductActive())
            {
                Console.Error.WriteLine(Strings.ProductNotActivated);
                Utils.showError(Strings.ProductNotActivated, Strings.AppName);
                return;
            }
            Application.Run(new WaMultiInstance());
        }
    }
}
