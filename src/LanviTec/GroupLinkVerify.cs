/*
 * Checks group invite links, one a line, without joining, and lists each as valid or not with
 * the group's name and size.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MaterialSkin.Controls;

namespace LanviTec
{
    public class GroupLinkVerify : MyMaterialPopOp
    {
        private MainUC mainUC;
        public MaterialMultiLineTextBox2 txtLinks;
        public MaterialButton btnVerify;
        public DataGridView dataGridView1;

        public GroupLinkVerify(MainUC _mainUC)
        {
            InitializeComponent();
            mainUC = _mainUC;
            Text = Strings.GroupLinkVerify + " - " + mainUC.sessionName;
        }

        /// <summary>
        /// Checks the links one at a time in input order, awaiting each before the next. The button
        /// stays disabled for the whole run, so a second click cannot start an overlapping pass
        /// over the same grid.
        /// </summary>
        public async void btnVerify_Click(object sender, EventArgs e)
        {
            // Takes the trimmed, non-empty lines. Duplicates are kept, so each copy is checked and
            // listed again.
            var links = txtLinks.Lines.Select(x => x.Trim()).Where(x => x != "").ToList();
            if (links.Count == 0)
            {
                Utils.showError(Strings.PleaseEnterGroupLinks);
                return;
            }
            btnVerify.Enabled = false;
            dataGridView1.Rows.Clear();
            foreach (var link in links)
            {
                var info = await WPPHelper.getGroupInfoFromInviteCode(mainUC.wv, link);
                // A null result and a result flagged not valid both count as invalid. info is only
                // read for name and size when it is non-null and valid.
                bool valid = info != null && info.valid;
                // Cells follow the column order set in InitializeComponent: link, status, group
                // name, member count. Invalid rows leave the last two empty.
                dataGridView1.Rows.Add(link, valid ? Strings.Valid : Strings.Invalid, valid ? info.name : "", valid ? info.size.ToString() : "");
            }
            btnVerify.Enabled = true;
        }

        private void InitializeComponent()
        {
            txtLinks = new MaterialMultiLineTextBox2 { Hint = Strings.GroupLinks, Location = new Point(12, 75), Size = new Size(560, 150), ScrollBars = ScrollBars.Vertical };
            btnVerify = new MaterialButton { Text = Strings.Verify, Location = new Point(472, 232), Width = 100 };
            btnVerify.Click += btnVerify_Click;
            dataGridView1 = new DataGridView { Location = new Point(12, 270), Size = new Size(560, 220), AllowUserToAddRows = false, ReadOnly = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            dataGridView1.Columns.Add("Link", Strings.Link);
            dataGridView1.Columns.Add("Status", Strings.Status);
            dataGridView1.Columns.Add("GroupName", Strings.GroupName);
            dataGridView1.Columns.Add("Size", Strings.MemberCount);
            ClientSize = new Size(584, 502);
            Controls.AddRange(new Control[] { txtLinks, btnVerify, dataGridView1 });
            FormClosed += (s, e) => mainUC.groupLinkVerifyClosed();
        }
    }
}
