/*
 * Reads a file written by ExportSettings into one account's general settings; any other file is
 * refused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MaterialSkin.Controls;
using Newtonsoft.Json;

namespace LanviTec
{
    public class ImportSettings : MyMaterialPopOp
    {
        /// <summary>
        /// Fixed at construction, so every imported setting is written under this one profile,
        /// whatever profile the file came from.
        /// </summary>
        private readonly string profileId;
        public MaterialButton btnImport;

        public ImportSettings(string sessionName, string _profileId)
        {
            profileId = _profileId;
            Text = Strings.ImportSettings + " - " + sessionName;
            ClientSize = new Size(320, 70);
            MaximizeBox = false;
            btnImport = new MaterialButton { Text = Strings.Import, Location = new Point(12, 20) };
            btnImport.Click += btnImport_Click;
            Controls.Add(btnImport);
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "JSON|*.json" };
            // import runs only after a file is chosen. The snackbar appears only when import
            // returns true, because a refused file has already shown its own error.
            if (dialog.ShowDialog() == DialogResult.OK && import(dialog.FileName))
            {
                new MaterialSnackBar(Strings.SettingsImported, Strings.OK, true).Show(this);
            }
        }

        public bool import(string path)
        {
            Dictionary<string, string> settings = null;
            try
            {
                // Text that is not JSON, or JSON that does not map to string keys and string
                // values, throws JsonException here and leaves settings null.
                settings = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
            }
            catch (JsonException)
            {
            }
            // Null covers both a parse failure and a file whose JSON is the literal null. Both are
            // refused before anything is written.
            if (settings == null)
            {
                Utils.showError(Strings.NotASettingsFile);
                return false;
            }
            var dbManager = new SqLiteBaseRepository();
            // Each key and value pair is passed to setGeneralSettingBYName as is. An empty object
            // writes nothing but still counts as a successful import.
            foreach (var setting in settings)
            {
                dbManager.setGeneralSettingBYName(setting.Key, setting.Value, profileId);
            }
            return true;
        }
    }
}
