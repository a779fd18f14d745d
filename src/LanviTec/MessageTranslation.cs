/*
 * Translation settings of one account: whether incoming messages get a translate link, and the
 * source and target languages. Saving stores them and shows or hides the links at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MaterialSkin.Controls;

namespace LanviTec
{
    /// <summary>
    /// Popup form that edits one account's translation settings; the constructor loads the saved
    /// values into the controls and btnSave_Click writes them back.
    /// </summary>
    public class MessageTranslation : MyMaterialPopOp
    {
        private readonly MainUC mainUC;
        /// <summary>
        /// Language codes in the order their display names are added to both combo boxes, so combo
        /// index i is paired with codes[i] by position.
        /// </summary>
        private readonly List<string> codes;
        public MaterialCheckbox chkEnable;
        public MaterialComboBox cboSource, cboTarget;
        public MaterialButton btnSave;

        public MessageTranslation(MainUC _mainUC)
        {
            mainUC = _mainUC;
            InitializeComponent();
            Text = Strings.MessageTranslation + " - " + mainUC.sessionName;
            var languages = Utils.bindLanguaheCodes();
            codes = languages.Keys.ToList();
            cboSource.Items.AddRange(languages.Values.ToArray());
            cboTarget.Items.AddRange(languages.Values.ToArray());
            chkEnable.Checked = Utils.isMessageTranslationEnabled(mainUC.ProfileId);
            // IndexOf returns -1 when the stored code is not in the list, and SelectedIndex -1
            // leaves the combo with no selection.
            cboSource.SelectedIndex = codes.IndexOf(Utils.isMessageTranslation_Source_Short_code(mainUC.ProfileId));
            cboTarget.SelectedIndex = codes.IndexOf(Utils.isMessageTranslation_Target_Short_code(mainUC.ProfileId));
        }

        /// <summary>
        /// Returns "" both for no selection (-1) and for index 0, so the first list entry counts as
        /// no language; for example index 3 gives codes[3].
        /// </summary>
        private string code(ComboBox cbo)
        {
            return cbo.SelectedIndex > 0 ? codes[cbo.SelectedIndex] : "";
        }

        public void btnSave_Click(object sender, EventArgs e)
        {
            // A target language is required only while translation is enabled; the source may be
            // saved empty.
            if (chkEnable.Checked && code(cboTarget) == "")
            {
                Utils.showError(Strings.PleaseSelectTargetLanguage);
                return;
            }
            var dbManager = new SqLiteBaseRepository();
            dbManager.setGeneralSettingBYName(statics.settingName_EnableTrans, chkEnable.Checked ? "YES" : "NO", mainUC.ProfileId);
            dbManager.setGeneralSettingBYName(statics.settingName_source_language_id, code(cboSource), mainUC.ProfileId);
            dbManager.setGeneralSettingBYName(statics.settingName_target_language_id, code(cboTarget), mainUC.ProfileId);
            // Called only after all three settings are written to the database.
            mainUC.enableDisableMessageTranslation();
            Close();
        }

        /// <summary>
        /// Builds the controls in code; DropDownList style limits both combos to the listed
        /// languages. The FormClosed handler notifies mainUC on every close, including the Close at
        /// the end of a save.
        /// </summary>
        private void InitializeComponent()
        {
            ClientSize = new Size(360, 230);
            MaximizeBox = false;
            chkEnable = new MaterialCheckbox { Text = Strings.EnableMessageTranslation, Location = new Point(12, 12), AutoSize = true };
            cboSource = new MaterialComboBox { Location = new Point(160, 64), Width = 188, DropDownStyle = ComboBoxStyle.DropDownList };
            cboTarget = new MaterialComboBox { Location = new Point(160, 112), Width = 188, DropDownStyle = ComboBoxStyle.DropDownList };
            btnSave = new MaterialButton { Text = Strings.Save, Location = new Point(12, 170) };
            btnSave.Click += btnSave_Click;
            Controls.AddRange(new Control[] { chkEnable, cboSource, cboTarget, btnSave,
                new MaterialLabel { Text = Strings.SourceLanguage, Location = new Point(12, 68), AutoSize = true },
                new MaterialLabel { Text = Strings.TargetLanguage, Location = new Point(12, 116), AutoSize = true } });
            FormClosed += (s, e) => mainUC.sendMessageTranslationClosing();
        }
    }
}
