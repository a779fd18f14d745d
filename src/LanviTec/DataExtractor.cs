/*
 * Shows the account's saved contacts, all chats or groups in a grid and exports the grid to an
 * .xlsx built from ChatListTemplate.xlsx, as GroupManagement exports.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanviTec.Alerts;
using MaterialSkin.Controls;

namespace LanviTec
{
    /// <summary>
    /// Fetches rows from the account's web view through WPPHelper and turns each into a two-string
    /// array. It fills the two-column grid and renames the headers for the chosen kind. Export
    /// reads back from the grid, not from the fetched data, so it saves whatever the last
    /// extraction left there. The static exportToExcel writes headers and rows into a copy of the
    /// template.
    /// </summary>
    public class DataExtractor : MyMaterialPopOp
    {
        private MainUC mainUC;
        public MaterialComboBox cmbKind;
        public MaterialButton btnExtract;
        public MaterialButton btnExport;
        public DataGridView dataGridView1;

        public DataExtractor(MainUC _mainUC)
        {
            InitializeComponent();
            mainUC = _mainUC;
            Text = Strings.DataExtractor + " - " + mainUC.sessionName;
        }

        /// <summary>
        /// Index 0 contacts, 1 all chats, 2 groups; a null entry (a fetch that failed) is skipped.
        /// </summary>
        public async void btnExtract_Click(object sender, EventArgs e)
        {
            // While the fetch is pending the button stays disabled, so a second click cannot start
            // another extraction into the same grid.
            btnExtract.Enabled = false;
            dataGridView1.Rows.Clear();
            List<string[]> rows;
            if (cmbKind.SelectedIndex == 2)
                rows = (await WPPHelper.getMyGroups(mainUC.wv)).Where(x => x != null).Select(x => new[] { x.GroupId, x.GroupName }).ToList();
            else
                rows = (cmbKind.SelectedIndex == 1 ? await WPPHelper.getAllChats(mainUC.wv) : await WPPHelper.getMyContacts(mainUC.wv))
                    .Where(x => x != null).Select(x => new[] { x.number, x.name }).ToList();
            // Headers change only after the fetch, so during the await the grid still shows the
            // previous kind's labels.
            dataGridView1.Columns[0].HeaderText = cmbKind.SelectedIndex == 2 ? Strings.GroupId : Strings.Number;
            dataGridView1.Columns[1].HeaderText = cmbKind.SelectedIndex == 2 ? Strings.GroupName : Strings.Name;
            rows.ForEach(x => dataGridView1.Rows.Add(x));
            btnExtract.Enabled = true;
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog exports nothing and shows no alert.
            var dialog = new SaveFileDialog { FileName = "Data_Extract_" + mainUC.sessionName + ".xlsx", Filter = "Excel Files (*.xlsx)|*.xlsx" };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                exportData(dialog.FileName);
                Utils.showAlert(Strings.Filedownloadedsuccessfully, Alert.enmType.Success, true, "");
            }
        }

        public void exportData(string path)
        {
            // Each grid row becomes exactly two cells. The cast expects string cell values, which
            // holds for rows added by extraction.
            exportToExcel(path, dataGridView1.Columns.Cast<DataGridViewColumn>().Select(x => x.HeaderText).ToArray(),
                dataGridView1.Rows.Cast<DataGridViewRow>().Select(r => new[] { (string)r.Cells[0].Value, (string)r.Cells[1].Value }).ToList());
        }

        /// <summary>
        /// Writes the headers to row 1 and the rows below them in a copy of ChatListTemplate.xlsx.
        /// </summary>
        public static void exportToExcel(string path, string[] headers, List<string[]> rows)
        {
            // Overwrite is true, so an existing file at the path is replaced. The template name is
            // relative, so it is looked up from the current working directory.
            File.Copy("ChatListTemplate.xlsx", path, true);
            using (OfficeOpenXml.ExcelPackage xlPackage = new OfficeOpenXml.ExcelPackage(new FileInfo(path)))
            {
                var ws = xlPackage.Workbook.Worksheets[1];
                // Cell addresses start at 1, so headers go in row 1 and data starts in row 2.
                // Example: with two headers and three rows, column 1 gets its header at (1,1) and
                // values at (2,1) to (4,1), then column 2 is filled the same way. Each row needs
                // at least as many entries as there are headers.
                for (int c = 0; c < headers.Length; c++)
                {
                    ws.Cells[1, c + 1].Value = headers[c];
                    for (int i = 0; i < rows.Count; i++)
                        ws.Cells[i + 2, c + 1].Value = rows[i][c];
                }
                // Saves into the copy at path; the template file itself is not changed.
                xlPackage.Save();
            }
        }

        private void InitializeComponent()
        {
            cmbKind = new MaterialComboBox { Location = new Point(12, 75), Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
            cmbKind.Items.AddRange(new object[] { Strings.Contacts, Strings.AllChats, Strings.Groups });
            cmbKind.SelectedIndex = 0;
            btnExtract = new MaterialButton { Text = Strings.Extract, Location = new Point(224, 72), Width = 100 };
            btnExtract.Click += btnExtract_Click;
            btnExport = new MaterialButton { Text = Strings.Export, Location = new Point(336, 72), Width = 100 };
            btnExport.Click += btnExport_Click;
            dataGridView1 = new DataGridView { Location = new Point(12, 115), Size = new Size(560, 340), AllowUserToAddRows = false, ReadOnly = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            dataGridView1.Columns.Add("Id", Strings.Number);
            dataGridView1.Columns.Add("Name", Strings.Name);
            ClientSize = new Size(584, 467);
            Controls.AddRange(new Control[] { cmbKind, btnExtract, btnExport, dataGridView1 });
            FormClosed += (s, e) => mainUC.dataExtractorClosed();
        }
    }
}
