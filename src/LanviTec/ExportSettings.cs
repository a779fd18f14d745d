/*
 * Saves one account's general settings to a JSON file the user picks: one object, setting name to
 * value. ImportSettings reads such a file back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MaterialSkin.Controls;
using Newtonsoft.Json;

namespace LanviTec
{
    /// <summary>
    /// Reads every general-setting row for the profile into a dictionary, writes it as indented
    /// JSON, then shows a snack bar. The session name is used only for the window title and the
    /// suggested file name.
    /// </summary>
    public class ExportSettings : MyMaterialPopOp
    {
        private readonly string sessionName, profileId;
        public MaterialButton btnExport;

        public ExportSettings(string _sessionName, string _profileId)
        {
            sessionName = _sessionName;
            profileId = _profileId;
            Text = Strings.ExportSettings + " - " + sessionName;
            ClientSize = new Size(320, 70);
            MaximizeBox = false;
            btnExport = new MaterialButton { Text = Strings.Export, Location = new Point(12, 20) };
            btnExport.Click += btnExport_Click;
            Controls.Add(btnExport);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = "JSON|*.json", FileName = sessionName + ".json" };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                export(dialog.FileName);
                // The snack bar appears only after export returns without throwing.
                new MaterialSnackBar(Strings.SettingsExported, Strings.OK, true).Show(this);
            }
        }

        public void export(string path)
        {
            var settings = new Dictionary<string, string>();
            foreach (DataRow row in new SqLiteBaseRepository().getGeneralSettings(profileId).Rows)
            {
                // If a setting name appears in more than one row, the indexer keeps only its last
                // value. Values stay as text, for example "True" for a switch.
                settings[row["settingName"].ToString()] = row["settingValue"].ToString();
            }
            // WriteAllText replaces any existing file at the chosen path.
            File.WriteAllText(path, JsonConvert.SerializeObject(settings, Formatting.Indented));
        }
    }
}
