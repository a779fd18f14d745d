/*
 * Joins groups from a list of invite links, one a line, waiting the given seconds between joins,
 * and lists each link as joined or with the reason it failed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanviTec.CustomInputs;
using MaterialSkin.Controls;

namespace LanviTec
{
    public class GroupsJoiner : MyMaterialPopOp
    {
        private MainUC mainUC;
        public MaterialMultiLineTextBox2 txtLinks;
        public Int32TextBox txtDelay;
        private MaterialLabel lblDelay;
        public MaterialButton btnStart;
        public DataGridView dataGridView1;

        public GroupsJoiner(MainUC _mainUC)
        {
            InitializeComponent();
            mainUC = _mainUC;
            Text = Strings.GroupsJoiner + " - " + mainUC.sessionName;
        }

        /// <summary>
        /// Links are the non-empty trimmed lines; a missing or bad delay counts as no delay.
        /// </summary>
        public async void btnStart_Click(object sender, EventArgs e)
        {
            // Duplicate lines are kept, so the same link is joined and listed once per occurrence.
            var links = txtLinks.Lines.Select(x => x.Trim()).Where(x => x != "").ToList();
            if (links.Count == 0)
            {
                Utils.showError(Strings.PleaseEnterGroupLinks);
                return;
            }
            int delay;
            // TryParse leaves delay at 0 when the text is empty or not a number, so no wait
            // happens. A negative value is skipped by the check below as well.
            int.TryParse(txtDelay.Text, out delay);
            btnStart.Enabled = false;
            dataGridView1.Rows.Clear();
            for (int i = 0; i < links.Count; i++)
            {
                // The pause goes between joins, not before the first one. With three links and a
                // delay of 5, there are two 5-second waits, about 10 seconds plus the join time.
                if (i > 0 && delay > 0)
                    await Task.Delay(delay * 1000);
                bool joined = await WPPHelper.JoinGroupAsync(mainUC.wv, links[i]);
                // On failure the status cell shows WPPHelper.GroupJoinFaildReson, read right after
                // this join returns. It holds whatever reason that call left there.
                dataGridView1.Rows.Add(links[i], joined ? Strings.Joined : WPPHelper.GroupJoinFaildReson);
            }
            btnStart.Enabled = true;
        }

        private void InitializeComponent()
        {
            txtLinks = new MaterialMultiLineTextBox2 { Hint = Strings.GroupLinks, Location = new Point(12, 75), Size = new Size(560, 150), ScrollBars = ScrollBars.Vertical };
            lblDelay = new MaterialLabel { Text = Strings.DelayBetweenJoins, Location = new Point(12, 238), AutoSize = true };
            txtDelay = new Int32TextBox { Text = "5", Location = new Point(240, 235), Width = 60 };
            btnStart = new MaterialButton { Text = Strings.Start, Location = new Point(472, 232), Width = 100 };
            btnStart.Click += btnStart_Click;
            dataGridView1 = new DataGridView { Location = new Point(12, 270), Size = new Size(560, 220), AllowUserToAddRows = false, ReadOnly = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            dataGridView1.Columns.Add("Link", Strings.Link);
            dataGridView1.Columns.Add("Status", Strings.Status);
            ClientSize = new Size(584, 502);
            Controls.AddRange(new Control[] { txtLinks, lblDelay, txtDelay, btnStart, dataGridView1 });
            FormClosed += (s, e) => mainUC.groupsJoinerClosed();
        }
    }
}
