/*
 * Edits one account's message signature. On load it reads the stored enabled flag and signature
 * text for the account's profile id. Each click on the checkbox writes the new state to the
 * settings store and tells the owning control to refresh its signature handling. Closing the
 * window always notifies the owning control as well.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MaterialSkin.Controls;

namespace LanviTec
{
    public class MessageSignature : MyMaterialPopOp
    {
        /// <summary>
        /// Supplies the profile id used as the settings key and the session name shown in the
        /// title; it must be set before Load runs.
        /// </summary>
        private MainUC mainUC;
        private MaterialCard materialCard1;
        private MaterialMultiLineTextBox2 materialMultiLineTextBox21;
        private MaterialCheckbox materialCheckbox1;
        private IContainer components = null;

        public MessageSignature(MainUC _mainUC)
        {
            InitializeComponent();

            mainUC = _mainUC;
            Icon = Strings.AppIcon;
        }

        private void MessageSignature_Load(object sender, EventArgs e)
        {
            initLanguages();
            bindExistingValues();
        }

        //binding the exsting values
        private void bindExistingValues()
        {
            var isEnabled = Utils.isSignetureMessageEnabled(mainUC.ProfileId);
            var textSig = Utils.getSignetureText(mainUC.ProfileId);
            // The checkbox starts unchecked from the designer, so it is only ever turned on here.
            // Setting Checked in code does not raise Click, so loading writes nothing back.
            if (isEnabled)
            {
                materialCheckbox1.Checked = true;
            }
            materialMultiLineTextBox21.Text = textSig;
        }


        //setup languages
        private void initLanguages()
        {
            this.Text = Strings.MessageSignature + " - " + mainUC.sessionName;
            materialMultiLineTextBox21.Hint = Strings.EnterYourSignatureHere;
            materialCheckbox1.Text = Strings.EnableMessageSignature;
        }

        private void materialCheckbox1_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void MessageSignature_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, whatever the checkbox state.
            mainUC.messageSignetureClosed();
        }

        private void materialCheckbox1_Click(object sender, EventArgs e)
        {
            // Click fires after the checkbox has toggled, so Checked already holds the state the
            // user just chose.
            if (materialCheckbox1.Checked)
            {
                // Only an exactly empty box is refused: the tick is undone and nothing is stored.
                if (materialMultiLineTextBox21.Text == "")
                {
                    materialCheckbox1.Checked = false;

                    var SnackBarMessage = new MaterialSkin.Controls.MaterialSnackBar
                     (Strings.PleaseaddSignetureMessagetienableit, Strings.OK, true);
                    SnackBarMessage.Show(this);
                }
                else
                {

                    var dbManager = new SqLiteBaseRepository();
                    // The flag is written before the text. The text is saved only when enabling,
                    // so later edits in the box are stored only by ticking the checkbox again.
                    dbManager.setGeneralSettingBYName(statics.settingName_ENABLED_SM, "YES", mainUC.ProfileId);
                    dbManager.setGeneralSettingBYName(statics.settingName_SIGNETURE_TEXT, materialMultiLineTextBox21.Text, mainUC.ProfileId);

                    var SnackBarMessage = new MaterialSkin.Controls.MaterialSnackBar
                         (Strings.MessageSignetureEnabled, Strings.OK, true);
                    SnackBarMessage.Show(this);

                    mainUC.enableDisableMessageSigneture();
                }

            }
            else
            {
                var dbManager = new SqLiteBaseRepository();
                // Disabling writes only the flag, so the stored text is still shown the next time
                // the window opens.
                dbManager.setGeneralSettingBYName(statics.settingName_ENABLED_SM, "NO", mainUC.ProfileId);

                var SnackBarMessage = new MaterialSkin.Controls.MaterialSnackBar
                     (Strings.MessageSignetureDisabled, Strings.OK, true);
                SnackBarMessage.Show(this);

                mainUC.enableDisableMessageSigneture();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.materialCard1 = new MaterialCard();
            this.materialCheckbox1 = new MaterialCheckbox();
            this.materialMultiLineTextBox21 = new MaterialMultiLineTextBox2();
            this.materialCard1.SuspendLayout();
            this.SuspendLayout();
            // 
            // materialCard1
            // 
            this.materialCard1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.materialCard1.BackColor = Color.FromArgb(255, 255, 255);
            this.materialCard1.Controls.Add(this.materialCheckbox1);
            this.materialCard1.Controls.Add(this.materialMultiLineTextBox21);
            this.materialCard1.Depth = 0;
            this.materialCard1.ForeColor = Color.FromArgb(222, 0, 0, 0);
            this.materialCard1.Location = new Point(17, 93);
            this.materialCard1.Margin = new Padding(14);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new Padding(14);
            this.materialCard1.Size = new Size(484, 316);
            this.materialCard1.TabIndex = 0;
            // 
            // materialCheckbox1
            // 
            this.materialCheckbox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.materialCheckbox1.AutoSize = true;
            this.materialCheckbox1.Depth = 0;
            this.materialCheckbox1.Location = new Point(14, 254);
            this.materialCheckbox1.Margin = new Padding(0);
            this.materialCheckbox1.MouseLocation = new Point(-1, -1);
            this.materialCheckbox1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCheckbox1.Name = "materialCheckbox1";
            this.materialCheckbox1.ReadOnly = false;
            this.materialCheckbox1.Ripple = true;
            this.materialCheckbox1.Size = new Size(222, 37);
            this.materialCheckbox1.TabIndex = 1;
            this.materialCheckbox1.Text = "Enable Message Signeture";
            this.materialCheckbox1.UseVisualStyleBackColor = true;
            this.materialCheckbox1.CheckedChanged += new EventHandler(this.materialCheckbox1_CheckedChanged);
            this.materialCheckbox1.Click += new EventHandler(this.materialCheckbox1_Click);
            // 
            // materialMultiLineTextBox21
            // 
            this.materialMultiLineTextBox21.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.materialMultiLineTextBox21.AnimateReadOnly = false;
            this.materialMultiLineTextBox21.BackgroundImageLayout = ImageLayout.None;
            this.materialMultiLineTextBox21.CharacterCasing = CharacterCasing.Normal;
            this.materialMultiLineTextBox21.Cursor = Cursors.IBeam;
            this.materialMultiLineTextBox21.Depth = 0;
            this.materialMultiLineTextBox21.HideSelection = true;
            this.materialMultiLineTextBox21.Hint = "Enter Your Signeture here";
            this.materialMultiLineTextBox21.Location = new Point(18, 18);
            this.materialMultiLineTextBox21.MaxLength = 32767;
            this.materialMultiLineTextBox21.MouseState = MaterialSkin.MouseState.OUT;
            this.materialMultiLineTextBox21.Name = "materialMultiLineTextBox21";
            this.materialMultiLineTextBox21.PasswordChar = '\0';
            this.materialMultiLineTextBox21.ReadOnly = false;
            this.materialMultiLineTextBox21.ScrollBars = ScrollBars.None;
            this.materialMultiLineTextBox21.SelectedText = "";
            this.materialMultiLineTextBox21.SelectionLength = 0;
            this.materialMultiLineTextBox21.SelectionStart = 0;
            this.materialMultiLineTextBox21.ShortcutsEnabled = true;
            this.materialMultiLineTextBox21.Size = new Size(449, 211);
            this.materialMultiLineTextBox21.TabIndex = 0;
            this.materialMultiLineTextBox21.TabStop = false;
            this.materialMultiLineTextBox21.TextAlign = HorizontalAlignment.Left;
            this.materialMultiLineTextBox21.UseSystemPasswordChar = false;
            // 
            // MessageSignature
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(518, 441);
            this.Controls.Add(this.materialCard1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageSignature";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "MessageSignature";
            this.FormClosing += new FormClosingEventHandler(this.MessageSignature_FormClosing);
            this.Load += new EventHandler(this.MessageSignature_Load);
            this.materialCard1.ResumeLayout(false);
            this.materialCard1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
