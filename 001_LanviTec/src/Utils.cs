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
using LanviTec.Repository;
using WASender;
using WASender.enums;

namespace LanviTec
{
    /// <summary>
    /// The class is static and not nested, which C# requires for the extension methods
    /// acceptOnlyNumbers and RemoveSpecialCharacters declared in it.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Inline PNG images as data URIs, so HTML can use them directly as an img src without a
        /// separate image file.
        /// </summary>
        public static String successImage = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAA8AAAALCAYAAACgR9dcAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAyZpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuNi1jMTM4IDc5LjE1OTgyNCwgMjAxNi8wOS8xNC0wMTowOTowMSAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvIiB4bWxuczp4bXBNTT0iaHR0cDovL25zLmFkb2JlLmNvbS94YXAvMS4wL21tLyIgeG1sbnM6c3RSZWY9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9zVHlwZS9SZXNvdXJjZVJlZiMiIHhtcDpDcmVhdG9yVG9vbD0iQWRvYmUgUGhvdG9zaG9wIENDIDIwMTcgKFdpbmRvd3MpIiB4bXBNTTpJbnN0YW5jZUlEPSJ4bXAuaWlkOkY1ODVFMzhBMEI3QjExRUZCOUJBRURFRjQ4QjUxQzY4IiB4bXBNTTpEb2N1bWVudElEPSJ4bXAuZGlkOkY1ODVFMzhCMEI3QjExRUZCOUJBRURFRjQ4QjUxQzY4Ij4gPHhtcE1NOkRlcml2ZWRGcm9tIHN0UmVmOmluc3RhbmNlSUQ9InhtcC5paWQ6RjU4NUUzODgwQjdCMTFFRkI5QkFFREVGNDhCNTFDNjgiIHN0UmVmOmRvY3VtZW50SUQ9InhtcC5kaWQ6RjU4NUUzODkwQjdCMTFFRkI5QkFFREVGNDhCNTFDNjgiLz4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz6hVX3cAAACE0lEQVR42oRSzWsTQRT/zcx+JFmaJlubkEZREVtpU6qlEaQ3EU9SlAga7cGDf4Fnbx49eJRePVSpSEDTEFQoFIoUC4IUSrVCTciHNa6tSfOx2dlxtkFFEHzw4PEev495b8i97YewucDq900kzZOweA0RZoIKFSXXgss5fFSHwjCxUM4+tjo/QjPR87fCurmm4D+hMR0QYuxJ4elitVOLg6hYsd4+OqQP5hUKAo0qoIQd1plWYy5r92ACjDAQQRLZ8ovn1bYE+uOy7aDU2YmW2pURajAD7+vr9/O1bPFZJfdSp2pMoypUmZIsvljNZbZbxePwxwDXBlplJIOJ5WtDMwvMnjUf5Hde3xFE4Mv+56Ml27pwcWB6LkANMleYXy40tkbhi0hFAjh7MLSBrXPm2UtHfLFXysb+5jCnDGBBQAUK9U9yMbl5SMPF+seJA0V4QAsxPfohGjiWanO73OBN0NtD6buDzCjA/tp7qi+OJevN9aVvK+keUIachZlRGQ2OX+bCWff2IelA+5jv3ZnwVEquvomu1VNRPBf93lgCLUTUUCtpTl9pu/YGF/z3JWiTtzyetRPGcCrMAh10d2VXk6kfAEPM3xkJnr4qSVcdtyupyR+wV3pslND8ZDiZDhDShdOAl4asJ8NTaUJITtoFIX//AfqrcORQEJYZ60vckKfaZZTuneofvymIluFS8V/xU4ABAAREzr5Wl0pAAAAAAElFTkSuQmCC";
        public static String failImage = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAA8AAAAPCAYAAAA71pVKAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAyZpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuNi1jMTM4IDc5LjE1OTgyNCwgMjAxNi8wOS8xNC0wMTowOTowMSAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvIiB4bWxuczp4bXBNTT0iaHR0cDovL25zLmFkb2JlLmNvbS94YXAvMS4wL21tLyIgeG1sbnM6c3RSZWY9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9zVHlwZS9SZXNvdXJjZVJlZiMiIHhtcDpDcmVhdG9yVG9vbD0iQWRvYmUgUGhvdG9zaG9wIENDIDIwMTcgKFdpbmRvd3MpIiB4bXBNTTpJbnN0YW5jZUlEPSJ4bXAuaWlkOjE1MjdEMUFGMEI3QzExRUZCMEUwRUY0OTlBN0U4MDZEIiB4bXBNTTpEb2N1bWVudElEPSJ4bXAuZGlkOjE1MjdEMUIwMEI3QzExRUZCMEUwRUY0OTlBN0U4MDZEIj4gPHhtcE1NOkRlcml2ZWRGcm9tIHN0UmVmOmluc3RhbmNlSUQ9InhtcC5paWQ6MTUyN0QxQUQwQjdDMTFFRkIwRTBFRjQ5OUE3RTgwNkQiIHN0UmVmOmRvY3VtZW50SUQ9InhtcC5kaWQ6MTUyN0QxQUUwQjdDMTFFRkIwRTBFRjQ5OUE3RTgwNkQiLz4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz4UlVbkAAACpElEQVR42nRSW0tUURRea+9zRmccR7sg6UN0e8i30JBIoocyER284C0jZTTRyuhFKCoi8EIS3aCILGXywpQElUh2fYi0MOoPVJTKdFEsFZ3OzOx99m6fkSbL+h72y17fWt/6voUTY2/B1eWr1F+9KWUamcXsHZf0nKyXxDAAkILhsgPadaC37qfis+FGMTmVRNI3PdYqSy9rrjsD1bE9vg7QKFAhwRz350tnfAVs39oPRgjAGQc4PLKZerv7ycxMslUn747lMc6WI891v6ajH9LBZoMIOAdBKMNaTz2UFHSyoRc7tTMXe8ncfBLY9IUaKYEDTmtgj50DNTEKTQNimrrovHGNfxxL1Z4P7SPGj8Qo0YIQIB2OIMHsrLOCogRh/v6kFIgQxDb4oJGEQomgLyJKASIcBlJW2kQwJ2fAbKirlYyrhRc1QASIiQEgRBEgKlcGlQ8VZSdpvvuKhspVvruwQ1LK9HbvBWRsWYS4BEqckEFetbdFVFU0Y1iAFnDEArUaVJd3kc9Tq6jP14Z2+1Iu42Cu3eCdaDjYHHQmAIIAMu90KHmqQf/DXeTJ0/1oSf0XlJHUP16y0nfTk/ztC6T4/YBfmQErbvfl0tPn+tAUDtA1+C8sl7nypa6mFt3u65pj8FEmbTvfh+IvojIHlKuR/H95oMxDqna/2tEu4l3TJM7nOwrBkMOStXiCUGSWnnZPImF/pKBiVL1Q9vS2EDEztxrVyUWhCkVY3U9x4Qmt9VQBr6/xSEIN6/KiKSqFODmVQiAjrRus7NQ0YCwyUR6orcfK8hYMhYDvKeplRw4XS10PQCi8kHXAAHNLRhc91to0wnUaxtFPa1hiwntRVnSIFub1YDAYOQ5O1LNx/TuQdEh+n11nBgwTtmV6tTrP8Z8CDACIVCz0o1LergAAAABJRU5ErkJggg==";

