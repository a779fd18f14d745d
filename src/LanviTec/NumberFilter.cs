/*
 * Checks phone numbers, typed one a line or taken from an .xlsx's first column, shows each as on
 * the network or not, and exports the ones on the network to .xlsx.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanviTec.Alerts;
using MaterialSkin.Controls;
using WASender.Models;

namespace LanviTec
{
    public class NumberFilter : MyMaterialPopOp
    {
        private MainUC mainUC;
        /// <summary>
        /// Results of the last completed check. Export reads this list rather than the text box, so
        /// editing numbers afterwards does not change what is exported.
        /// </summary>
        private List<NumberFilterFReturnModel> results = new List<NumberFilterFReturnModel>();
        public MaterialMultiLineTextBox2 txtNumbers;
        public MaterialButton btnImport;
        public MaterialButton btnCheck;
        public MaterialButton btnExport;
        public DataGridView dataGridView1;

        public NumberFilter(MainUC _mainUC)
        {
            // InitializeComponent reads mainUC only inside the FormClosed handler, which runs
            // later, so assigning the field afterwards works.
            InitializeComponent();
            mainUC = _mainUC;
            Text = Strings.WhatsAppNumberfilter + " - " + mainUC.sessionName;
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Excel Files (*.xlsx)|*.xlsx" };
            if (dialog.ShowDialog() == DialogResult.OK)
                importNumbers(dialog.FileName);
        }

        /// <summary>
        /// Adds the first column's cells that hold a digit (so a header is skipped) to the numbers.
        /// </summary>
        public void importNumbers(string path)
        {
            using (OfficeOpenXml.ExcelPackage xlPackage = new OfficeOpenXml.ExcelPackage(new FileInfo(path)))
            {
                var ws = xlPackage.Workbook.Worksheets[1];
                var numbers = new List<string>();
                for (int i = 1; ws.Dimension != null && i <= ws.Dimension.End.Row; i++)
                {
                    string text = ws.Cells[i, 1].Text.Trim();
                    // A cell is kept if it contains any digit. Cells are trimmed but not otherwise
                    // cleaned, so "+1 555" is kept as typed.
                    if (text.Any(char.IsDigit))
                        numbers.Add(text);
                }
                // Existing non-blank lines are kept, and the imported numbers are appended after
                // them; blank lines are dropped.
                txtNumbers.Text = string.Join(Environment.NewLine, txtNumbers.Lines.Where(x => x.Trim() != "").Concat(numbers));
            }
        }

        public async void btnCheck_Click(object sender, EventArgs e)
        {
            // Each trimmed, non-blank line becomes one ContactModel. Repeated numbers are not
            // merged.
            var numbers = txtNumbers.Lines.Select(x => x.Trim()).Where(x => x != "").Select(x => new ContactModel { number = x }).ToList();
            if (numbers.Count == 0)
            {
                Utils.showError(Strings.PleaseEnterNumbers);
                return;
            }
            // The button stays disabled while the awaited check runs, so a second click cannot
            // start another check meanwhile.
            btnCheck.Enabled = false;
            dataGridView1.Rows.Clear();
            results = await WPPHelper.validateNumber3(numbers, 0, 0, mainUC.wv);
            foreach (var item in results)
            {
                // One row is added per result, showing item.id and the status turned into a label.
                dataGridView1.Rows.Add(item.id, item.status ? Strings.OnTheNetwork : Strings.NotOnTheNetwork);
            }
            btnCheck.Enabled = true;
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            var dialog = new SaveFileDialog { FileName = "Valid_Numbers_" + mainUC.sessionName + ".xlsx", Filter = "Excel Files (*.xlsx)|*.xlsx" };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                exportNumbers(dialog.FileName);
                Utils.showAlert(Strings.Filedownloadedsuccessfully, Alert.enmType.Success, true, "");
            }
        }

        public void exportNumbers(string path)
        {
            // Only numbers found on the network are written, one per row, under a single Number
            // header.
            DataExtractor.exportToExcel(path, new[] { Strings.Number }, results.Where(x => x.status).Select(x => new[] { x.id }).ToList());
        }

        private void InitializeComponent()
        {
            txtNumbers = new MaterialMultiLineTextBox2 { Hint = Strings.NumbersOneALine, Location = new Point(12, 75), Size = new Size(220, 380), ScrollBars = ScrollBars.Vertical };
            btnImport = new MaterialButton { Text = Strings.UploadExcel, Location = new Point(244, 72), Width = 110 };
            btnImport.Click += btnImport_Click;
            btnCheck = new MaterialButton { Text = Strings.Check, Location = new Point(362, 72), Width = 100 };
            btnCheck.Click += btnCheck_Click;
            btnExport = new MaterialButton { Text = Strings.Export, Location = new Point(470, 72), Width = 100 };
            btnExport.Click += btnExport_Click;
            dataGridView1 = new DataGridView { Location = new Point(244, 115), Size = new Size(328, 340), AllowUserToAddRows = false, ReadOnly = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            dataGridView1.Columns.Add("Number", Strings.Number);
            dataGridView1.Columns.Add("Status", Strings.Status);
            ClientSize = new Size(584, 467);
            Controls.AddRange(new Control[] { txtNumbers, btnImport, btnCheck, btnExport, dataGridView1 });
            FormClosed += (s, e) => mainUC.numberFilterClosed();
        }
    }
}
