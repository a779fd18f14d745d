/*
 * Shows a campaign's results report inside the dialog and lets the user save it as an HTML file.
 * On load, the report HTML is generated from the transaction model, written to a uniquely named
 * temp file and shown in the embedded browser. Export copies that same temp file to the path the
 * user picks, so it relies on load having run first.
 */
using MaterialSkin;
using MaterialSkin.Controls;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LanviTec.Alerts;
using LanviTec.Models;

namespace LanviTec
{
    public class CampaignReport : MyMaterialPopOp
    {
        /// <summary>
        /// Report source passed in by the caller and read once, on load.
        /// </summary>
        private BroadcastTransactionModel broadcastTransactionModel;
        /// <summary>
        /// Path of the generated report file, set on load, reused by export and deleted on dispose.
        /// </summary>
        private string tmpfile;
        private string scheduleName;
        private MaterialCard materialCard1;
        private WebBrowser webBrowser1;
        private MaterialButton materialButton1;
        private System.ComponentModel.IContainer components = null;

        public CampaignReport(BroadcastTransactionModel _broadcastTransactionModel, string _scheduleName)
        {
            InitializeComponent();
            this.Icon = Strings.AppIcon;
            this.broadcastTransactionModel = _broadcastTransactionModel;
            this.scheduleName = _scheduleName;
        }

        private void CampaignReport_Load(object sender, EventArgs e)
        {
            initLanguages();
            // Keeps script errors in the report page from popping up dialogs.
            webBrowser1.ScriptErrorsSuppressed = true;
            String campaignReportHTML = Utils.GenerateReport(this.broadcastTransactionModel);
            
            // A new GUID on every load keeps separate dialogs from sharing a temp file.
            String reportFileName = Guid.NewGuid().ToString() + ".html";
            tmpfile = Config.GetTempFolderPath() + @"\" + reportFileName;
            System.IO.File.Create(tmpfile).Dispose();

            // StreamWriter overwrites the empty file that was just created.
            using (TextWriter tw = new StreamWriter(tmpfile))
            {
                tw.WriteLine(campaignReportHTML);
            }

            // An absolute path becomes a file URI, so the browser renders the temp copy.
            webBrowser1.Url = new Uri(tmpfile);
        }

        private void initLanguages()
        {
            this.Text = Strings.CampaignReport;
            materialButton1.Text = Strings.Export;
        }

        private void materialButton1_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "HTML File (*.html)|*.html";
            // A null or empty name falls back to a fixed default; "Spring" gives "Spring.html".
            saveFileDialog.FileName = (scheduleName == "" || scheduleName == null ? "NameyourCamaign" : scheduleName) + ".html";
            DialogResult result = saveFileDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                // Overwrite is true, so a file already at the chosen path is replaced.
                System.IO.File.Copy(tmpfile, saveFileDialog.FileName, true);
                Utils.showAlert(Strings.Filedownloadedsuccessfully, Alert.enmType.Success);
            }
            saveFileDialog.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The report's temp file goes with the dialog.
            if (disposing && tmpfile != null)
                File.Delete(tmpfile);
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.materialCard1 = new MaterialCard();
            this.webBrowser1 = new WebBrowser();
            this.materialButton1 = new MaterialButton();
            this.materialCard1.SuspendLayout();
            this.SuspendLayout();
            // 
            // materialCard1
            // 
            this.materialCard1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.materialCard1.BackColor = Color.FromArgb(255, 255, 255);
            this.materialCard1.Controls.Add(this.webBrowser1);
            this.materialCard1.Depth = 0;
            this.materialCard1.ForeColor = Color.FromArgb(222, 0, 0, 0);
            this.materialCard1.Location = new Point(9, 102);
            this.materialCard1.Margin = new Padding(14);
            this.materialCard1.MouseState = MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new Padding(14);
            this.materialCard1.Size = new Size(631, 603);
            this.materialCard1.TabIndex = 0;
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Location = new Point(14, 14);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new Size(603, 575);
            this.webBrowser1.TabIndex = 0;
            // 
            // materialButton1
            // 
            this.materialButton1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.materialButton1.AutoSize = false;
            this.materialButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.materialButton1.Density = MaterialButton.MaterialButtonDensity.Default;
            this.materialButton1.Depth = 0;
            this.materialButton1.HighEmphasis = true;
            this.materialButton1.Icon = Properties.Resources.icons8_export_48px;
            this.materialButton1.Location = new Point(427, 722);
            this.materialButton1.Margin = new Padding(4, 6, 4, 6);
            this.materialButton1.MouseState = MouseState.HOVER;
            this.materialButton1.Name = "materialButton1";
            this.materialButton1.NoAccentTextColor = Color.Empty;
            this.materialButton1.Size = new Size(213, 36);
            this.materialButton1.TabIndex = 1;
            this.materialButton1.Text = "Export";
            this.materialButton1.Type = MaterialButton.MaterialButtonType.Contained;
            this.materialButton1.UseAccentColor = false;
            this.materialButton1.UseVisualStyleBackColor = true;
            this.materialButton1.Click += new EventHandler(this.materialButton1_Click);
            // 
            // CampaignReport
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(655, 773);
            this.Controls.Add(this.materialButton1);
            this.Controls.Add(this.materialCard1);
            this.Name = "CampaignReport";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Campaign Report";
            this.Load += new EventHandler(this.CampaignReport_Load);
            this.materialCard1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