        /// <summary>
        /// Builds the whole report as one string: a message panel, a success/fail summary, then one
        /// table row per number followed by one per group.
        /// </summary>
        public static string GenerateReport(BroadcastTransactionModel broadcastTransactionModel)
        {
            // The relative path resolves against the process working directory, and
            // File.ReadAllText throws if the file is missing, so report generation fails without
            // the helpdocs folder.
            string css = File.ReadAllText("helpdocs//css//bootstrap.min.css");
            string html = "<head> <meta charset=\"UTF-8\">";
            html += "</head>";

            // The stylesheet is copied into a style block rather than linked, so the report
            // renders the same wherever the HTML is opened.
            html += "<style>";
            html += css;
            html += "</style>";

            html += "<body>";

            html += "<div class=\"container\">";

            html += " ";
            html += " <div class='panel panel-default'>";
            html += "  <div class='panel-heading'>";

            html += "  </div>";
            html += "  <div class='panel-body'>";
            // The message is encoded, so any markup it contains appears as literal text instead of
            // changing the report layout.
            html += htmlText(broadcastTransactionModel.message);
            html += "  </div>";
            html += "</div>";
            html += "<br/>";

            // Success and failure are counted from isSent, not from the status text. For example,
            // numbers with 3 sent and 1 not sent, and groups null, give total = 3 and failed = 1.
            // numbers must be non-null, because Where throws on a null source; groups may be null
            // and then counts as zero.
            int total, failed = 0;
            total = (broadcastTransactionModel.numbers.Where(x => x.isSent == true).Count()) +
                (broadcastTransactionModel.groups == null ? 0 :
                broadcastTransactionModel.groups.Where(x => x.isSent == true).Count());

            failed = (broadcastTransactionModel.numbers.Where(x => x.isSent == false).Count()) +
               (broadcastTransactionModel.groups == null ? 0 :
               broadcastTransactionModel.groups.Where(x => x.isSent == false).Count());

            // Summary panel with localised labels, for example "TotalSuccess = 3 / TotalFail = 1".
            html += " <div class='panel panel-default'>";
            html += "  <div class='panel-heading'>";
            html += "      " + Strings.Summery + " ";
            html += "  </div>";
            html += "  <div class='panel-body'>";
            html += " " + Strings.TotalSuccess + " = " + total;
            html += " / " + Strings.TotalFail + " = " + failed;
            html += "  </div>";
            html += "</div>";
            html += "<br/>";

            // The Result header is a fixed English string, while the other two headers come from
            // the localised Strings resource.
            html += "<table class=\"table table-bordered\">";
            html += "<thead>";
            html += "<tr>";
            html += "<th>" + Strings.ChatName + "</th>";
            html += "<th>Result</th>";
            html += "<th>" + Strings.SentDate + "</th>";
            html += "</tr>";
            html += "</thead>";
            html += "<tbody>";

            // The number rows show the free-text status rather than isSent, and format sentDate
            // with the current culture's default DateTime format.
            foreach (NumberStatusModel x in broadcastTransactionModel.numbers)
            {
                html += "<tr>";
                html += "<td>";
                html += htmlText(x.number);
                html += "</td>";
                html += "<td>";
                html += htmlText(x.status);
                html += "</td>";
                html += "<td>";
                html += x.sentDate.ToString();
                html += "</td>";
                html += "</tr>";
            }
            // Groups are optional in the model, so their rows are written only when the list
            // exists.
            if (broadcastTransactionModel.groups != null)
            {
                foreach (WAPI_GroupModel x in broadcastTransactionModel.groups)
                {
                    html += "<tr>";
                    html += "<td>";
                    html += htmlText(x.GroupName);
                    html += "</td>";
                    html += "<td>";
                    html += htmlText(x.status);
                    html += "</td>";
                    html += "<td>";
                    // DateTime.MinValue is treated as "not sent" and rendered as an empty cell;
                    // number rows have no such check and print whatever sentDate holds.
                    html += x.sentDate == DateTime.MinValue ? "" : x.sentDate.ToString();
                    html += "</td>";
                    html += "</tr>";
                }
            }
            return html;
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, and HtmlEncode escapes characters such
        /// as &lt;, &gt;, &amp; and quotes, so any object can be written safely into cell text.
        /// </summary>
        private static string htmlText(object value)
        {
            return System.Net.WebUtility.HtmlEncode(Convert.ToString(value));
        }

        /// <summary>
        /// Shows a blocking modal error box. An empty title is replaced with the localised
        /// Strings.Error so the box is never untitled.
        /// </summary>
        public static void showError(string messgae, string title = "")
        {
            if (title == "") { title = Strings.Error; }
            MessageBox.Show(messgae, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Extension method that adds a filtering KeyPress handler. Each call adds another
        /// subscription, so calling it twice on one box runs the same checks twice per key.
        /// </summary>
        public static void acceptOnlyNumbers(this MaterialTextBox2 materialTextBox21)
        {
            materialTextBox21.KeyPress += MaterialTextBox21_KeyPress;
        }

        /// <summary>
        /// Setting e.Handled to true stops the key from reaching the text. Control characters such
        /// as Backspace and digits pass, and '.' passes the first check. The decimal-point check
        /// casts sender to TextBox, so it depends on the control being one. Example: with text
        /// "12.5", typing '7' is accepted, while 'a' and a second '.' are rejected.
        /// </summary>
        private static void MaterialTextBox21_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar)) && e.KeyChar != '.')
            {
                e.Handled = true;
            }

