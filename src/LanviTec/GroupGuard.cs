/*
 * Group-moderation bot of one account: in the chosen groups (those where the account is admin) a
 * message with a link from a member who is not an admin is answered with the warning as a quoted
 * reply and deleted; the warnings are counted and at the limit the member is removed. The choice,
 * the warning and the limit are kept per profile as JSON in the general settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;
using Newtonsoft.Json;
using WASender.Models;

namespace LanviTec
{
    public class GroupGuardSettingsModel
    {
        public List<string> groups { get; set; } = new List<string>();
        public string warning { get; set; } = Strings.LinksAreNotAllowedInThisGroup;
        public int maxWarnings { get; set; } = 3;
    }

    public class GroupGuard : MyMaterialPopOp
    {
        public const string settingName_GROUP_GUARD = "GROUP_GUARD";
        private readonly MainUC mainUC;
        private GroupGuardSettingsModel settings;
        public CheckedListBox lstGroups;
        public MaterialTextBox2 txtWarning;
        public MaterialTextBox2 txtMaxWarnings;
        public MaterialButton btnStart;
        public MaterialButton btnStop;

        public GroupGuard(MainUC _mainUC)
        {
            mainUC = _mainUC;
            Text = Strings.GroupGuard + " - " + mainUC.sessionName;
            ClientSize = new Size(460, 400);
            lstGroups = new CheckedListBox { Location = new Point(12, 12), Size = new Size(436, 220), CheckOnClick = true, DisplayMember = "GroupName" };
            txtWarning = new MaterialTextBox2 { Hint = Strings.WarningText, Location = new Point(12, 244), Width = 436 };
            txtMaxWarnings = new MaterialTextBox2 { Hint = Strings.WarningsBeforeRemoval, Location = new Point(12, 292), Width = 200 };
            btnStart = new MaterialButton { Text = Strings.StartBot, AutoSize = true, Location = new Point(12, 348) };
            btnStop = new MaterialButton { Text = Strings.StopBot, AutoSize = true, Location = new Point(140, 348) };
            btnStart.Click += btnStart_Click;
            btnStop.Click += btnStop_Click;
            Controls.AddRange(new Control[] { lstGroups, txtWarning, txtMaxWarnings, btnStart, btnStop });
            Load += async (s, e) => { init(); await loadGroups(); };
            FormClosing += GroupGuard_FormClosing;
        }

        /// <summary>
        /// Loads the stored settings without showing the window.
        /// </summary>
        public void init()
        {
            string json = new SqLiteBaseRepository().getGeneralSettingBYNameString(settingName_GROUP_GUARD, mainUC.ProfileId);
            settings = json == null ? new GroupGuardSettingsModel() : JsonConvert.DeserializeObject<GroupGuardSettingsModel>(json);
            txtWarning.Text = settings.warning;
            txtMaxWarnings.Text = settings.maxWarnings.ToString();
        }

        /// <summary>
        /// Lists the groups where the account is admin, the guarded ones checked.
        /// </summary>
        public async Task loadGroups()
        {
            var groups = (await WPPHelper.getAllGroupsDetails(mainUC.wv)).Where(g => g.iAmAdmin).ToList();
            lstGroups.Items.Clear();
            foreach (var g in groups)
                lstGroups.Items.Add(new WAPI_GroupModel { GroupId = g.GroupId, GroupName = g.GroupName }, settings.groups.Contains(g.GroupId));
        }

        public void btnStart_Click(object sender, EventArgs e)
        {
            int maxWarnings;
            var groups = lstGroups.CheckedItems.Cast<WAPI_GroupModel>().Select(g => g.GroupId).ToList();
            if (groups.Count == 0)
            {
                Utils.showError(Strings.SelectAtLeastOneGroup);
                return;
            }
            if (txtWarning.Text.Trim() == "")
            {
                Utils.showError(Strings.PleaseEnterAWarningText);
                return;
            }
            if (!int.TryParse(txtMaxWarnings.Text.Trim(), out maxWarnings) || maxWarnings < 1)
            {
                Utils.showError(Strings.WarningsBeforeRemovalMustBeAWholeNumber);
                return;
            }
            settings = new GroupGuardSettingsModel { groups = groups, warning = txtWarning.Text.Trim(), maxWarnings = maxWarnings };
            new SqLiteBaseRepository().setGeneralSettingBYName(settingName_GROUP_GUARD, JsonConvert.SerializeObject(settings), mainUC.ProfileId);
            mainUC.startGBot();
        }

        public void btnStop_Click(object sender, EventArgs e)
        {
            mainUC.stopGBot();
        }

        /// <summary>
        /// Handles a group message that MainUC passes on while the bot runs.
        /// </summary>
        public async void gotNewMessage(IncommingMessageModel msg)
        {
            try
            {
                if (!mainUC._isGroupBorRunnig || settings == null || msg.fromMe)
                    return;
                string author = (msg.author ?? "").Replace("@c.us", "");
                if (!settings.groups.Contains(msg.from) || !Regex.IsMatch(msg.body ?? "", @"(https?://|www\.)\S", RegexOptions.IgnoreCase)
                    || author == "" || await WPPHelper.isGroupAdmin(mainUC.wv, msg.from, author))
                    return;
                await mainUC.sendMessagetoGroup(msg.from, settings.warning, 0, msg.id);
                await WPPHelper.deleteMessage(mainUC.wv, msg.from, msg.id);
                var dbManager = new SqLiteBaseRepository();
                dbManager.InsertWarning(author, msg.body, msg.from);
                if (dbManager.getWarningCount(msg.from, author) >= settings.maxWarnings)
                    await WPPHelper.removeUser(mainUC.wv, msg.from, author);
            }
            catch (Exception ex)
            {
            }
        }

        private void GroupGuard_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While the bot runs MainUC keeps passing group messages to this instance: only hide.
            if (mainUC._isGroupBorRunnig && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
                return;
            }
            mainUC.groupGuardClosed();
        }
    }
}
