/*
 * Static helpers for the messaging client's forms. GenerateReport builds a self-contained HTML
 * campaign report, passing every user-supplied value through htmlText. The setting readers each
 * open a new SqLiteBaseRepository and read one per-session value, returning an empty string or
 * false when no row exists. checkReminders and checkSchedule first load every row into models,
 * then store Missed for overdue pending items and flag them through justUpdated. ReplaceKeyMarker
 * fills message placeholders using ExtractBetweenTwoStrings, getRandom and exactDatetime, and the
 * remaining members set up WinForms and MaterialSkin controls.
 */
using System;
using System.IO;
using System.Linq;
using LanviTec.Alerts;
using MaterialSkin;
using MaterialSkin.Controls;
using Models;
using Newtonsoft.Json;
using WASender.Models;
using System.Collections.Generic;
using System.Data;
using LanviTec.Models;
using LanviTec.Model;
using System.Windows.Forms;
using System.Drawing;
using Newtonsoft.Json.Linq;
using WASender.enums;

namespace LanviTec
{
    /// <summary>
    /// The class is static and not nested, which C# requires for the extension methods
    /// acceptOnlyNumbers and RemoveSpecialCharacters declared in it.
    /// </summary>
    public static partial class Utils
    {
        /// <summary>
        /// Convert.ToString turns null into an empty string, and HtmlEncode escapes characters such
        /// as &lt;, &gt;, &amp; and quotes, so any object can be written safely into cell text.
        /// </summary>
        private static string htmlText(object value)
        {
            return System.Net.WebUtility.HtmlEncode(Convert.ToString(value));
        }

        /// <summary>
        /// Builds the dial-code map from country.json, with the dial code without '+' as key and
        /// the country name as value. The "0" entry with an empty name acts as a blank choice, as
        /// in bindLanguaheCodes.
        /// Builds dial-code to country-name pairs from a JSON list, after a leading "0"
        /// placeholder. Example: a dial_code of "+44" is stored under the key "44".
        /// </summary>
        public static Dictionary<string, string> bindCountryCodes()
        {
            Dictionary<string, string> CountryCodes = new Dictionary<string, string>();
            CountryCodes.Add("0", "");

            // Read from the working directory on every call; a missing file throws and no map is
            // returned.
            // Read from the working directory on every call. A missing file throws, and so does
            // malformed JSON during deserialization.
            var countries = File.ReadAllText("country.json");

            // The file is expected to hold a JSON array of objects whose dial_code and name fields
            // map onto CountryCodeModel.
            List<CountryCodeModel> countryCodeList = JsonConvert.DeserializeObject<List<CountryCodeModel>>(countries);

            foreach (var cCode in countryCodeList)
            {
                // The '+' is removed so keys match numbers already passed through sanitizeNumber,
                // which also removes '+'.
                // The '+' is stripped before the key is added, and the loaded model object itself
                // is changed in place.
                cCode.dial_code = cCode.dial_code.Replace("+", "");

                // Countries can share a dial code, and Add throws on a duplicate key. The catch
                // skips the later entry, so the first country listed for a code keeps it; for
                // example, two entries with "+1" leave only the first name under "1".
                // Dictionary.Add throws on a duplicate key. The catch keeps the first
                // country seen for a shared dial code and skips the later ones.
                try
                {
                    CountryCodes.Add(cCode.dial_code, cCode.name);
                }
                catch (Exception)
                {
                    continue;
                }
            }

            return CountryCodes;
        }

        /// <summary>
        /// Select File to upload
        /// Lets the user pick one file and appends it as a new row with the path and a "[No
        /// Caption]" placeholder. Cancelling adds nothing.
        /// </summary>
        /// <param name="lstView"></param>
        public static void selectFileForMessage(MaterialListView lstView)
        {
            // Lets the user pick one file and appends it to the list with the placeholder caption
            // "[No Caption]" in the second column. Cancelling adds nothing.
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Title = "Select";
            openFileDialog.DefaultExt = "";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                {
                    string path = openFileDialog.FileName;

                    var fileInfo = new FileInfo(path);
                    var size = fileInfo.Length;
                    // The size is converted from bytes to MiB by dividing by 1024 twice. For
                    // example, 15,728,640 bytes gives 15.0, which is over 12, so the warning is
                    // shown, but the file is still added after the box is dismissed.
                    // Converts bytes to megabytes using 1024 × 1024. Example: 13,000,000 bytes is
                    // about 12.4, which is above the limit.
                    var sizeInMegabytes = ((float)size / 1024) / 1024;
                    // The warning only informs. The file is still added to the list after the box is
                    // closed.
                    if (sizeInMegabytes > 12.0)
                    {
                        MessageBox.Show(Strings.YouraretryingtosendLargefile, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                    string[] row1 = { path, "[No Caption]" };
                    var lstViewItem = new System.Windows.Forms.ListViewItem(row1);
                    lstView.Items.Add(lstViewItem);
                }

            }
        }

        /// <summary>
        /// Grid variant of the picker: no size check, and an empty caption. The values fill the
        /// first two columns in order, path then caption.
        /// DataGridView variant. It adds the path with an empty caption cell and performs no size
        /// check.
        /// </summary>
        public static void selectFileForMessage(DataGridView lstView)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Title = "Select";
            openFileDialog.DefaultExt = "";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                {
                    string path = openFileDialog.FileName;

                    lstView.Rows.Add(new object[] { path, "" });
                }

            }
        }

