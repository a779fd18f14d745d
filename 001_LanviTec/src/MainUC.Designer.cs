namespace LanviTec
{
    partial class MainUC
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

         private void InitializeComponent()
         {
            components = new System.ComponentModel.Container();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            webView21 = new Microsoft.Web.WebView2.WinForms.WebView2();
            webBrowser11 = new System.Windows.Forms.WebBrowser();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)webView21).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            //
            tableLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            tableLayoutPanel1.Controls.Add(webBrowser11, 0, 0);
            tableLayoutPanel1.Controls.Add(webView21, 0, 0);
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(1342, 639);
            tableLayoutPanel1.TabIndex = 3;
            // 
            // webView21
            // 
            webView21.AllowExternalDrop = true;
            webView21.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            webView21.CreationProperties = null;
            webView21.DefaultBackgroundColor = System.Drawing.Color.White;
            webView21.Location = new System.Drawing.Point(3, 3);
            webView21.Name = "webView21";
            webView21.Size = new System.Drawing.Size(1067, 633);
            webView21.TabIndex = 2;
            webView21.ZoomFactor = 1D;
            // 
            // webBrowser11
            // 
            webBrowser11.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            webBrowser11.IsWebBrowserContextMenuEnabled = false;
            webBrowser11.Location = new System.Drawing.Point(1076, 3);
            webBrowser11.MinimumSize = new System.Drawing.Size(20, 20);
            webBrowser11.Name = "webBrowser11";
            webBrowser11.Size = new System.Drawing.Size(263, 633);
            webBrowser11.TabIndex = 3;
            webBrowser11.Url = new System.Uri("about:blank", System.UriKind.Absolute);
            // 
            // MainUC
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "MainUC";
            Size = new System.Drawing.Size(1345, 645);
            Load += MainUC_Load;
            tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)webView21).EndInit();
            ResumeLayout(false);
         }

         private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public Microsoft.Web.WebView2.WinForms.WebView2 wv;
        private System.Windows.Forms.WebBrowser webBrowser11;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView21;
    }
}
