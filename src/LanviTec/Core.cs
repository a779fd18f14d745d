/*
 * Shared window pieces: the pop-up base form, the toast alert, the wait window, the file logger
 * and the program's placeholder images.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MaterialSkin;
using MaterialSkin.Controls;

namespace LanviTec
{
    /// <summary>
    /// Base of every pop-up window: registers the form with the shared skin manager.
    /// </summary>
    public class MyMaterialPopOp : MaterialForm
    {
        public MyMaterialPopOp()
        {
            MaterialSkinManager.Instance.AddFormToManage(this);
            Icon = Strings.AppIcon;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }

    /// <summary>
    /// Collects timestamped lines for one process name; Complete appends them to that process's
    /// file in the process-logger folder.
    /// </summary>
    public class Logger
    {
        private readonly string filePath;
        private readonly StringBuilder lines = new StringBuilder();

        public Logger(string processName)
        {
            filePath = Path.Combine(Config.GetProcessLoggerFolderPath(), processName + ".log");
        }

        public void WriteLog(string text)
        {
            lines.AppendLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text);
        }

        public void Complete()
        {
            File.AppendAllText(filePath, lines.ToString());
        }
    }
}

namespace LanviTec.Properties
{
    public static class Resources
    {
        public static Bitmap icons8_add_24px => new Bitmap(24, 24);
        public static Bitmap icons8_export_48px => new Bitmap(48, 48);
    }
}

namespace LanviTec.Core
{
    /// <summary>
    /// Top-most wait window whose label the caller updates while it works.
    /// </summary>
    public class Progressbar : MyMaterialPopOp
    {
        public MaterialLabel materialLabel1;

        public Progressbar()
        {
            Text = Strings.AppName;
            ClientSize = new Size(360, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            materialLabel1 = new MaterialLabel { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            Controls.Add(materialLabel1);
        }
    }
}

namespace LanviTec.Alerts
{
    /// <summary>
    /// Toast window at the bottom right of the screen; with autoClose it closes itself after a few
    /// seconds, otherwise it stays until it is clicked.
    /// </summary>
    public class Alert : Form
    {
        public enum enmType { Success, Info, Warning, Error }

        private readonly bool autoClose;
        private readonly Label label = new Label { Dock = DockStyle.Fill, Padding = new Padding(8), ForeColor = Color.White };

        public Alert(bool autoClose = true)
        {
            this.autoClose = autoClose;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(340, 90);
            Controls.Add(label);
            label.Click += (s, e) => Close();
        }

        public void showAlert(string message, enmType type, string longMessage = "")
        {
            label.Text = message + (string.IsNullOrEmpty(longMessage) ? "" : Environment.NewLine + longMessage);
            BackColor = type == enmType.Success ? Color.SeaGreen : type == enmType.Info ? Color.RoyalBlue
                : type == enmType.Warning ? Color.DarkOrange : Color.DarkRed;
            var area = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(area.Right - Width - 10, area.Bottom - Height - 10);
            Show();
            if (autoClose)
            {
                var timer = new Timer { Interval = 4000 };
                timer.Tick += (s, e) => { timer.Stop(); Close(); };
                timer.Start();
            }
        }
    }
}
