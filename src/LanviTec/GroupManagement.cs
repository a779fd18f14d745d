/*
 * Shows a grid of the session's groups and lets the user act on selected rows. The data comes from
 * WPPHelper calls made through the session's web view. On load, the form waits for the account to
 * be ready, then fetches every group and adds one row each, storing the GroupsDetailsModel in the
 * row's Tag. Each context-menu action reads the selected rows back through getSelectedGroups and
 * either updates cells in place, removes rows, or builds a spreadsheet. The context menu's Opening
 * handler decides which of exit and remove is enabled.
 */
using MaterialSkin;
using MaterialSkin.Controls;
using Microsoft.Web.WebView2.WinForms;
using Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using LanviTec.Alerts;
using LanviTec.Core;
using LanviTec.Models;
using WASender.Models;
namespace LanviTec
{
	public class GroupManagement : MyMaterialPopOp
	{
		/// <summary>
		/// Supplies the web view (wv) passed to every WPPHelper call and the sessionName used in
		/// the title and export file name.
		/// </summary>
		private MainUC mainUC;

		private Progressbar pgbar;

		private MaterialCard materialCard1;
		private DataGridView dataGridView1;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem exportGroupMembersToolStripMenuItem;
		private SaveFileDialog savesampleExceldialog;
		private ToolStripMenuItem calculateSpamToolStripMenuItem;
		private DataGridViewTextBoxColumn Column1;
		private DataGridViewTextBoxColumn Column2;
		private DataGridViewTextBoxColumn Column3;
		private DataGridViewTextBoxColumn Column4;
		private DataGridViewTextBoxColumn Column7;
		private DataGridViewTextBoxColumn Column5;
		private DataGridViewTextBoxColumn Column6;
		private ToolStripMenuItem exitGroupsToolStripMenuItem;
		private ToolStripMenuItem removeFromListToolStripMenuItem;
		private Label label1;
		private IContainer components = null;

		public GroupManagement(MainUC _mainUC)
		{
			InitializeComponent();
			base.Icon = Strings.AppIcon;
			mainUC = _mainUC;
		}

		/// <summary>
		/// Runs as async void, so the form is already shown while the progress window is open. Any
		/// exception from the readiness check is swallowed, so fetching is always attempted.
		/// </summary>
		private async void GroupManagement_Load(object sender, EventArgs e)
		{
			initLanguages();
			pgbar = new Progressbar();
			pgbar.Show();
			pgbar.TopMost = true;
			pgbar.materialLabel1.Text = Strings.WaitingforyourWhatsappAccountReadiness;

			try
			{
				string result = await WPPHelper.isListReady(mainUC.wv);
			}
			catch (Exception)
			{
			}
			
			pgbar.materialLabel1.Text = Strings.fetchingdata;

			var _data = await WPPHelper.getAllGroupsDetails(mainUC.wv);
			pgbar.Close();

			foreach (var item in _data)
			{
				item.showInList = true;
				dataGridView1.Rows.Add(new object[7]
				{
				  item.GroupName,
				  item.ParticipantCount,
				  item.iAmMember? Strings.Yes: Strings.No,
				  item.iAmAdmin? Strings.Yes : Strings.No,
				  item.iAmAdmin ? "-" : (item.iAmMember? (item.canSend?  Strings.No : Strings.Yes) : "-"),
				  item.LastMsgDate,
				  Strings.NotCalculated
				});
				// The Tag is what getSelectedGroups casts back, so every row must carry a
				// GroupsDetailsModel.
				dataGridView1.Rows[dataGridView1.RowCount - 1].Tag = item;
			}
		}
		private void initLanguages()
		{
			this.Text = Strings.GroupsManagement + "-" + mainUC.sessionName;
			// These indexes follow the AddRange order in InitializeComponent, where Column7 sits
			// at index 4.
			dataGridView1.Columns[0].HeaderText = Strings.GroupName;
			dataGridView1.Columns[1].HeaderText = Strings.MemberCount;
			dataGridView1.Columns[2].HeaderText = Strings.IsMember;
			dataGridView1.Columns[3].HeaderText = Strings.IsIAmAdmin;
			dataGridView1.Columns[4].HeaderText = Strings.AdminOnly;
			dataGridView1.Columns[5].HeaderText = Strings.LastMessage;
			dataGridView1.Columns[6].HeaderText = Strings.SpamPercentage;

			exportGroupMembersToolStripMenuItem.Text = Strings.ExportGroupMembers;
			calculateSpamToolStripMenuItem.Text = Strings.CalculateSpampersentage;
			exitGroupsToolStripMenuItem.Text = Strings.ExitGroups;
			removeFromListToolStripMenuItem.Text = Strings.RemovefromList;
			label1.Text = Strings.NoteSelectoneormorerowsandRighclickforMoreOptionstoperform;
		}
		private void GroupManagement_FormClosed(object sender, FormClosedEventArgs e)
		{
			mainUC.groupManegementClosed();
		}