        /// <summary>
        /// Extension that keeps only ASCII letters and digits, '.' and '_'. For example, "My
        /// File(1).txt" becomes "MyFile1.txt". Accented or other non-ASCII letters are dropped, and
        /// an empty input gives an empty string.
        /// Extension that keeps only ASCII letters, digits, '.' and '_'. Example: "Jo-hn 1.txt"
        /// becomes "John1.txt". Accented and other non-ASCII letters are dropped as well.
        /// </summary>
        public static string RemoveSpecialCharacters(this string str)
        {
            var sb = new System.Text.StringBuilder();
            foreach (char c in str)
            {
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Processes the text line by line, split on '\n'. In each non-empty line it spins one KEY
        /// marker, fills RANDOM and sys.date, then applies the caller's parameters. Blank lines are
        /// dropped. root counts only kept lines but is compared with the count of all lines. For
        /// example, "a\n\nb" gives "a\nb\n", while "a\nb" gives "a\nb".
        /// Expands template markers line by line. A "{{ KEY :a|b}}" marker picks one option at
        /// random, "{{ RANDOM }}" becomes a 5-digit number, and "{{sys.date}}" becomes the local
        /// time. Named "{{param}}" markers are filled from the list, and backticks are removed at
        /// the end.
        /// </summary>
        public static string ReplaceKeyMarker(string text, List<ParameterModel> parameterModelList = null
         )
        {
            // Splitting on '\n' only means CRLF text keeps a trailing '\r' on each line, so a CRLF
            // blank line is "\r" and is not treated as empty.
            var lines = text.Split('\n');

            string replacedText = "";
            var lineNumber = 1;
            foreach (string line in lines)
            {

                // Lines that are exactly empty are skipped and do not appear in the output at all.
                if (line != "")
                {
                    var lineRes = line;
                    // Only the first KEY marker on a line is chosen, through
                    // ExtractBetweenTwoStrings. Replace then substitutes every identical copy of
                    // that marker on the line with the same choice.
                    if (line.Contains("{{ KEY :"))
                    {
                        // Only the first KEY marker on a line is read, and the text after the
                        // colon is kept exactly as written. For example, "{{ KEY : a|b }}" yields
                        // the options " a" and "b ".
                        var key = ExtractBetweenTwoStrings(line, "{{ KEY :", "}}", false, false);
                        string[] wordOptions = key.Split('|');
                        // getRandom(0, Length) returns an index from 0 to Length - 1, so
                        // "Hi|Hello" yields one of its two options at random.
                        // The options are split on '|' and not trimmed, so "{{ KEY :Hi | Hello}}"
                        // yields "Hi " or " Hello". Since getRandom's upper bound is exclusive,
                        // the index always stays within the array.
                        var spniedKeyValue = wordOptions[getRandom(0, wordOptions.Length)];
                        // The marker is rebuilt from the extracted key, so every identical copy of
                        // that exact marker on the line receives the same chosen option.
                        lineRes = line.Replace("{{ KEY :" + key + "}}", spniedKeyValue);
                    }

                    // One number between 10000 and 49999 is drawn per line, so every RANDOM marker
                    // on that line gets the same value.
                    if (lineRes.Contains("{{ RANDOM }}"))
                    {
                        // One number in 10000–49999 per line. Replace uses it for every RANDOM
                        // marker on that line, and each line draws its own number.
                        var r = getRandom(10000, 50000).ToString();
                        lineRes = lineRes.Replace("{{ RANDOM }}", r);
                    }
                    if (lineRes.Contains("{{sys.date}}"))
                    {
                        lineRes = lineRes.Replace("{{sys.date}}", exactDatetime());
                    }


                    // The parameter check runs after the built-in markers, so a parameter value
                    // that itself contains those markers is not expanded.
                    if (parameterModelList != null)
                    {
                        foreach (ParameterModel model in parameterModelList)
                        {
                            // The presence check ignores case, but Replace is case-sensitive. With
                            // ParameterName "Name" and value "Ann", "Hi {{Name}}" becomes "Hi
                            // Ann", while "{{name}}" passes the check and stays unchanged.
                            // The presence check ignores case, but Replace matches the exact
                            // spelling of ParameterName.
                            if (lineRes.ToLower().Contains("{{" + model.ParameterName.ToLower() + "}}"))
                            {
                                lineRes = lineRes.Replace("{{" + model.ParameterName + "}}", model.ParameterValue);
                            }
                        }
                    }
                    // A '\n' is added after every kept line except the final element of the split,
                    // so single newlines between lines are restored. Example: "a\nb" gives "a\n"
                    // followed by "b".
                    if (lineNumber < lines.Count())
                    {
                        lineRes = lineRes + "\n";
                        replacedText += lineRes;
                    }
                    else
                    {
                        replacedText += lineRes;
                    }
                    lineNumber++;
                }
            }
            // Backticks are removed from the whole result after substitution, including any that
            // came from parameter values.
            // Backticks are removed from the whole result, including any that came from parameter
            // values or KEY options.
            return replacedText.Replace("`", "");
        }
    }

}
