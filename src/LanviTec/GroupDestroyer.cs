/*
 * Lists the groups where the account is admin; for the selected rows it removes every member but
 * the account and then leaves the group.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MaterialSkin.Controls;
using WASender.Models;

namespace LanviTec
{
    /// <summary>
    /// On load it fills the grid with the groups where the account is admin, keeping each group
    /// model in its row's Tag. The button then works through the selected rows one at a time,
    /// awaiting every removal and the exit before moving on. Progress is written into the status
    /// column.
    /// </summary>
    public class GroupDestroyer : MyMaterialPopOp
    {
        private MainUC mainUC;
        public DataGridView dataGridView1;
        public MaterialButton btnDestroy;

        public GroupDestroyer(MainUC _mainUC)
        {
            InitializeComponent();
            mainUC = _mainUC;
            Text = Strings.GroupDestroyer + " - " + mainUC.sessionName;
        }

        private async void GroupDestroyer_Load(object sender, EventArgs e)
        {
            var groups = await WPPHelper.getMyGroups(mainUC.wv);
            foreach (var item in groups.Where(x => x != null && x.iAmAdmin))
            {
                dataGridView1.Rows.Add(item.GroupName, "");
                dataGridView1.Rows[dataGridView1.RowCount - 1].Tag = item;
            }
        }

        public async void btnDestroy_Click(object sender, EventArgs e)
        {
            var rows = dataGridView1.SelectedRows.Cast<DataGridViewRow>().ToList();
            if (rows.Count == 0)
            {
                Utils.showError(Strings.PleaseSelectGroups);
                return;
            }
            btnDestroy.Enabled = false;
            // The account's own id is fetched once and skipped in the member loop, so the account
            // is never removed by it; it leaves afterwards through groupExit.
            string me = await WPPHelper.getMyUserId(mainUC.wv);
            foreach (var row in rows)
            {
                // Tag holds the model stored on load, which supplies the group id without another
                // lookup.
                var group = (WAPI_GroupModel)row.Tag;
                row.Cells[1].Value = Strings.Running;
                List<string> members = await WPPHelper.GetGroupMembers(group, mainUC.wv);
                foreach (var number in members.Where(x => x != me))
                {
                    await WPPHelper.removeParticipants(group.GroupId, number, mainUC.wv);
                }
                await WPPHelper.groupExit(group.GroupId, mainUC.wv);
                row.Cells[1].Value = Strings.Done;
            }
            // The button is enabled again only after every selected group has finished.
            btnDestroy.Enabled = true;
        }

        private void InitializeComponent()
        {
            dataGridView1 = new DataGridView { Location = new Point(12, 75), Size = new Size(460, 300), AllowUserToAddRows = false, ReadOnly = true, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            dataGridView1.Columns.Add("GroupName", Strings.GroupName);
            dataGridView1.Columns.Add("Status", Strings.Status);
            btnDestroy = new MaterialButton { Text = Strings.RemoveMembersAndLeave, Location = new Point(12, 385), AutoSize = true };
            btnDestroy.Click += btnDestroy_Click;
            ClientSize = new Size(484, 430);
            Controls.AddRange(new Control[] { dataGridView1, btnDestroy });
            Load += GroupDestroyer_Load;
            FormClosed += (s, e) => mainUC.groupDestroyerClosed();
        }
    }
}