		/// <summary>
		/// Returns groups in SelectedRows order; an empty selection gives an empty list.
		/// </summary>
		List<GroupsDetailsModel> getSelectedGroups()
		{
			List<GroupsDetailsModel> lst = new List<GroupsDetailsModel>();
			foreach (DataGridViewRow row in dataGridView1.SelectedRows)
			{
				var item = (GroupsDetailsModel)row.Tag;
				lst.Add(item);
			}
			return lst;
		}
		/// <summary>
		/// Fetches members group by group, awaiting each call in turn. A member in two selected
		/// groups therefore appears twice, once per group.
		/// </summary>
		private async void exportGroupMembersToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var selecteds = getSelectedGroups();
			// One selected group names the file after that group; zero or several selected groups
			// give "Multiple".
			var titletext = "Multiple";
			if (selecteds.Count() == 1)
				titletext = selecteds[0].GroupName;

			savesampleExceldialog.FileName = "Group_Extract_" + titletext + "_" + mainUC.sessionName + ".xlsx";
			savesampleExceldialog.Filter = "Excel Files (*.xlsx)|*.xlsx";
			if (savesampleExceldialog.ShowDialog() == DialogResult.OK)
			{
				await exportGroupMembers(savesampleExceldialog.FileName);
				Utils.showAlert(Strings.Filedownloadedsuccessfully, Alert.enmType.Success, true, "");
			}
		}

		public async System.Threading.Tasks.Task exportGroupMembers(string path)
		{
			var selecteds = getSelectedGroups();
			List<GroupMemberModel> memberLst = new List<GroupMemberModel>();

			foreach (var _group in selecteds)
			{
				WAPI_GroupModel grp = new WAPI_GroupModel() { GroupId = _group.GroupId, GroupName = _group.GroupName};
				var membersLst = await WPPHelper.GetGroupMembers(grp, mainUC.wv);
				foreach (var number in membersLst)
				{
					GroupMemberModel grpmodel = new GroupMemberModel();
					grpmodel.number = number;
					grpmodel.groupName = _group.GroupName;
					grpmodel.groupId = _group.GroupId;
					memberLst.Add(grpmodel);
				}
			}

			string FolderPath = Config.GetTempFolderPath();
			string NewFileName = System.IO.Path.Combine(FolderPath, "ChatList_" + Guid.NewGuid().ToString() + ".xlsx");

			// The template is read by relative path, so it resolves against the process's current
			// directory.
			File.Copy("ChatListTemplate.xlsx", NewFileName, true);
			FileInfo newFile = new FileInfo(NewFileName);

			using (OfficeOpenXml.ExcelPackage xlPackage = new OfficeOpenXml.ExcelPackage(newFile))
			{
				var ws = xlPackage.Workbook.Worksheets[1];
				ws.Cells[1, 1].Value = "Number";
				ws.Cells[1, 2].Value = "GroupName";

				// Row 1 holds headers, so member i goes to row i + 2; with three members, rows 2
				// to 4 are filled.
				for (int i = 0; i < memberLst.Count(); i++)
				{
					ws.Cells[i+2, 1].Value = memberLst[i].number;
					ws.Cells[i + 2, 2].Value = memberLst[i].groupName;
				}
				xlPackage.Save();
			}

			// The spreadsheet already exists in the temp folder, so the path only chooses
			// where it is copied. The .xlsx extension is appended when missing.
			System.IO.File.Copy(NewFileName, path.EndsWith(".xlsx") ? path : path + ".xlsx", true);
		}

