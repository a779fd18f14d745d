/*
 * Privacy switches of one account: blur messages, profile names, display pictures, the
 * conversation list and group members. Each change is stored, mirrored in statics and applied to
 * the web client at once; MainUC applies the stored ones when the client loads.
 */
using System;
using System.Drawing;
using LanviTec.Ibjected;
using MaterialSkin.Controls;

namespace LanviTec
{
    /// <summary>
    /// Builds five switches with one helper. Each switch reads its stored value for the profile. On
    /// toggle it saves the value, updates the matching statics flag and runs the matching blur
    /// script on the account's web view. Closing the window calls blurSettingsClosed on MainUC.
    /// </summary>
    public class BlurSettings : MyMaterialPopOp
    {
        private readonly MainUC mainUC;
        public MaterialSwitch swMessages, swProfileNames, swDP, swConversations, swGroupMembers;

        public BlurSettings(MainUC _mainUC)
        {
            mainUC = _mainUC;
            Text = Strings.BlurSettings + " - " + mainUC.sessionName;
            ClientSize = new Size(320, 230);
            MaximizeBox = false;
            // Each lambda pairs one statics flag with its injector method. The setting names come
            // from string fields on statics.
            swMessages = Switch(Strings.BlurMessages, statics.str_blurmessages, 0, on => { statics.blurMessages = on; BlurSettingIject.blurMessages(mainUC.wv, on); });
            swProfileNames = Switch(Strings.BlurProfileNames, statics.str_blurprofilename, 1, on => { statics.blurProfileName = on; BlurSettingIject.blurProfileName(mainUC.wv, on); });
            swDP = Switch(Strings.BlurDisplayPictures, statics.str_blurdp, 2, on => { statics.blurDisplyPoto = on; BlurSettingIject.blurDP(mainUC.wv, on); });
            swConversations = Switch(Strings.BlurConversationList, statics.str_blurconversession, 3, on => { statics.blurConversession = on; BlurSettingIject.blurConversession(mainUC.wv, on); });
            swGroupMembers = Switch(Strings.BlurGroupMembers, statics.str_blurGroupMembers, 4, on => { statics.blurGroupMembers = on; BlurSettingIject.blurGroupMembers(mainUC.wv, on); });
            FormClosed += (s, e) => mainUC.blurSettingsClosed();
        }

        private MaterialSwitch Switch(string text, string settingName, int row, Action<bool> apply)
        {
            var sw = new MaterialSwitch { Text = text, Location = new Point(12, 12 + row * 42), AutoSize = true };
            // Values are stored as the text of bool.ToString ("True" or "False"). Any text that
            // does not parse, including a missing setting, leaves the switch off.
            bool.TryParse(new SqLiteBaseRepository().getGeneralSettingBYNameString(settingName, mainUC.ProfileId), out bool on);
            // Checked is set before the handler is attached, so loading the stored value neither
            // writes to the database nor injects a script.
            sw.Checked = on;
            sw.CheckedChanged += (s, e) =>
            {
                // The value is stored before it is applied, so the database already matches by the
                // time the page changes.
                new SqLiteBaseRepository().setGeneralSettingBYName(settingName, sw.Checked.ToString(), mainUC.ProfileId);
                apply(sw.Checked);
            };
            Controls.Add(sw);
            return sw;
        }
    }
}
