// Stand-in for MaterialSkin.2 MaterialDialog and MaterialSnackBar.
using System.Drawing;
using System.Windows.Forms;

namespace MaterialSkin.Controls
{
    public class MaterialDialog : MaterialForm
    {
        /// <summary>
        /// UseAccentColor is ignored here; in MaterialSkin it gives the dialog's buttons the accent
        /// colour.
        /// </summary>
        public MaterialDialog(Form ParentForm, string Title, string Text, string ValidationButtonText = "OK",
            bool ShowCancelButton = false, string CancelButtonText = "CANCEL", bool UseAccentColor = false)
        {
            this.Text = Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(400, 150);
            var label = new MaterialLabel { Text = Text, Location = new Point(16, 16), Size = new Size(368, 80) };
            var ok = new MaterialButton { Text = ValidationButtonText, DialogResult = DialogResult.OK, Size = new Size(100, 32), Location = new Point(284, 106) };
            var cancel = new MaterialButton { Text = CancelButtonText, DialogResult = DialogResult.Cancel, Size = new Size(100, 32), Location = new Point(176, 106), Visible = ShowCancelButton };
            Controls.AddRange(new Control[] { label, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            MaterialSkinManager.Instance.AddFormToManage(this);
        }
    }

    public class MaterialSnackBar : MaterialForm
    {
        readonly Timer timer = new Timer();

        public MaterialSnackBar(string Text, string ActionButtonText, bool UseAccentColor = false)
            : this(Text, 3000, ActionButtonText) { }

        public MaterialSnackBar(string Text, int Duration, string ActionButtonText)
        {
            this.Text = Text;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.FromArgb(50, 50, 50);
            ForeColor = Color.White;
            ClientSize = new Size(400, 48);
            var label = new MaterialLabel { Text = Text, Location = new Point(12, 0), Size = new Size(290, 48), TextAlign = ContentAlignment.MiddleLeft };
            var action = new MaterialButton { Text = ActionButtonText, Location = new Point(308, 8), Size = new Size(84, 32), ForeColor = Color.White };
            action.Click += (s, e) => Close();
            Controls.Add(label);
            if (!string.IsNullOrEmpty(ActionButtonText)) Controls.Add(action);
            timer.Interval = Duration > 0 ? Duration : 3000;
            timer.Tick += (s, e) => Close();
            FormClosed += (s, e) => timer.Dispose();
        }

        protected override bool ShowWithoutActivation => true;

        /// <summary>
        /// Centres the bar 24 pixels above the owner's bottom edge and shows it at once, where
        /// MaterialSkin's snackbar slides in animated; the timer then closes it.
        /// </summary>
        public void Show(Form owner)
        {
            if (owner != null)
            {
                var r = owner.Bounds;
                Location = new Point(r.Left + (r.Width - Width) / 2, r.Bottom - Height - 24);
            }
            base.Show(owner);
            timer.Start();
        }
    }
}