		private async void exitGroupsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The rows are taken before the calls: the selection may change while they run.
			var selectedRows = dataGridView1.SelectedRows;
			List<GroupsDetailsModel> grpMmodelLst = getSelectedGroups();
			// Clearing iAmMember before the calls is what makes contextMenuStrip1_Opening disable
			// Exit for these rows next time. A group whose groupExit fails is marked a member again,
			// keeps its grid cell, and holds back the success message.
			grpMmodelLst.ForEach(x => x.iAmMember = false);
			foreach (var _group in grpMmodelLst)
			{
				bool isDone = await WPPHelper.groupExit(_group.GroupId, mainUC.wv);
				_group.iAmMember = !isDone;
			}
			foreach (DataGridViewRow row in selectedRows)
			{
				if (!((GroupsDetailsModel)row.Tag).iAmMember)
					row.Cells[2].Value = Strings.No;
			}
			if (grpMmodelLst.All(x => !x.iAmMember))
			{
				MaterialSnackBar SnackBarMessage = new MaterialSnackBar(Strings.YouhavebeenremovedfromSelectedGroups, Strings.OK, true);
				SnackBarMessage.Show(this);
			}
		}
		private async void removeFromListToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var selectedRows = dataGridView1.SelectedRows;
			List<GroupsDetailsModel> grpMmodelLst = getSelectedGroups();
			// Clears showInList on each model, then calls groupDelete for every selected group
			// before the grid rows are removed.
			grpMmodelLst.ForEach(x => x.showInList = false);
			foreach (var _group in grpMmodelLst)
			{
				bool isDone = await WPPHelper.groupDelete(_group.GroupId, mainUC.wv);
			}
			foreach (DataGridViewRow row in selectedRows)
			{
				dataGridView1.Rows.RemoveAt(row.Index);
			}
			MaterialSnackBar SnackBarMessage = new MaterialSnackBar(Strings.YouhavebeenremovedfromSelectedGroups, Strings.OK, true);
			SnackBarMessage.Show(this);
		}

		/// <summary>
		/// Handles rows one at a time and sets each cell to Calculating before awaiting. Any
		/// exception from the call or the arithmetic shows Error in that cell only.
		/// </summary>
		private async void calculateSpamToolStripMenuItem_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow row in dataGridView1.SelectedRows)
			{
				row.Cells[6].Value = Strings.Calculating;
				var item = (GroupsDetailsModel)row.Tag;

				try
				{
					SpamPersentageModel spamDetails = await WPPHelper.calculateSpam(item.GroupId, mainUC.wv);
					double exactPercentage = (((double)spamDetails.linkedMessages / spamDetails.totalMessages) * 100);
					// Math.Round defaults to rounding halves to even: 1 linked of 8 total gives
					// 12.5, shown as "12 %".
					int percentage = Convert.ToInt32(Math.Round(exactPercentage, 0));
					row.Cells[6].Value = percentage.ToString() + " %";
				}
				catch (Exception)
				{
					row.Cells[6].Value = Strings.Error ?? "";
				}
			}
		}

		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
		{
			var selectedLst = getSelectedGroups();
			// If any selected group is one the user is no longer in, only Remove is enabled;
			// otherwise, including an empty selection, only Exit is.
			if (selectedLst.Where(x => !x.iAmMember).Count() > 0)
			{
				exitGroupsToolStripMenuItem.Enabled = false;
				removeFromListToolStripMenuItem.Enabled = true;
			}
			else
			{
				exitGroupsToolStripMenuItem.Enabled = true;
				removeFromListToolStripMenuItem.Enabled = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout; the grid is full-row-select and read-only, and its right-click menu
		/// is contextMenuStrip1.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			contextMenuStrip1 = new ContextMenuStrip(components);
			exportGroupMembersToolStripMenuItem = new ToolStripMenuItem();
			calculateSpamToolStripMenuItem = new ToolStripMenuItem();
			exitGroupsToolStripMenuItem = new ToolStripMenuItem();
			removeFromListToolStripMenuItem = new ToolStripMenuItem();
			savesampleExceldialog = new SaveFileDialog();
			materialCard1 = new MaterialCard();
			dataGridView1 = new DataGridView();
			Column1 = new DataGridViewTextBoxColumn();
			Column2 = new DataGridViewTextBoxColumn();
			Column3 = new DataGridViewTextBoxColumn();
			Column4 = new DataGridViewTextBoxColumn();
			Column7 = new DataGridViewTextBoxColumn();
			Column5 = new DataGridViewTextBoxColumn();
			Column6 = new DataGridViewTextBoxColumn();
			label1 = new Label();
			contextMenuStrip1.SuspendLayout();
			materialCard1.SuspendLayout();
			((ISupportInitialize)dataGridView1).BeginInit();
			SuspendLayout();

			contextMenuStrip1.ImageScalingSize = new Size(20, 20);
			contextMenuStrip1.Items.AddRange(new ToolStripItem[] { exportGroupMembersToolStripMenuItem, calculateSpamToolStripMenuItem, exitGroupsToolStripMenuItem, removeFromListToolStripMenuItem });
			contextMenuStrip1.Name = "contextMenuStrip1";
			contextMenuStrip1.Size = new Size(260, 128);
			contextMenuStrip1.Opening += contextMenuStrip1_Opening;

			exportGroupMembersToolStripMenuItem.Name = "exportGroupMembersToolStripMenuItem";
			exportGroupMembersToolStripMenuItem.Size = new Size(259, 24);
			exportGroupMembersToolStripMenuItem.Text = "Export Group Members";
			exportGroupMembersToolStripMenuItem.Click += exportGroupMembersToolStripMenuItem_Click;

			calculateSpamToolStripMenuItem.Name = "calculateSpamToolStripMenuItem";
			calculateSpamToolStripMenuItem.Size = new Size(259, 24);
			calculateSpamToolStripMenuItem.Text = "Calculate Spam persentage";
			calculateSpamToolStripMenuItem.Click += calculateSpamToolStripMenuItem_Click;

			exitGroupsToolStripMenuItem.Name = "exitGroupsToolStripMenuItem";
			exitGroupsToolStripMenuItem.Size = new Size(259, 24);
			exitGroupsToolStripMenuItem.Text = "Exit Groups";
			exitGroupsToolStripMenuItem.Click += exitGroupsToolStripMenuItem_Click;

			removeFromListToolStripMenuItem.Name = "removeFromListToolStripMenuItem";
			removeFromListToolStripMenuItem.Size = new Size(259, 24);
			removeFromListToolStripMenuItem.Text = "Remove from List";
			removeFromListToolStripMenuItem.Click += removeFromListToolStripMenuItem_Click;

			materialCard1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			materialCard1.BackColor = Color.FromArgb(255, 255, 255);
			materialCard1.Controls.Add(dataGridView1);
			materialCard1.Depth = 0;
			materialCard1.ForeColor = Color.FromArgb(222, 0, 0, 0);
			materialCard1.Location = new Point(17, 103);
			materialCard1.Margin = new Padding(14);
			materialCard1.MouseState = MouseState.HOVER;
			materialCard1.Name = "materialCard1";
			materialCard1.Padding = new Padding(14);
			materialCard1.Size = new Size(801, 534);
			materialCard1.TabIndex = 0;

			dataGridView1.AllowUserToAddRows = false;
			dataGridView1.AllowUserToDeleteRows = false;
			dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			dataGridView1.BackgroundColor = SystemColors.Control;
			dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Column1, Column2, Column3, Column4, Column7, Column5, Column6 });
			dataGridView1.ContextMenuStrip = contextMenuStrip1;
			dataGridView1.Location = new Point(18, 18);
			dataGridView1.Name = "dataGridView1";
			dataGridView1.RowHeadersWidth = 51;
			dataGridView1.RowTemplate.Height = 24;
			dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dataGridView1.Size = new Size(766, 499);
			dataGridView1.TabIndex = 0;

			Column1.HeaderText = "Group Name";
			Column1.MinimumWidth = 6;
			Column1.Name = "Column1";
			Column1.ReadOnly = true;

			Column2.HeaderText = "Member Count";
			Column2.MinimumWidth = 6;
			Column2.Name = "Column2";
			Column2.ReadOnly = true;

			Column3.HeaderText = "Is Member";
			Column3.MinimumWidth = 6;
			Column3.Name = "Column3";
			Column3.ReadOnly = true;

			Column4.HeaderText = "Is I Am Admin";
			Column4.MinimumWidth = 6;
			Column4.Name = "Column4";
			Column4.ReadOnly = true;

			Column7.HeaderText = "Admin Only";
			Column7.MinimumWidth = 6;
			Column7.Name = "Column7";
			Column7.ReadOnly = true;

			Column5.HeaderText = "Last Message";
			Column5.MinimumWidth = 6;
			Column5.Name = "Column5";
			Column5.ReadOnly = true;

			Column6.HeaderText = "Spam Percentage";
			Column6.MinimumWidth = 6;
			Column6.Name = "Column6";
			Column6.ReadOnly = true;

			label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			label1.AutoSize = true;
			label1.Location = new Point(17, 659);
			label1.Name = "label1";
			label1.Size = new Size(440, 16);
			label1.TabIndex = 1;
			label1.Text = "Note : Select one or more rows and Righ click for More Options to perform";

			AutoScaleDimensions = new SizeF(8f, 16f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(835, 701);
			Controls.Add(label1);
			Controls.Add(materialCard1);
			Name = "GroupManagement";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Groups Management";
			FormClosed += GroupManagement_FormClosed;
			Load += GroupManagement_Load;
			contextMenuStrip1.ResumeLayout(false);
			materialCard1.ResumeLayout(false);
			((ISupportInitialize)dataGridView1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
