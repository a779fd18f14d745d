/*
 * ChatGPT settings of one profile (API key, model, max tokens, temperature, reply language, history
 * length, the suggestion button in chats, system prompts one per line), read and saved through the
 * repository; saving applies the suggestion button to the account and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    /// <summary>
    /// Fills the form from the profile's stored model, or from a default model when none is stored.
    /// On Save it validates the numbers, copies every field back into that same model object and
    /// inserts it. The language combo shows names, and languageCodes holds the matching codes in
    /// the same positions, so one index links the two. After saving, MainUC re-applies the
    /// suggestion button and the form closes; closing calls chatGTOSettingsClosed.
    /// </summary>
    public class ChatGPTSettings : MyMaterialPopOp
    {
        private readonly MainUC mainUC;
        private readonly ChatGPTSettingsModel model;
        /// <summary>
        /// Built from the same dictionary, in the same order, as the combo items added in the
        /// constructor. Index i of this list is the code for combo entry i.
        /// </summary>
        private readonly List<string> languageCodes = Utils.bindLanguaheCodes().Keys.ToList();
        public MaterialTextBox2 txtAPIKey, txtMaxTokens, txtTemperature, txtHistoryLength;
        public MaterialComboBox cmbModel, cmbLanguage;
        public MaterialCheckbox chkEnableWithMessages;
        public MaterialMultiLineTextBox2 txtPrompts;
        public MaterialButton btnSave;

        public ChatGPTSettings(MainUC _mainUC)
        {
            mainUC = _mainUC;
            Text = Strings.ChatGPTSettings + " - " + mainUC.sessionName;
            ClientSize = new Size(460, 500);
            txtAPIKey = new MaterialTextBox2 { Hint = Strings.APIKey, Location = new Point(12, 12), Width = 436 };
            cmbModel = new MaterialComboBox { Location = new Point(12, 56), Width = 212, DropDownStyle = ComboBoxStyle.DropDownList };
            cmbLanguage = new MaterialComboBox { Location = new Point(236, 56), Width = 212, DropDownStyle = ComboBoxStyle.DropDownList };
            txtMaxTokens = new MaterialTextBox2 { Hint = Strings.MaxTokens, Location = new Point(12, 96), Width = 136 };
            txtTemperature = new MaterialTextBox2 { Hint = Strings.Temperature, Location = new Point(162, 96), Width = 136 };
            txtHistoryLength = new MaterialTextBox2 { Hint = Strings.HistoryLength, Location = new Point(312, 96), Width = 136 };
            chkEnableWithMessages = new MaterialCheckbox { Text = Strings.ShowTheReplySuggestionButtonInChats, Location = new Point(12, 140), AutoSize = true };
            txtPrompts = new MaterialMultiLineTextBox2 { Hint = Strings.SystemPromptsOnePerLine, Location = new Point(12, 180), Size = new Size(436, 250) };
            btnSave = new MaterialButton { Text = Strings.Save, Location = new Point(12, 450) };
            btnSave.Click += btnSave_Click;
            cmbModel.Items.AddRange(Utils.bindModelCodes().Keys.ToArray());
            cmbLanguage.Items.AddRange(Utils.bindLanguaheCodes().Values.ToArray());
            Controls.AddRange(new Control[] { txtAPIKey, cmbModel, cmbLanguage, txtMaxTokens, txtTemperature, txtHistoryLength, chkEnableWithMessages, txtPrompts, btnSave });
            FormClosed += (s, e) => mainUC.chatGTOSettingsClosed();

            // The fallback model has only a model name and an empty language; it has no API key,
            // numbers or prompts.
            model = new SqLiteBaseRepository().get_chatGTP_SettingsBy_SessionId(mainUC.ProfileId) ?? new ChatGPTSettingsModel { Model = "DefaultChatModel", language = "" };
            txtAPIKey.Text = model.APIKey;
            // If the stored model name is not among the combo items, nothing is selected. Saving
            // then stores "" through Convert.ToString(null).
            cmbModel.SelectedItem = model.Model;
            // IndexOf returns -1 for an empty or unknown code, and Math.Max turns that into 0, the
            // first entry. Example: language "" is not in the list, giving -1, so entry 0 is
            // selected.
            cmbLanguage.SelectedIndex = Math.Max(0, languageCodes.IndexOf(model.language));
            txtMaxTokens.Text = model.MaxTokens;
            txtTemperature.Text = model.Temperature;
            txtHistoryLength.Text = model.historyLenghth.ToString();
            chkEnableWithMessages.Checked = model.enableWithMessages;
            txtPrompts.Text = string.Join(Environment.NewLine, model.prompts);
        }

        public void btnSave_Click(object sender, EventArgs e)
        {
            double temperature;
            int number;
            if (txtAPIKey.Text.Trim() == "")
            {
                Utils.showError(Strings.PleaseEnterTheAPIKey);
                return;
            }
            // Empty max tokens and temperature are allowed and stored as empty text; only
            // non-empty text must parse. The parsed value is discarded and the trimmed text is
            // what gets saved. double.TryParse follows the current culture's decimal separator.
            if (txtMaxTokens.Text.Trim() != "" && !int.TryParse(txtMaxTokens.Text.Trim(), out number))
            {
                Utils.showError(Strings.MaxTokensMustBeAWholeNumber);
                return;
            }
            if (txtTemperature.Text.Trim() != "" && !double.TryParse(txtTemperature.Text.Trim(), out temperature))
            {
                Utils.showError(Strings.TemperatureMustBeANumber);
                return;
            }
            // An empty history length counts as "0". This parse overwrites number, so number holds
            // the history length that historyLenghth receives below.
            if (!int.TryParse(txtHistoryLength.Text.Trim() == "" ? "0" : txtHistoryLength.Text.Trim(), out number))
            {
                Utils.showError(Strings.HistoryLengthMustBeAWholeNumber);
                return;
            }
            model.APIKey = txtAPIKey.Text.Trim();
            model.Model = Convert.ToString(cmbModel.SelectedItem);
            // Index 0 saves an empty code, so the first entry means no language. This matches the
            // load side, which falls back to index 0.
            model.language = cmbLanguage.SelectedIndex > 0 ? languageCodes[cmbLanguage.SelectedIndex] : "";
            model.MaxTokens = txtMaxTokens.Text.Trim();
            model.Temperature = txtTemperature.Text.Trim();
            model.historyLenghth = number;
            model.enableWithMessages = chkEnableWithMessages.Checked;
            // Blank lines and surrounding spaces are dropped. For example, "a", "", "  b " saves
            // as two prompts, "a" and "b".
            model.prompts = txtPrompts.Lines.Select(l => l.Trim()).Where(l => l != "").ToList();
            // Setting sessionId here ties a newly created default model to this profile too.
            model.sessionId = mainUC.ProfileId;
            new SqLiteBaseRepository().insert_chatGPT_settings(model);
            // Called after the insert, so the suggestion button is applied once the settings are
            // stored.
            mainUC.enableDisableChatGPT();
            Close();
        }
    }
}
