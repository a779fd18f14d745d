/*
 * The account's scheduled campaigns with name, time and status: edit one (NewBroadcast), delete one,
 * or show the report of a completed one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LanviTec.Models;
using MaterialSkin.Controls;
using Models;

namespace LanviTec
{
    public class MySchedules : MyMaterialPopOp
    {
        private readonly MainUC mainUC;
        public MaterialListView lstSchedules;
        public MaterialButton btnEdit, btnDelete, btnReport;

        /// <summary>
        /// A null list makes the form query the account's schedules itself through
        /// Utils.checkSchedule.
        /// </summary>
        public MySchedules(MainUC _mainUC, List<ScheduleModel> schedules)
        {
            mainUC = _mainUC;
            InitializeComponent();
            loadData(schedules ?? Utils.checkSchedule(mainUC.ProfileId));
        }

        private void loadData(List<ScheduleModel> schedules)
        {
            lstSchedules.Items.Clear();
            // Each row keeps its ScheduleModel in Tag, where selected() reads it back.
            foreach (var schedule in schedules)
                lstSchedules.Items.Add(new ListViewItem(new[] { schedule.name, schedule.scheduleDatetime.ToString("yyyy-MM-dd HH:mm"), schedule.status }) { Tag = schedule });
        }

        /// <summary>
        /// Lets MainUC reload its schedules (starting or stopping the timer), then shows them again.
        /// </summary>
        private void changed()
        {
            mainUC.scheduleAdded();
            loadData(Utils.checkSchedule(mainUC.ProfileId));
        }

        private ScheduleModel selected()
        {
            // Returns null when no row is selected; each button handler checks for this before
            // acting.
            return lstSchedules.SelectedItems.Count > 0 ? (ScheduleModel)lstSchedules.SelectedItems[0].Tag : null;
        }

        public void btnEdit_Click(object sender, EventArgs e)
        {
            if (selected() == null) return;
            var edit = new NewBroadcast(mainUC, true, selected());
            // The list reloads when the editor closes, whether or not it saved. NewBroadcast
            // notifies MainUC itself when it stores a change.
            edit.FormClosed += (s, a) => loadData(Utils.checkSchedule(mainUC.ProfileId));
            edit.Show();
        }

        public void btnDelete_Click(object sender, EventArgs e)
        {
            if (selected() == null) return;
            new SqLiteBaseRepository().DeleteSchedule(selected().Id);
            // changed() lets MainUC drop the deleted schedule before the list is redrawn.
            changed();
        }

        public void btnReport_Click(object sender, EventArgs e)
        {
            if (selected() == null) return;
            // Only a schedule whose status equals Strings.Completed gets a report; any other
            // status shows an error instead.
            if (selected().status != Strings.Completed)
            {
                Utils.showError(Strings.ReportOnlyForCompleted);
                return;
            }
            new CampaignReport(selected().broadcastTransactionModel, selected().name).Show();
        }

        private void InitializeComponent()
        {
            Text = Strings.Schedule + " - " + mainUC.sessionName;
            ClientSize = new Size(520, 360);
            lstSchedules = new MaterialListView { Location = new Point(12, 12), Size = new Size(496, 290), MultiSelect = false };
            lstSchedules.Columns.Add(Strings.Name, 220);
            lstSchedules.Columns.Add(Strings.DateAndTime, 140);
            lstSchedules.Columns.Add(Strings.Status, 110);
            btnEdit = new MaterialButton { Text = Strings.Edit, Location = new Point(12, 314), Width = 100 };
            btnDelete = new MaterialButton { Text = Strings.Delete, Location = new Point(120, 314), Width = 100 };
            btnReport = new MaterialButton { Text = Strings.Report, Location = new Point(228, 314), Width = 100 };
            btnEdit.Click += btnEdit_Click;
            btnDelete.Click += btnDelete_Click;
            btnReport.Click += btnReport_Click;
            FormClosed += (s, e) => mainUC.mySchedulesClosed();
            Controls.AddRange(new Control[] { lstSchedules, btnEdit, btnDelete, btnReport });
        }
    }
}
