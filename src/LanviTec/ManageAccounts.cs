/*
 * Lists every stored account in a grid, with each grid row carrying its database row, and turns
 * clicks on a row's buttons into account actions. Load/Unload flips the stored loaded flag, then
 * either removes the account's tab or asks the multi-instance host to pick up sessions. Settings
 * opens the account's settings dialog. Delete asks for confirmation, removes the record and the
 * profile folder, rebuilds the host's tabs and reloads the grid. The add button passes this form
 * and the host to the add-account dialog.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MaterialSkin.Controls;

namespace LanviTec
{
    public class ManageAccounts : MyMaterialPopOp
    {
        /// <summary>
        /// Host that is also passed to the add-account dialog; its tab methods run whenever an
        /// account's loaded state or existence changes.
        /// </summary>
        private WaMultiInstance waMultiInstance;
        private MaterialCard materialCard1;
        private DataGridView dataGridView1;
        private MaterialButton materialButton1;
        private DataGridViewTextBoxColumn SesionName;
        private DataGridViewButtonColumn Column1;
        private DataGridViewButtonColumn Column3;
        private DataGridViewButtonColumn Column2;
        private IContainer components = null;

        public ManageAccounts(WaMultiInstance _waMultiInstance)
        {
            InitializeComponent();

            waMultiInstance = _waMultiInstance;
            Icon = Strings.AppIcon;
        }

        private void ManageAccounts_Load(object sender, EventArgs e)
        {
            initLanguage();
            loadData();
        }

        public void loadData()
        {
            // Clears the rows first, so the method can run again as a refresh without duplicating
            // rows.
            dataGridView1.Rows.Clear();
            var dbManager = new SqLiteBaseRepository();

            DataTable dt = dbManager.ReadData();
            foreach (DataRow dr in dt.Rows)
            {
                // Cell order must match the column order: name, load/unload label, settings label,
                // delete label. An isLoaded of "1" shows Unload; any other value shows Load.
                dataGridView1.Rows.Add(
                    dr["sessionName"].ToString(),
                    dr["isLoaded"].ToString() == "1" ? Strings.Unload : Strings.Load,
                    Strings.Settings,
                    Strings.Delete
                    );
                // The DataRow is kept as the row's Tag, so the click handlers can read the session
                // id and the loaded flag without another query.
                dataGridView1.Rows[dataGridView1.RowCount - 1].Tag = dr;
            }
        }

        //init language
        private void initLanguage()
        {
            this.Text = Strings.ManageAccounts;
            // Headers are set by position, and the designer adds the columns as SesionName,
            // Column1, Column3, Column2, so Column3 is Settings at index 2 and Column2 is Delete
            // at index 3.
            dataGridView1.Columns[0].HeaderText = Strings.AccountName;
            dataGridView1.Columns[1].HeaderText = Strings.LoadUnload;
            dataGridView1.Columns[2].HeaderText = Strings.Settings;
            dataGridView1.Columns[3].HeaderText = Strings.Delete;

            materialButton1.Text = Strings.AddNewAccount;
        }

        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A RowIndex of -1 is a header click. Every action reads its row from CurrentRow, not
            // from e.RowIndex.
            if (dataGridView1.CurrentRow == null || e.RowIndex < 0)
                return;
            if (e.ColumnIndex == 1)
            {
                //Load/Unload
                DataRow dr = (DataRow)dataGridView1.CurrentRow.Tag;
                var dbSessionId = dr["sesionID"].ToString();
                var isLoaded = dr["isLoaded"].ToString();

                // Example: a stored "1" gives "0", so the account is unloaded; any other value
                // gives "1".
                var toggleValue = isLoaded == "1" ? "0" : "1";

                var dbManager = new SqLiteBaseRepository();
                dbManager.loadUnloadAccount(dbSessionId, toggleValue);

                if (toggleValue == "0")
                {
                    waMultiInstance.removeTab(dbSessionId);
                    dataGridView1.CurrentRow.Cells[1].Value = Strings.Load;
                    // Updating the cached DataRow means the next click toggles from the new state
                    // without reloading the grid.
                    dr["isLoaded"] = toggleValue;
                }
                else if (toggleValue == "1")
                {
                    waMultiInstance.CheckForSessions();//load session as new tab
                    dataGridView1.CurrentRow.Cells[1].Value = Strings.Unload;
                    dr["isLoaded"] = toggleValue;
                }

                dataGridView1.CurrentRow.Tag = dr;
            }
            if (e.ColumnIndex == 2)
            {
                //settings
                DataRow dr = (DataRow)dataGridView1.CurrentRow.Tag;
                var dbSessionId = dr["sesionID"].ToString();
                var dbSessionName = dr["sessionName"].ToString();
                var isLoaded = dr["isLoaded"].ToString();

                // The same toggle test decides here: a loaded account ("1") gets an error, so
                // settings open only for an unloaded account.
                var toggleValue = isLoaded == "1" ? "0" : "1";

                if (toggleValue == "0")
                {
                    Utils.showError(Strings.Unloadtheaccounttomanagesettings,"");
                }
                else if (toggleValue == "1")
                {
                    var accounSettings = new AccountSettings(dbSessionName, dbSessionId);
                    accounSettings.ShowDialog();
                }
            }
            if (e.ColumnIndex == 3)
            {
                //delete
                DataRow dr = (DataRow)dataGridView1.CurrentRow.Tag;
                var dbSessionId = dr["sesionID"].ToString();
                MaterialSkin.Controls.MaterialDialog materialDialog = new MaterialSkin.Controls.MaterialDialog(
                this,
                Strings.Delete,
                Strings.AreYouSuretodeletethisAccount,
                Strings.Yes,
                true,
                Strings.Cancel);
                // Only OK, returned by the Yes button, goes on to delete; Cancel or closing the
                // dialog changes nothing.
                DialogResult result = materialDialog.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    var dbManager = new SqLiteBaseRepository();
                    var deleteResult = dbManager.DeleteSession(dbSessionId);

                    //delete profile
                    try
                    {
                        // The profile folder is the session id under the profiles folder and is
                        // removed with all its contents once the record is gone; an exception here
                        // is caught, so the steps after it still run.
                        var path = Config.GetProfilesFolderPath() + "\\" + dbSessionId;
                        if (deleteResult == 1 && Directory.Exists(path))
                            Directory.Delete(path,true);
                    }
                    catch (Exception)
                    {
                       
                    }
                    

                    // The tabs are rebuilt and the grid is reloaded only when DeleteSession
                    // returned 1, as the profile folder is removed only then.
                    if (deleteResult == 1)
                    {

                        waMultiInstance.ReCreateTabs();

                        MaterialSkin.Controls.MaterialSnackBar SnackBarMessage = new MaterialSkin.Controls.MaterialSnackBar
                        (Strings.AccountDeleted, 7500, Strings.OK);
                        SnackBarMessage.Show(this);

                        loadData();
                    }
                }
            }
        }


        private void materialButton1_Click(object sender, EventArgs e)
        {
            var addForm = new AddAccount(waMultiInstance, this);
            // Modal, so this window waits until the add dialog closes.
            addForm.ShowDialog();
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
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ManageAccounts));
            this.materialButton1 = new MaterialButton();
            this.materialCard1 = new MaterialCard();
            this.dataGridView1 = new DataGridView();
            this.SesionName = new DataGridViewTextBoxColumn();
            this.Column1 = new DataGridViewButtonColumn();
            this.Column3 = new DataGridViewButtonColumn();
            this.Column2 = new DataGridViewButtonColumn();
            this.materialCard1.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // materialButton1
            // 
            this.materialButton1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.materialButton1.AutoSize = false;
            this.materialButton1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.materialButton1.Density = MaterialButton.MaterialButtonDensity.Default;
            this.materialButton1.Depth = 0;
            this.materialButton1.HighEmphasis = true;
            this.materialButton1.Icon = global::LanviTec.Properties.Resources.icons8_add_24px;
            this.materialButton1.Location = new Point(498, 35);
            this.materialButton1.Margin = new Padding(4, 6, 4, 6);
            this.materialButton1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialButton1.Name = "materialButton1";
            this.materialButton1.NoAccentTextColor = Color.Empty;
            this.materialButton1.Size = new Size(302, 36);
            this.materialButton1.TabIndex = 1;
            this.materialButton1.Text = "Add Account";
            this.materialButton1.Type = MaterialButton.MaterialButtonType.Outlined;
            this.materialButton1.UseAccentColor = false;
            this.materialButton1.UseVisualStyleBackColor = true;
            this.materialButton1.Click += new EventHandler(this.materialButton1_Click);
            // 
            // materialCard1
            // 
            this.materialCard1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.materialCard1.BackColor = Color.FromArgb(255, 255, 255);
            this.materialCard1.Controls.Add(this.dataGridView1);
            this.materialCard1.Depth = 0;
            this.materialCard1.ForeColor = Color.FromArgb(222, 0, 0, 0);
            this.materialCard1.Location = new Point(17, 96);
            this.materialCard1.Margin = new Padding(14);
            this.materialCard1.MouseState = MaterialSkin.MouseState.HOVER;
            this.materialCard1.Name = "materialCard1";
            this.materialCard1.Padding = new Padding(14);
            this.materialCard1.Size = new Size(779, 425);
            this.materialCard1.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.SelectionBackColor = Color.White;
            dataGridViewCellStyle1.SelectionForeColor = Color.Black;
            this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BackgroundColor = Color.White;
            this.dataGridView1.BorderStyle = BorderStyle.None;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.SesionName,
            this.Column1,
            this.Column3,
            this.Column2});
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.GridColor = SystemColors.ControlDarkDark;
            this.dataGridView1.Location = new Point(14, 14);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersWidth = 51;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.Size = new Size(751, 397);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellClick += new DataGridViewCellEventHandler(this.dataGridView1_CellClick);
            // 
            // SesionName
            // 
            this.SesionName.FillWeight = 300F;
            this.SesionName.HeaderText = "SesionName";
            this.SesionName.MinimumWidth = 6;
            this.SesionName.Name = "SesionName";
            this.SesionName.ReadOnly = true;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Load/Unload";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "Settings";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            // 
            // Column2
            // 
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = Color.Silver;
            this.Column2.DefaultCellStyle = dataGridViewCellStyle2;
            this.Column2.FlatStyle = FlatStyle.Flat;
            this.Column2.HeaderText = "";
            this.Column2.MinimumWidth = 6;
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Resizable = DataGridViewTriState.True;
            this.Column2.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // ManageAccounts
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(813, 538);
            this.Controls.Add(this.materialButton1);
            this.Controls.Add(this.materialCard1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ManageAccounts";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ManageAccounts";
            this.Load += new EventHandler(this.ManageAccounts_Load);
            this.materialCard1.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
