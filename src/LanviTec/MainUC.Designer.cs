namespace LanviTec
{
    partial class MainUC
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The account's tab is gone (unload, delete, rebuild): nothing of it ticks on.
                timerInitChecker?.Stop();
                schedulerTimer?.Stop();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

         private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.WebBrowser webBrowser11;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView21;
    }
}