            // only allow one decimal point
            if (e.KeyChar == '.' && (sender as TextBox).Text.IndexOf('.') > -1)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Removes spaces, the Environment.NewLine sequence, '+' and '-'. For example, "+1 234-567"
        /// becomes "1234567". Trim still matters for tabs or a lone '\n', because Replace removes
        /// only the full newline sequence. A null input throws.
        /// </summary>
        public static string sanitizeNumber(string number)
        {
            string result = number.Replace(" ", "").Replace(Environment.NewLine, "").Replace("+", "").Trim().Replace("-", "");
            return result;
        }

        /// <summary>
        /// Removes backslashes and forward slashes, so the result contains no path separators;
        /// "a/b\c" becomes "abc".
        /// </summary>
        public static string sanitizeStringName(string selectedtext)
        {
            selectedtext = selectedtext.Replace("\\", "").Replace("/", "");
            return selectedtext;
        }

        /// <summary>
        /// sourceLang
        /// </summary>
        /// <returns></returns>
        public static string isMessageTranslation_Source_Short_code(string sessionId)
        {
            // Returns the settingValue of the first row found for this session, or an empty string
            // when the setting has never been stored.
            DataTable dataTable = new SqLiteBaseRepository().getGeneralSettingBYName(statics.settingName_source_language_id, sessionId);
            if (dataTable.Rows.Count > 0)
            {
                return dataTable.Rows[0]["settingValue"].ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// True only when the stored value is exactly "YES", with case-sensitive matching. A
        /// missing row or any other value, such as "yes" or "NO", gives false.
        /// </summary>
        public static bool isSignetureMessageEnabled(string sessionId)
        {

            DataTable dataTable = new SqLiteBaseRepository().getGeneralSettingBYName(statics.settingName_ENABLED_SM, sessionId);
            if (dataTable.Rows.Count > 0)
            {
                var record = dataTable.Rows[0]["settingValue"].ToString();
                if (record == "YES")
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// The signature text for this session, or an empty string when none is stored. The value
        /// is returned as stored, without trimming.
        /// </summary>
        public static string getSignetureText(string sessionId)
        {
            DataTable dataTable = new SqLiteBaseRepository().getGeneralSettingBYName(statics.settingName_SIGNETURE_TEXT, sessionId);
            if (dataTable.Rows.Count > 0)
            {
                return dataTable.Rows[0]["settingValue"].ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// targetLang
        /// </summary>
        /// <returns></returns>
        public static string isMessageTranslation_Target_Short_code(string sessionId)
        {
            // Same lookup as the source code reader, using the target-language setting name.
            DataTable dataTable = new SqLiteBaseRepository().getGeneralSettingBYName(statics.settingName_target_language_id, sessionId);
            if (dataTable.Rows.Count > 0)
            {
                return dataTable.Rows[0]["settingValue"].ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// EnableTranslation
        /// </summary>
        /// <returns></returns>
        public static bool isMessageTranslationEnabled(string sessionId)
        {
            // Uses the same exact "YES" rule as isSignetureMessageEnabled, applied to the
            // translation switch for the session.
            DataTable dataTable = new SqLiteBaseRepository().getGeneralSettingBYName(statics.settingName_EnableTrans, sessionId);
            if (dataTable.Rows.Count > 0)
            {
                var record = dataTable.Rows[0]["settingValue"].ToString();
                if (record == "YES")
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Builds a new map on every call, with the code as key and the display name as value. The
        /// "0" entry with an empty name acts as a blank choice. Dictionary.Add throws on a
        /// duplicate key, so any code added here must be unique in the list.
        /// </summary>
        public static Dictionary<string, string> bindLanguaheCodes()
        {
            Dictionary<string, string> LanguaheCodes = new Dictionary<string, string>();
            LanguaheCodes.Add("0", "");
            LanguaheCodes.Add("am", "Amharic");
            LanguaheCodes.Add("ar", "Arabic");
            LanguaheCodes.Add("eu", "Basque");
            LanguaheCodes.Add("bn", "Bengali");
            LanguaheCodes.Add("en-GB", "English (UK)");
            LanguaheCodes.Add("pt-BR", "Portuguese (Brazil)");
            LanguaheCodes.Add("bg", "Bulgarian");
            LanguaheCodes.Add("ca", "Catalan");
            LanguaheCodes.Add("chr", "Cherokee");
            LanguaheCodes.Add("hr", "Croatian");
            LanguaheCodes.Add("cs", "Czech");
            LanguaheCodes.Add("da", "Danish");
            LanguaheCodes.Add("nl", "Dutch");
            LanguaheCodes.Add("en", "English (US)");
            LanguaheCodes.Add("et", "Estonian");
            LanguaheCodes.Add("fil", "Filipino");
            LanguaheCodes.Add("fi", "Finnish");
            LanguaheCodes.Add("fr", "French");
            LanguaheCodes.Add("de", "German");
            LanguaheCodes.Add("el", "Greek");
            LanguaheCodes.Add("gu", "Gujarati");
            LanguaheCodes.Add("iw", "Hebrew");
            LanguaheCodes.Add("hi", "Hindi");
            LanguaheCodes.Add("hu", "Hungarian");
            LanguaheCodes.Add("is", "Icelandic");
            LanguaheCodes.Add("id", "Indonesian");
            LanguaheCodes.Add("it", "Italian");
            LanguaheCodes.Add("ja", "Japanese");
            LanguaheCodes.Add("kn", "Kannada");
            LanguaheCodes.Add("ko", "Korean");
            LanguaheCodes.Add("lv", "Latvian");
            LanguaheCodes.Add("lt", "Lithuanian");
            LanguaheCodes.Add("ms", "Malay");
            LanguaheCodes.Add("ml", "Malayalam");
            LanguaheCodes.Add("mr", "Marathi");
            LanguaheCodes.Add("no", "Norwegian");
            LanguaheCodes.Add("pl", "Polish");
            LanguaheCodes.Add("pt-PT", "Portuguese (Portugal)");
            LanguaheCodes.Add("ro", "Romanian");
            LanguaheCodes.Add("ru", "Russian");
            LanguaheCodes.Add("sr", "Serbian");
            LanguaheCodes.Add("zh-CN", "Chinese (PRC)");
            LanguaheCodes.Add("sk", "Slovak");
            LanguaheCodes.Add("sl", "Slovenian");
            LanguaheCodes.Add("es", "Spanish");
            LanguaheCodes.Add("sw", "Swahili");
            LanguaheCodes.Add("sv", "Swedish");
            LanguaheCodes.Add("ta", "Tamil");
            LanguaheCodes.Add("te", "Telugu");
            LanguaheCodes.Add("th", "Thai");
            LanguaheCodes.Add("zh-TW", "Chinese (Taiwan)");
            LanguaheCodes.Add("tr", "Turkish");
            LanguaheCodes.Add("ur", "Urdu");
            LanguaheCodes.Add("uk", "Ukrainian");
            LanguaheCodes.Add("vi", "Vietnamese");
            LanguaheCodes.Add("cy", "Welsh");
            return LanguaheCodes;
        }

        /// <summary>
        /// Builds the dial-code map from country.json, with the dial code without '+' as key and
        /// the country name as value. The "0" entry with an empty name acts as a blank choice, as
        /// in bindLanguaheCodes.
        /// </summary>
        public static Dictionary<string, string> bindCountryCodes()
        {
            Dictionary<string, string> CountryCodes = new Dictionary<string, string>();
            CountryCodes.Add("0", "");

            // Read from the working directory on every call; a missing file throws and no map is
            // returned.
            var countries = File.ReadAllText("country.json");

            // The file is expected to hold a JSON array of objects whose dial_code and name fields
            // map onto CountryCodeModel.
            List<CountryCodeModel> countryCodeList = JsonConvert.DeserializeObject<List<CountryCodeModel>>(countries);

            foreach (var cCode in countryCodeList)
            {
                // The '+' is removed so keys match numbers already passed through sanitizeNumber,
                // which also removes '+'.
                cCode.dial_code = cCode.dial_code.Replace("+", "");

                // Countries can share a dial code, and Add throws on a duplicate key. The catch
                // skips the later entry, so the first country listed for a code keeps it; for
                // example, two entries with "+1" leave only the first name under "1".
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
        /// Reminders
        /// 
        /// </summary>
        /// <returns></returns>
        public static List<ReminderModel> checkReminders(string ProfileID)
        {

            // Works in two passes: it first turns every stored reminder for the profile into a
            // model, then marks overdue ones as Missed in the database and in the returned list.
            List<ReminderModel> reminders = new List<ReminderModel>();
            var list = new SqLiteBaseRepository().getReminderBySessionId(ProfileID);

            foreach (DataRow dataTableRow in list.Rows)
            {
                ReminderModel reminder = new ReminderModel();
                reminder.name = dataTableRow["name"].ToString();
                reminder.Id = dataTableRow["Id"].ToString();
                reminder.SessionId = dataTableRow["SessionId"].ToString();
                reminder.ReminderforID = dataTableRow["ReminderforID"].ToString();
                reminder.ReminderforText = dataTableRow["ReminderforText"].ToString();
                reminder.status = dataTableRow["status"].ToString();
                // The moment is rebuilt from separate stored parts with seconds set to 0, in local
                // time. A non-numeric part makes Convert.ToInt32 throw, and an impossible date
                // such as month 13 makes the DateTime constructor throw, so one bad row fails the
                // whole call.
                var time = new DateTime(Convert.ToInt32(dataTableRow["year"].ToString()), Convert.ToInt32(dataTableRow["month"].ToString()), Convert.ToInt32(dataTableRow["day"].ToString()), Convert.ToInt32(dataTableRow["hour"].ToString()), Convert.ToInt32(dataTableRow["minute"].ToString()), 0);
                reminder.reminderDatetime = time;
                reminders.Add(reminder);
            }

            foreach (ReminderModel r in reminders)
            {
                // The reminder is overdue when its time is strictly earlier than now and it has
                // not been handled yet. DataRow values of DBNull give "" from ToString, so the
                // empty check covers unset database statuses. Example: a Pending reminder set for
                // 09:30, checked at 10:00, becomes Missed; a reminder already in another status is
                // left alone.
                if (r.reminderDatetime < DateTime.Now && (r.status == null || r.status == "" || r.status == Strings.Pending))
                {
                    // Both the comparison above and the stored value use Strings members, so
                    // database status text must equal those exact strings to be recognised on the
                    // next call. The database is updated before the in-memory model.
                    new SqLiteBaseRepository().updateReminderStatus(r.Id, Strings.Missed);
                    r.status = Strings.Missed;
                    // justUpdated lets the caller pick out the items that turned Missed during
                    // this call, as opposed to ones that were missed earlier.
                    r.justUpdated = true;
                }
                else
                {
                    // Set explicitly on every other item, so each returned model carries a
                    // definite flag.
                    r.justUpdated = false;
                }
            }
            return reminders;
        }

        /// <summary>
        /// Scheduling Broadcast campaigns 
        /// </summary>
        /// <param name="ProfileID"></param>
        /// <returns></returns>
        public static List<ScheduleModel> checkSchedule(string ProfileID)
        {

            // Uses the same two-pass pattern as checkReminders, for scheduled campaigns. The
            // column names here are hours and minutes, unlike hour and minute in the reminder
            // table.
            List<ScheduleModel> schedules = new List<ScheduleModel>();
            var list = new SqLiteBaseRepository().getSchedulesBySessionId(ProfileID);

            foreach (DataRow dataTableRow in list.Rows)
            {
                ScheduleModel schedule = new ScheduleModel();
                schedule.name = dataTableRow["name"].ToString();
                schedule.Id = dataTableRow["Id"].ToString();
                schedule.sessionId = dataTableRow["sessionId"].ToString();
                schedule.status = dataTableRow["status"].ToString();
                schedule.camp_json_string = dataTableRow["camp_json_string"].ToString();
                schedule.day = Convert.ToInt32(dataTableRow["day"].ToString());
                schedule.month = Convert.ToInt32(dataTableRow["month"].ToString());
                schedule.year = Convert.ToInt32(dataTableRow["year"].ToString());
                schedule.hours = Convert.ToInt32(dataTableRow["hours"].ToString());
                schedule.minutes = Convert.ToInt32(dataTableRow["minutes"].ToString());
                // Each schedule carries its full campaign as JSON and is deserialised during
                // loading. Malformed JSON throws, so one bad row fails the whole list, just as a
                // bad date part does.
                schedule.broadcastTransactionModel = JsonConvert.DeserializeObject<BroadcastTransactionModel>(schedule.camp_json_string);
                // Local date with seconds set to 0, built from the integer parts parsed just
                // above.
                var time = new DateTime(schedule.year, schedule.month, schedule.day, schedule.hours, schedule.minutes, 0);
                schedule.scheduleDatetime = time;
                schedules.Add(schedule);
            }

            foreach (ScheduleModel r in schedules)
            {
                // Uses the same overdue rule as checkReminders: strictly before now and status
                // null, empty or Pending. Matching rows are stored as Missed and flagged through
                // justUpdated.
                if (r.scheduleDatetime < DateTime.Now && (r.status == null || r.status == "" || r.status == Strings.Pending))
                {

                    new SqLiteBaseRepository().updatescheduleStatus(r.Id, Strings.Missed);
                    r.status = Strings.Missed;
                    r.justUpdated = true;
                }
                else
                {
                    r.justUpdated = false;
                }
            }
            return schedules;
        }

        /// <summary>
        /// Alert
        /// </summary>
        /// <param name="message"></param>
        /// <param name="alertType"></param>
        /// <param name="autoClose"></param>
        /// <param name="longMessage"></param>
        /// <returns></returns>
        public static void showAlert(string message, Alert.enmType alertType, bool autoClose = true, string longMessage = "")
        {
            // A new Alert is created for every call. autoClose goes to its constructor, and
            // longMessage is optional extra text passed through to showAlert.
            Alert alert = new Alert(autoClose);
            alert.showAlert(message, alertType, longMessage);
        }

        /// <summary>
        /// Sets the label's colour and localised text from the campaign state. A value not listed
        /// below leaves the label unchanged. PausedDelaysettings shares the Running green, so only
        /// its text tells the two apart.
        /// </summary>
        public static void ChangeCampStatus(CampaignStatusEnum _campaignStatus, Label lblRunStatus)
        {
            if (_campaignStatus == CampaignStatusEnum.Not_Running)
            {
                lblRunStatus.ForeColor = Color.Orange;
                lblRunStatus.Text = Strings.NotStarted;
            }
            else if (_campaignStatus == CampaignStatusEnum.Running)
            {
                lblRunStatus.ForeColor = Color.Green;
                lblRunStatus.Text = Strings.Running;
            }
            else if (_campaignStatus == CampaignStatusEnum.Paused)
            {
                lblRunStatus.ForeColor = Color.Blue;
                lblRunStatus.Text = Strings.Paused;
            }
            else if (_campaignStatus == CampaignStatusEnum.Stopped)
            {
                lblRunStatus.ForeColor = Color.Red;
                lblRunStatus.Text = Strings.Stopped;
            }
            else if (_campaignStatus == CampaignStatusEnum.Error)
            {
                lblRunStatus.ForeColor = Color.DarkRed;
                lblRunStatus.Text = Strings.Error;
            }
            else if (_campaignStatus == CampaignStatusEnum.Completed)
            {
                lblRunStatus.ForeColor = Color.DarkGray;
                lblRunStatus.Text = Strings.Completed;
            }
            else if (_campaignStatus == CampaignStatusEnum.PausedDelaysettings)
            {
                lblRunStatus.ForeColor = Color.Green;
                lblRunStatus.Text = Strings.PausedDelaysettings;
            }

        }
        /// <summary>
        /// Same pattern for the initialisation state. Running and Initialised both use green, and
        /// unlisted values leave the label as it was.
        /// </summary>
        public static void ChangeInitStatus(InitStatusEnum _initStatus, Label lblInitStatus)
        {
            if (_initStatus == InitStatusEnum.Not_Initialised)
            {
                lblInitStatus.ForeColor = Color.Orange;
                lblInitStatus.Text = Strings.NotInitialised;
            }
            else if (_initStatus == InitStatusEnum.Initialising)
            {
                lblInitStatus.ForeColor = Color.Gray;
                lblInitStatus.Text = Strings.Initialising;
            }
            else if (_initStatus == InitStatusEnum.Running)
            {
                lblInitStatus.ForeColor = Color.Green;
                lblInitStatus.Text = Strings.Running;
            }
            else if (_initStatus == InitStatusEnum.Initialised)
            {
                lblInitStatus.ForeColor = Color.Green;
                lblInitStatus.Text = Strings.Initialised;
            }
            else if (_initStatus == InitStatusEnum.Error)
            {
                lblInitStatus.ForeColor = Color.DarkRed;
                lblInitStatus.Text = Strings.Error;
            }
            else if (_initStatus == InitStatusEnum.Stopped)
            {
                lblInitStatus.ForeColor = Color.Red;
                lblInitStatus.Text = Strings.Stopped;
            }
        }
        /// <summary>
        /// Takes the text after the first StartString, up to the first EndString found after it.
        /// Example: "a {{ KEY :x|y}} b" with "{{ KEY :" and "}}" gives "x|y". If StartString is
        /// absent, IndexOf gives -1, so the search starts at StartString.Length - 1. If EndString
        /// is absent, End is -1, Substring throws, and the method returns the exception text
        /// instead of throwing.
        /// </summary>
        public static string ExtractBetweenTwoStrings(string FullText, string StartString, string EndString, bool IncludeStartString, bool IncludeEndString)
        {
            try
            {
                int Start, End;
                Start = FullText.IndexOf(StartString) + StartString.Length;
                End = FullText.IndexOf(EndString, Start);
                return (IncludeStartString ? StartString : "") + FullText.Substring(Start, End - Start) + (IncludeEndString ? EndString : "");
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// Random.Next excludes max, so getRandom(0, 3) returns 0, 1 or 2, and getRandom(5, 5)
        /// returns 5. When min is greater than max, Next throws and min is returned instead. A new
        /// Random is created per call.
        /// </summary>
        public static int getRandom(int min, int max)
        {

            try
            {
                var number = new Random().Next(min, max);
                return number;
            }
            catch (Exception)
            {
                return min;
            }
        }

        /// <summary>
        /// Builds local date and time parts without zero padding, using a 24-hour clock. For
        /// example, 9:05:02 in the afternoon is written as 21:5:2, and month 3, day 7 as "-3-7".
        /// </summary>
        public static string exactDatetime()
        {
            string datetime = "";
            var now = DateTime.Now;
            datetime = now.Year + "-" + now.Month + "-" + now.Day + " " + now.Hour + ":" + now.Minute + ":" + now.Second;
            return datetime;
        }

        /// <summary>
        /// Creates a new ToolTip with black background and wheat text on each call and attaches the
        /// caption to the control. Calling it again for the same control adds another ToolTip
        /// instance.
        /// </summary>
        public static void setTooltiop(Control control, string caption)
        {
            ToolTip ToolTip1 = new ToolTip();
            ToolTip1.BackColor = Color.Black;
            ToolTip1.ForeColor = Color.Wheat;
            ToolTip1.SetToolTip(control, caption);
        }


        /// <summary>
        /// Select File to upload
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
                    var size2 = ((float)size / 1024) / 1024;
                    if (size2 > 12.0)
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
        /// Remove item from Listview
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lstView"></param>
        public static void removeListViewItem(KeyEventArgs e, DataGridView lstView)
        {
            // Acts only on the Delete key. The selected rows are copied into a list first, because
            // removing rows while enumerating SelectedRows would change that collection during the
            // loop.
            if (e.KeyCode == Keys.Delete)
            {

                List<DataGridViewRow> list = new List<DataGridViewRow>();
                foreach (DataGridViewRow selectedItem in lstView.SelectedRows)
                {
                    list.Add(selectedItem);
                }
                foreach (var l in list)
                {
                    lstView.Rows.Remove(l);
                }

            }
        }
        /// <summary>
        /// Same copy-then-remove pattern for a MaterialListView, using SelectedItems.
        /// </summary>
        public static void removeListViewItem(KeyEventArgs e, MaterialListView lstView)
        {
            if (e.KeyCode == Keys.Delete)
            {
                List<System.Windows.Forms.ListViewItem> list = new List<System.Windows.Forms.ListViewItem>();
                foreach (System.Windows.Forms.ListViewItem selectedItem in lstView.SelectedItems)
                {
                    list.Add(selectedItem);
                }
                foreach (var l in list)
                {
                    lstView.Items.Remove(l);
                }
            }
        }


        /// <summary>
        /// Extension that keeps only ASCII letters and digits, '.' and '_'. For example, "My
        /// File(1).txt" becomes "MyFile1.txt". Accented or other non-ASCII letters are dropped, and
        /// an empty input gives an empty string.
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
        /// Set color Scheme Material
        /// </summary>
        /// <param name="materialSkinManager"></param>
        /// <param name="materialForm"></param>
        /// <param name="colorSchemeenum"></param>
        /// <returns></returns>
        public static MaterialSkinManager SetColorScheme(MaterialSkinManager materialSkinManager, MaterialForm materialForm, LanviTec.Model.ColorSchemeenum? colorSchemeenum = null)
        {
            // Initialize Material skin manager
            materialSkinManager = MaterialSkinManager.Instance;
            // The argument passed in has already been replaced by the shared
            // MaterialSkinManager.Instance, so every form uses one manager. Registering the form
            // makes the manager apply its theme and colours to it.
            materialSkinManager.AddFormToManage(materialForm);
            // The theme is always LIGHT, whatever scheme is chosen; only the colour scheme varies
            // below.
            materialSkinManager.Theme = MaterialSkinManager.Themes.LIGHT;

            // No choice and the Dafault value give the same green scheme.
            if (colorSchemeenum == null)
            {
                materialSkinManager.ColorScheme = new ColorScheme(
                    Primary.Green700, Primary.Green400,
                    Primary.Green900, Accent.Green700,
                    TextShade.WHITE);
            }
            else
            {
                // A value not matched by any branch below leaves ColorScheme as the shared manager
                // last had it.
                if (colorSchemeenum == ColorSchemeenum.Dafault)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                    Primary.Green700, Primary.Green400,
                    Primary.Green900, Accent.Green700,
                    TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Red)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                        Primary.Red700, Primary.Red400,
                        Primary.Red900, Accent.Red700,
                        TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Amber)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                      Primary.Amber700, Primary.Amber400,
                      Primary.Amber900, Accent.Amber700,
                      TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Blue)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                    Primary.Blue700, Primary.Blue400,
                    Primary.Blue900, Accent.Blue700,
                    TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.BlueGrey)
                {
                    // BlueGrey, Brown and Grey use Accent.Blue700 as their accent; every other
                    // choice uses the accent of its own colour.
                    materialSkinManager.ColorScheme = new ColorScheme(
                   Primary.BlueGrey700, Primary.BlueGrey400,
                   Primary.BlueGrey900, Accent.Blue700,
                   TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Brown)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                      Primary.Brown700, Primary.Brown400,
                      Primary.Brown900, Accent.Blue700,
                      TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Cyan)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                     Primary.Cyan700, Primary.Cyan400,
                     Primary.Cyan900, Accent.Cyan700,
                     TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.DeepOrange)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                  Primary.DeepOrange700, Primary.DeepOrange400,
                  Primary.DeepOrange900, Accent.DeepOrange700,
                  TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.DeepPurple)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                   Primary.DeepPurple700, Primary.DeepPurple400,
                   Primary.DeepPurple900, Accent.DeepPurple700,
                   TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Grey)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                   Primary.Grey700, Primary.Grey400,
                   Primary.Grey900, Accent.Blue700,
                   TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Indigo)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                           Primary.Indigo700, Primary.Indigo400,
                           Primary.Indigo900, Accent.Indigo700,
                           TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.LightBlue)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                          Primary.LightBlue700, Primary.LightBlue400,
                          Primary.LightBlue900, Accent.LightBlue700,
                          TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Lime)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                          Primary.Lime700, Primary.Lime400,
                          Primary.Lime900, Accent.Lime700,
                          TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Orange)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                           Primary.Orange700, Primary.Orange400,
                           Primary.Orange900, Accent.Orange700,
                           TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Pink)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                         Primary.Pink700, Primary.Pink400,
                         Primary.Pink900, Accent.Pink700,
                         TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Purple)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                        Primary.Purple700, Primary.Purple400,
                        Primary.Purple900, Accent.Purple700,
                        TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Teal)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                         Primary.Teal700, Primary.Teal400,
                         Primary.Teal900, Accent.Teal700,
                         TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Yellow)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                         Primary.Yellow700, Primary.Yellow400,
                         Primary.Yellow900, Accent.Yellow700,
                         TextShade.WHITE);
                }
            }
            // The shared singleton is returned, so the caller holds the same instance that every
            // other form uses.
            return materialSkinManager;
        }

        /// <summary>
        /// Processes the text line by line, split on '\n'. In each non-empty line it spins one KEY
        /// marker, fills RANDOM and sys.date, then applies the caller's parameters. Blank lines are
        /// dropped. root counts only kept lines but is compared with the count of all lines. For
        /// example, "a\n\nb" gives "a\nb\n", while "a\nb" gives "a\nb".
        /// </summary>
        public static string ReplaceKeyMarker(string text, List<ParameterModel> parameterModelList = null
         )
        {
            var result = text.Split('\n');

            string replacedText = "";
            var root = 1;
            foreach (string x in result)
            {

                if (x != "")
                {
                    var lineRes = x;
                    if (x.Contains("{{ KEY :"))
                    {
                        // Only the first KEY marker on a line is read, and the text after the
                        // colon is kept exactly as written. For example, "{{ KEY : a|b }}" yields
                        // the options " a" and "b ".
                        var key = ExtractBetweenTwoStrings(x, "{{ KEY :", "}}", false, false);
                        string[] wordOptions = key.Split('|');
                        // getRandom(0, Length) returns an index from 0 to Length - 1, so
                        // "Hi|Hello" yields one of its two options at random.
                        var spniedKeyValue = wordOptions[getRandom(0, wordOptions.Length)];
                        // The marker is rebuilt from the extracted key, so every identical copy of
                        // that exact marker on the line receives the same chosen option.
                        lineRes = x.Replace("{{ KEY :" + key + "}}", spniedKeyValue);
                    }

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


                    if (parameterModelList != null)
                    {
                        foreach (ParameterModel model in parameterModelList)
                        {
                            // The presence check ignores case, but Replace is case-sensitive. With
                            // ParameterName "Name" and value "Ann", "Hi {{Name}}" becomes "Hi
                            // Ann", while "{{name}}" passes the check and stays unchanged.
                            if (lineRes.ToLower().Contains("{{" + model.ParameterName.ToLower() + "}}"))
                            {
                                lineRes = lineRes.Replace("{{" + model.ParameterName + "}}", model.ParameterValue);
                            }
                        }
                    }
                    if (root < result.Count())
                    {
                        lineRes = lineRes + "\n";
                        replacedText += lineRes;
                    }
                    else
                    {
                        replacedText += lineRes;
                    }
                    root++;
                }
            }
            // Backticks are removed from the whole result after substitution, including any that
            // came from parameter values.
            replacedText = replacedText.Replace("`", "");
            return replacedText;
        }

        /// <summary>
        /// Binds the display text and value to the Name and Id properties of ComboboxItem. Items
        /// are appended without clearing, so calling this twice lists every entry twice.
        /// </summary>
        public static void fillCombobox(MaterialComboBox materialComboBox7, List<ComboboxItem> items)
        {
            materialComboBox7.DisplayMember = "Name";
            materialComboBox7.ValueMember = "Id";
            foreach (var c in items)
            {

                materialComboBox7.Items.Add(c);
            }
        }

        /// <summary>
        /// Matches items by Id rather than by reference, so a separately built ComboboxItem with
        /// the same Id still selects the listed item. The index is counted alongside the loop. With
        /// no match, the current selection stays as it is.
        /// </summary>
        public static void setCboSelectedItem(MaterialComboBox materialComboBox1, ComboboxItem messageType)
        {
            int index = 0;
            foreach (ComboboxItem item in materialComboBox1.Items)
            {
                if (item.Id == messageType.Id)
                {
                    materialComboBox1.SelectedItem = item;
                    materialComboBox1.SelectedIndex = index;
                    break;
                }
                index = index + 1;
            }
        }

        /// <summary>
        /// If the selected object is not a ComboboxItem, the cast throws and a ComboboxItem built
        /// with "" and 0 is returned instead.
        /// </summary>
        public static ComboboxItem getSelectedComboboxItem(MaterialComboBox materialComboBox7)
        {
            try
            {
                return (ComboboxItem)materialComboBox7.SelectedItem;
            }
            catch (Exception)
            {
                return new ComboboxItem("", 0);
            }
        }

        /// <summary>
        /// FromBase64String throws on input that is not valid Base64, and the decoded bytes are
        /// read as UTF-8 text.
        /// </summary>
        public static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }
    }

}
