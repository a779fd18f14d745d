/*
 * A static toolbox that many forms call into without creating objects or keeping state of its own.
 * Message text is expanded by ReplaceKeyMarker, which uses ExtractBetweenTwoStrings, getRandom and
 * exactDatetime. AI replies are assembled by requestResponseGPT, which needs
 * getGPTModelBySelectedId and bindLanguaheCodes to accept the keys stored in the settings. The
 * per-session setting readers, checkReminders and checkSchedule each open a new
 * SqLiteBaseRepository, query it, and map the DataTable rows. The only shared state touched is
 * process-wide: the MaterialSkinManager singleton and the ServicePointManager security settings.
 */
using MaterialSkin;
using MaterialSkin.Controls;
using Models;
using Newtonsoft.Json;
using OpenAI_API;
using OpenAI_API.Chat;
using OpenAI_API.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Text;
using LanviTec.Alerts;
using LanviTec.Model;
using LanviTec.Models;
using WASender.enums;
using WASender.Models;

namespace LanviTec
{
    /// <summary>
    /// Must stay a static, non-nested class because it declares extension methods
    /// (acceptOnlyNumbers, RemoveSpecialCharacters). Apart from the two image strings at the end it
    /// holds no fields, and each database helper creates its own repository instance per call.
    /// </summary>
    public static partial class Utils
    {
        /// <summary>
        /// Builds one HTML string with three parts: the campaign message in a panel, a success/fail
        /// summary panel, and a bordered table with one row per number followed by one row per
        /// group. The Bootstrap stylesheet is inlined, so the result does not depend on any file
        /// when it is opened later.
        /// Builds the whole report as one string: a message panel, a success/fail summary, then one
        /// table row per number followed by one per group.
        /// </summary>
        public static string GenerateReport(BroadcastTransactionModel broadcastTransactionModel)
        {
            // The path is relative, so it resolves against the process working directory. A
            // missing file throws before any HTML is built.
            // The relative path resolves against the process working directory, and
            // File.ReadAllText throws if the file is missing, so report generation fails without
            // the helpdocs folder.
            var bootstrapCss = File.ReadAllText("helpdocs//css//bootstrap.min.css");
            var result = "<head> <meta charset=\"UTF-8\"></head><style>";
            // The stylesheet is copied into a style block rather than linked, so the report
            // renders the same wherever the HTML is opened.
            result += bootstrapCss + "</style>";
            result += "<body><div class=\"container\">";
            result += " ";
            result += " <div class='panel panel-default'>";
                result += "  <div class='panel-heading'>";
                result += "  </div>";
            result += "  <div class='panel-body'>";
            // The message is encoded, so any markup it contains appears as literal text instead of
            // changing the report layout.
            result += htmlText(broadcastTransactionModel.message);
            result += "  </div>";
            result += "</div>";
            result += "<br/>";


            // A row counts as a success only when isSent is true and as a failure only when it is
            // false. numbers is read without a null check, while groups is guarded.
            // Success and failure are counted from isSent, not from the status text. For example,
            // numbers with 3 sent and 1 not sent, and groups null, give total = 3 and failed = 1.
            // numbers must be non-null, because Where throws on a null source; groups may be null
            // and then counts as zero.
            var totalNumberSuccess = broadcastTransactionModel.numbers.Where(x => x.isSent == true).Count();
            var totalNumberFail = broadcastTransactionModel.numbers.Where(x => x.isSent == false).Count();
            // Groups add to the same two totals. Example: 3 numbers (2 sent, 1 not) plus 2 groups
            // (1 sent, 1 not) gives TotalSuccess = 3 and TotalFail = 2.
            totalNumberSuccess += broadcastTransactionModel.groups != null ? broadcastTransactionModel.groups.Where(x => x.isSent == true).Count() : 0;
            totalNumberFail += broadcastTransactionModel.groups != null ? broadcastTransactionModel.groups.Where(x => x.isSent == false).Count() : 0;
            // Summary panel with localised labels, for example "TotalSuccess = 3 / TotalFail = 1".
            result += " <div class='panel panel-default'>";
            result += "  <div class='panel-heading'>";
            result += "      " + Strings.Summery + " ";
            result += "  </div>";
            result += "  <div class='panel-body'>";
            result += " " + Strings.TotalSuccess + " = " + totalNumberSuccess.ToString();
            result += " / " + Strings.TotalFail + " = " + totalNumberFail.ToString();
            result += "  </div>";
            result += "</div>";
            result += "<br/>";


            // The Result header is a fixed English string, while the other two headers come from
            // the localised Strings resource.
            result += "<table class=\"table table-bordered\">" +
                "<thead>" +
                "<tr>" +
                "<th>" + Strings.ChatName + "</th>" +
                "<th>Result</th>" +
                "<th>" + Strings.SentDate + "</th>" +
                "</tr>" +
                "</thead>" +
                "<tbody>";
            // Each number row shows the number, its status text and its sentDate. The date is
            // printed even when it is DateTime.MinValue, unlike the group rows below.
            // The number rows show the free-text status rather than isSent, and format sentDate
            // with the current culture's default DateTime format.
            foreach (var row in broadcastTransactionModel.numbers)
            {

                result += "<tr>";
                result += "<td>";
                result += htmlText(row.number);
                result += "</td>";
                result += "<td>";
                result += htmlText(row.status);
                // When messages were selected, the same selectedMessages list is rendered as a
                // nested table under every number row. The per-number status sits above that
                // table.
                if (broadcastTransactionModel.selectedMessages != null && broadcastTransactionModel.selectedMessages.Count() > 0)
                {
                    result += "<br/>";
                    result += "<table class=\"table\">";
                    result += "<thead>";
                    result += "<tr>";
                    result += "<th>";
                    result += "Message Id";
                    result += "</th>";
                    result += "<th>";
                    result += "Status";
                    result += "</th>";
                    result += "</tr>";
                    result += "</thead>";
                    // Message Ids are simple 1-based positions in selectedMessages, restarting at
                    // 1 for each number row.
                    var i = 1;
                    foreach (var msg in broadcastTransactionModel.selectedMessages)
                    {
                        result += "<tr>";
                        result += "<td>";
                        result += i.ToString();
                        result += "</td>";
                        result += "<td>";
                        // The reason text is concatenated directly after the status with no
                        // separator. A null or empty reason adds nothing.
                        result += htmlText(msg.status + (msg.resson != "" && msg.resson != null ? msg.resson : ""));
                        result += "</td>";
                        result += "</tr>";
                        i++;
                    }

                    result += "</table>";

                }

                result += "</td>";
                result += "<td>";
                result += row.sentDate.ToString();
                result += "</td>";
                result += "</tr>";
            }
            // Group rows have no nested message table. They use GroupName in the first column
            // instead of a number.
            // Groups are optional in the model, so their rows are written only when the list
            // exists.
            if (broadcastTransactionModel.groups != null)
            {
                foreach (var row in broadcastTransactionModel.groups)
                {
                    result += "<tr>";
                    result += "<td>";
                    result += htmlText(row.GroupName);
                    result += "</td>";
                    result += "<td>";
                    result += htmlText(row.status);
                    result += "</td>";
                    result += "<td>";
                    // A group that has not been sent keeps DateTime.MinValue, which is shown as an
                    // empty cell rather than that year-one date.
                    // DateTime.MinValue is treated as "not sent" and rendered as an empty cell;
                    // number rows have no such check and print whatever sentDate holds.
                    result += row.sentDate == DateTime.MinValue ? "" : row.sentDate.ToString();
                    result += "</td>";
                    result += "</tr>";
                }
            }

            return result;
        }
        /// <summary>
        /// Modal error box. Only the exact empty string triggers the localized default caption; a
        /// null title is passed through as is.
        /// Shows a blocking modal error box. An empty title is replaced with the localised
        /// Strings.Error so the box is never untitled.
        /// </summary>
        public static void showError(string messgae, string title = "")
        {
            if (title == "")
                title = Strings.Error;
            MessageBox.Show(messgae, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Same as showError, but with the Information icon and the localized Info caption as the
        /// default.
        /// </summary>
        public static void showMessage(string messgae, string title = "")
        {
            if (title == "")
                title = Strings.Info;
            MessageBox.Show(messgae, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Extension that limits typing in the box to digits, control keys and a single decimal
        /// point. All boxes share one static handler, and each extra call on the same box
        /// subscribes that handler again.
        /// Extension method that adds a filtering KeyPress handler. Each call adds another
        /// subscription, so calling it twice on one box runs the same checks twice per key.
        /// </summary>
        public static void acceptOnlyNumbers(this MaterialTextBox2 textBox)
        {
            textBox.KeyPress += NumbersOnly_KeyPress;
        }

        /// <summary>
        /// Runs on every key press of a box wired up by acceptOnlyNumbers. Setting e.Handled to
        /// true stops the character from being inserted. Control characters such as Backspace and
        /// Ctrl+V pass through, so pasted text is not filtered here.
        /// Setting e.Handled to true stops the key from reaching the text. Control characters such
        /// as Backspace and digits pass, and '.' passes the first check. The decimal-point check
        /// casts sender to TextBox, so it depends on the control being one. Example: with text
        /// "12.5", typing '7' is accepted, while 'a' and a second '.' are rejected.
        /// </summary>
        private static void NumbersOnly_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Rejects any printable character other than a digit or '.'. Minus signs and letters
            // are therefore blocked.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)
               && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }

            // only allow one decimal point
            if (e.KeyChar == '.'
                && (sender as TextBox).Text.IndexOf('.') > -1)
            {
                // The check looks at the whole current text, so a second '.' is refused even when
                // the existing dot is selected and would be overwritten.
                e.Handled = true;
            }

        }

        /// <summary>
        /// Strips phone-number formatting. Example: "+1 555-0100" becomes "15550100". A null input
        /// throws.
        /// Removes spaces, the Environment.NewLine sequence, '+' and '-'. For example, "+1 234-567"
        /// becomes "1234567". Trim still matters for tabs or a lone '\n', because Replace removes
        /// only the full newline sequence. A null input throws.
        /// </summary>
        public static string sanitizeNumber(string number)
        {
            // Environment.NewLine is "\r\n" on Windows, so a lone "\n" inside the number survives.
            // Trim only removes whitespace left at the two ends.
            return number.Replace(" ", "").Replace(Environment.NewLine, "").Replace("+", "").Trim().Replace("-", "");
        }
        /// <summary>
        /// Maps a stored model key to the library's Model constant by exact, case-sensitive
        /// comparison. The accepted keys match those listed in bindModelCodes.
        /// </summary>
        public static OpenAI_API.Models.Model getGPTModelBySelectedId(string ID)
        {
            if (ID == "GPT4")
                return OpenAI_API.Models.Model.GPT4;

            else if (ID == "ChatGPTTurbo")
                return OpenAI_API.Models.Model.ChatGPTTurbo;

            else if (ID == "ChatGPTTurboInstruct")
                return OpenAI_API.Models.Model.ChatGPTTurboInstruct;

            else if (ID == "ChatGPTTurbo_1106")
                return OpenAI_API.Models.Model.ChatGPTTurbo_1106;

            else if (ID == "ChatGPTTurbo_16k")
                return OpenAI_API.Models.Model.ChatGPTTurbo_16k;

            else if (ID == "CurieText")
                return OpenAI_API.Models.Model.CurieText;

            else if (ID == "DALLE2")
                return OpenAI_API.Models.Model.DALLE2;

            else if (ID == "DALLE3")
                return OpenAI_API.Models.Model.DALLE3;

            else if (ID == "Davinci")
                return OpenAI_API.Models.Model.Davinci;

            else if (ID == "DavinciCode")
                return OpenAI_API.Models.Model.DavinciCode;

            else if (ID == "DavinciText")
                return OpenAI_API.Models.Model.DavinciText;

            else if (ID == "DefaultChatModel")
                return OpenAI_API.Models.Model.DefaultChatModel;

            else if (ID == "DefaultModel")
                return OpenAI_API.Models.Model.DefaultModel;

            else if (ID == "GPT4_32k_Context")
                return OpenAI_API.Models.Model.GPT4_32k_Context;

            else if (ID == "GPT4_Turbo")
                return OpenAI_API.Models.Model.GPT4_Turbo;

            else if (ID == "GPT4_Vision")
                return OpenAI_API.Models.Model.GPT4_Vision;

            else if (ID == "Whisper1")
                return OpenAI_API.Models.Model.Whisper1;

            // Any unmatched key, including the "0" placeholder from bindModelCodes, yields null.
            return null;
        }
        /// <summary>
        /// Removes only forward and back slashes. Every other character, including ':' and '.', is
        /// kept.
        /// Removes backslashes and forward slashes, so the result contains no path separators;
        /// "a/b\c" becomes "abc".
        /// </summary>
        public static string sanitizeStringName(string selectedtext)
        {
            return selectedtext.Replace("\\", "").Replace("/", "");
        }
        /// <summary>
        /// Asks the chat service for a reply to UserInput. Messages are added in this order: the
        /// given chat messages, stored history for this number, the configured system prompts, the
        /// language instructions, and finally the user input. The new exchange is returned but
        /// never written to history by this method.
        /// </summary>
        public static async System.Threading.Tasks.Task<string> requestResponseGPT(global::Models.ChatGPTSettingsModel chatGPTSettingsModel, string UserInput,string number, bool _rememberBotChatHistory = true, List<ActiveChatMessagesModel> chatMsgs = null)
        {
       
            // These are process-wide ServicePointManager settings, so TLS 1.2 becomes the only
            // protocol for every later HTTP connection in the application, not just this request.
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            OpenAIAPI api = new OpenAIAPI(chatGPTSettingsModel.APIKey);
            api.ApiUrlFormat = Config.GetSettings().OpenAIBaseUrl;
            Conversation chat = api.Chat.CreateConversation();
            // An unrecognized Model key leaves chat.Model null (see getGPTModelBySelectedId).
            chat.Model = getGPTModelBySelectedId(chatGPTSettingsModel.Model);
            // Temperature and MaxTokens are optional strings. They are converted with the current
            // culture, so text that cannot be parsed throws FormatException before any request is
            // sent.
            if (chatGPTSettingsModel.Temperature != "" && chatGPTSettingsModel.Temperature != null)
            {
                chat.RequestParameters.Temperature = Convert.ToDouble(chatGPTSettingsModel.Temperature);
            }
            if (chatGPTSettingsModel.MaxTokens != "" && chatGPTSettingsModel.MaxTokens != null)
            {
                chat.RequestParameters.MaxTokens = Convert.ToInt32(chatGPTSettingsModel.MaxTokens);
            }
            if (chatMsgs != null)
            {
                foreach (var cMsg in chatMsgs)
                {
                    if (cMsg.role == "user")
                    {
                        ChatMessage chatMessageUser = new ChatMessage(ChatMessageRole.User, cMsg.content);
                        chat.Messages.Add(chatMessageUser);
                    }
                    else if (cMsg.role == "system")
                    {
                        ChatMessage chatMessageSystem = new ChatMessage(ChatMessageRole.Assistant, cMsg.content);
                        chat.Messages.Add(chatMessageSystem);
                    }
                }
            }
            if (_rememberBotChatHistory == true)
            {
                // Loads earlier exchanges for this number, limited by historyLenghth. Each one
                // becomes a user/assistant pair in the order returned, so the model sees the
                // earlier conversation before the new input.
                var previousHistoryList = new SqLiteBaseRepository().gpt_getPrevious_responces(number, chatGPTSettingsModel.historyLenghth);
                if (previousHistoryList != null && previousHistoryList.Count() > 0)
                {
                    foreach (var _history in previousHistoryList)
                    {
                        ChatMessage chatMessageUser = new ChatMessage(ChatMessageRole.User, _history.userInput);
                        ChatMessage chatMessageSystem = new ChatMessage(ChatMessageRole.Assistant, _history.response);
                        chat.Messages.Add(chatMessageUser);
                        chat.Messages.Add(chatMessageSystem);
                    }
                }
            }

            // send system messages as set in the advance settigns
            foreach (var _prompt in chatGPTSettingsModel.prompts)
            {
                // prompts is iterated without a null check, so the settings model must always
                // carry a list, even an empty one.
                chat.AppendSystemMessage(_prompt);
            }
            // Only the empty string skips this block. The value must be a key of
            // bindLanguaheCodes, otherwise the lookup throws KeyNotFoundException. A null value
            // passes the check and then makes the lookup throw ArgumentNullException.
            if (chatGPTSettingsModel.language != "")
            {
                var codes = Utils.bindLanguaheCodes();
                // The key "0" maps to an empty name, which would produce "Use  language only".
                var selectedLanguage = codes[chatGPTSettingsModel.language];
                chat.AppendSystemMessage("Use " + selectedLanguage + " language only");
                chat.AppendSystemMessage("Do not use English except in programming languages if any");
                chat.AppendSystemMessage("Translate any other language to the " + selectedLanguage + " language whenever possible");
            }

            // The user input is appended last so it follows all system instructions. The awaited
            // call sends the whole conversation and returns only the reply text.
            chat.AppendUserInput(UserInput);
            string response = await chat.GetResponseFromChatbotAsync();

            return response;
        }
        /// <summary>
        /// Returns the stored source-language code for the session, or an empty string when no such
        /// setting row exists. Only the first row is read if several match.
        /// sourceLang
        /// </summary>
        /// <returns></returns>
        public static string isMessageTranslation_Source_Short_code(string sessionId)
        {
            // Returns the settingValue of the first row found for this session, or an empty string
            // when the setting has never been stored.
            var dt2 = (new SqLiteBaseRepository()).getGeneralSettingBYName(statics.settingName_source_language_id,sessionId);
            if (dt2.Rows.Count > 0)
            {
                return Convert.ToString(dt2.Rows[0]["settingValue"]);
            }
            else return string.Empty;
        }

        /// <summary>
        /// True only when the first matching row holds exactly "YES" (case-sensitive). A missing
        /// row or any other value gives false.
        /// True only when the stored value is exactly "YES", with case-sensitive matching. A
        /// missing row or any other value, such as "yes" or "NO", gives false.
        /// </summary>
        public static bool isSignetureMessageEnabled(string sessionId)
        {
            var dt2 = (new SqLiteBaseRepository()).getGeneralSettingBYName(statics.settingName_ENABLED_SM, sessionId);
            if (dt2.Rows.Count > 0)
            {
                string EnableSM = Convert.ToString(dt2.Rows[0]["settingValue"]);
                if (EnableSM == "YES")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the stored signature text for the session, or an empty string when no row
        /// exists.
        /// The signature text for this session, or an empty string when none is stored. The value
        /// is returned as stored, without trimming.
        /// </summary>
        public static string getSignetureText(string sessionId)
        {
            var dt2 = (new SqLiteBaseRepository()).getGeneralSettingBYName(statics.settingName_SIGNETURE_TEXT, sessionId);
            if (dt2.Rows.Count > 0)
            {
                return Convert.ToString(dt2.Rows[0]["settingValue"]);
            }
            else return string.Empty;
        }
        /// <summary>
        /// Returns the stored target-language code for the session, or an empty string when none is
        /// saved. It mirrors isMessageTranslation_Source_Short_code.
        /// targetLang
        /// </summary>
        /// <returns></returns>
        public static string isMessageTranslation_Target_Short_code(string sessionId)
        {
            // Same lookup as the source code reader, using the target-language setting name.
            var dt2 = (new SqLiteBaseRepository()).getGeneralSettingBYName(statics.settingName_target_language_id, sessionId);
            if (dt2.Rows.Count > 0)
            {
                return Convert.ToString(dt2.Rows[0]["settingValue"]);
            }
            else return string.Empty;
        }
        /// <summary>
        /// True only for an exact "YES" in the first row, the same rule as
        /// isSignetureMessageEnabled.
        /// EnableTranslation
        /// </summary>
        /// <returns></returns>
        public static bool isMessageTranslationEnabled(string sessionId)
        {
            // Uses the same exact "YES" rule as isSignetureMessageEnabled, applied to the
            // translation switch for the session.
            var dt2 = (new SqLiteBaseRepository()).getGeneralSettingBYName(statics.settingName_EnableTrans, sessionId);
            if (dt2.Rows.Count > 0)
            {
                string EnableTrans = Convert.ToString(dt2.Rows[0]["settingValue"]);
                if (EnableTrans == "YES")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Key/label pairs for a model picker. Keys and labels are identical, and each key except
        /// "0" has a matching branch in getGPTModelBySelectedId.
        /// </summary>
        public static Dictionary<string, string> bindModelCodes()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // The "0" entry with an empty label is the first entry and serves as a "nothing
            // selected" choice.
            dict.Add("0", "");
            dict.Add("GPT4", "GPT4");
            dict.Add("ChatGPTTurbo", "ChatGPTTurbo");
            dict.Add("ChatGPTTurboInstruct", "ChatGPTTurboInstruct");
            dict.Add("ChatGPTTurbo_1106", "ChatGPTTurbo_1106");
            dict.Add("ChatGPTTurbo_16k", "ChatGPTTurbo_16k");
            dict.Add("CurieText", "CurieText");
            dict.Add("DALLE2", "DALLE2");
            dict.Add("DALLE3", "DALLE3");
            dict.Add("Davinci", "Davinci");
            dict.Add("DavinciCode", "DavinciCode");
            dict.Add("DavinciText", "DavinciText");
            dict.Add("DefaultChatModel", "DefaultChatModel");
            dict.Add("DefaultModel", "DefaultModel");
            dict.Add("GPT4_32k_Context", "GPT4_32k_Context");
            dict.Add("GPT4_Turbo", "GPT4_Turbo");
            dict.Add("GPT4_Vision", "GPT4_Vision");
            dict.Add("Whisper1", "Whisper1");


            return dict;
        }

        /// <summary>
        /// Maps language codes to the English names that requestResponseGPT inserts into its system
        /// instructions. Adding an entry here is enough for it to be accepted there.
        /// Builds a new map on every call, with the code as key and the display name as value. The
        /// "0" entry with an empty name acts as a blank choice. Dictionary.Add throws on a
        /// duplicate key, so any code added here must be unique in the list.
        /// </summary>
        public static Dictionary<string, string> bindLanguaheCodes()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("0", "");
            dict.Add("am", "Amharic");
            dict.Add("ar", "Arabic");
            dict.Add("eu", "Basque");
            dict.Add("bn", "Bengali");
            dict.Add("en-GB", "English (UK)");
            dict.Add("pt-BR", "Portuguese (Brazil)");
            dict.Add("bg", "Bulgarian");
            dict.Add("ca", "Catalan");
            dict.Add("chr", "Cherokee");
            dict.Add("hr", "Croatian");
            dict.Add("cs", "Czech");
            dict.Add("da", "Danish");
            dict.Add("nl", "Dutch");
            dict.Add("en", "English (US)");
            dict.Add("et", "Estonian");
            dict.Add("fil", "Filipino");
            dict.Add("fi", "Finnish");
            dict.Add("fr", "French");
            dict.Add("de", "German");
            dict.Add("el", "Greek");
            dict.Add("gu", "Gujarati");
            dict.Add("iw", "Hebrew");
            dict.Add("hi", "Hindi");
            dict.Add("hu", "Hungarian");
            dict.Add("is", "Icelandic");
            dict.Add("id", "Indonesian");
            dict.Add("it", "Italian");
            dict.Add("ja", "Japanese");
            dict.Add("kn", "Kannada");
            dict.Add("ko", "Korean");
            dict.Add("lv", "Latvian");
            dict.Add("lt", "Lithuanian");
            dict.Add("ms", "Malay");
            dict.Add("ml", "Malayalam");
            dict.Add("mr", "Marathi");
            dict.Add("no", "Norwegian");
            dict.Add("pl", "Polish");
            dict.Add("pt-PT", "Portuguese (Portugal)");
            dict.Add("ro", "Romanian");
            dict.Add("ru", "Russian");
            dict.Add("sr", "Serbian");
            dict.Add("zh-CN", "Chinese (PRC)");
            dict.Add("sk", "Slovak");
            dict.Add("sl", "Slovenian");
            dict.Add("es", "Spanish");
            dict.Add("sw", "Swahili");
            dict.Add("sv", "Swedish");
            dict.Add("ta", "Tamil");
            dict.Add("te", "Telugu");
            dict.Add("th", "Thai");
            dict.Add("zh-TW", "Chinese (Taiwan)");
            dict.Add("tr", "Turkish");
            dict.Add("ur", "Urdu");
            dict.Add("uk", "Ukrainian");
            dict.Add("vi", "Vietnamese");
            dict.Add("cy", "Welsh");
            return dict;
        }
        /// <summary>
        /// Loads every reminder for the session, then marks overdue ones as Missed both in the
        /// database and in the returned list. justUpdated tells callers which reminders changed on
        /// this call.
        /// Reminders
        /// 
        /// </summary>
        /// <returns></returns>
        public static List<ReminderModel> checkReminders(string ProfileID)
        {
            // Works in two passes: it first turns every stored reminder for the profile into a
            // model, then marks overdue ones as Missed in the database and in the returned list.
            SqLiteBaseRepository sqLiteBaseRepository = new SqLiteBaseRepository();
            List<ReminderModel> reminderCheckedList = new List<ReminderModel>();
            // Column text comes from DataRow.ToString, so a DBNull status becomes an empty string,
            // which the next loop treats as pending.
            var reminderList = sqLiteBaseRepository.getReminderBySessionId(ProfileID);
            foreach (DataRow reminderRow in reminderList.Rows)
            {
                ReminderModel reminderModel = new ReminderModel();
                reminderModel.name = reminderRow["name"].ToString();
                reminderModel.Id = reminderRow["Id"].ToString();
                reminderModel.SessionId = reminderRow["SessionId"].ToString();
                reminderModel.ReminderforID = reminderRow["ReminderforID"].ToString();
                reminderModel.ReminderforText = reminderRow["ReminderforText"].ToString();
                reminderModel.status = reminderRow["status"].ToString();
                // The time has minute precision and seconds set to 0. Out-of-range parts throw
                // ArgumentOutOfRangeException. Because all rows are parsed before the update loop,
                // such a failure stops the method before any status is written.
                // The moment is rebuilt from separate stored parts with seconds set to 0, in local
                // time. A non-numeric part makes Convert.ToInt32 throw, and an impossible date
                // such as month 13 makes the DateTime constructor throw, so one bad row fails the
                // whole call.
                reminderModel.reminderDatetime = new DateTime(Convert.ToInt32(reminderRow["year"].ToString()), Convert.ToInt32(reminderRow["month"].ToString()), Convert.ToInt32(reminderRow["day"].ToString()), Convert.ToInt32(reminderRow["hour"].ToString()), Convert.ToInt32(reminderRow["minute"].ToString()), 0);
                reminderCheckedList.Add(reminderModel);
            }
            // Runs as a second pass over the parsed list, so database updates only start once
            // every row has been read successfully.
            foreach (var reminderModel in reminderCheckedList)
            {
                // Compares against local DateTime.Now. Example: a Pending reminder due at 10:30
                // and checked at 10:31 becomes Missed. Reminders already Missed or in any other
                // status are left alone, so a second call reports justUpdated false for them.
                // The reminder is overdue when its time is strictly earlier than now and it has
                // not been handled yet. DataRow values of DBNull give "" from ToString, so the
                // empty check covers unset database statuses. Example: a Pending reminder set for
                // 09:30, checked at 10:00, becomes Missed; a reminder already in another status is
                // left alone.
                if (reminderModel.reminderDatetime < DateTime.Now && (reminderModel.status == null || reminderModel.status == "" || reminderModel.status == Strings.Pending))
                {
                    // Both the comparison above and the stored value use Strings members, so
                    // database status text must equal those exact strings to be recognised on the
                    // next call. The database is updated before the in-memory model.
                    sqLiteBaseRepository.updateReminderStatus(reminderModel.Id, Strings.Missed);
                    reminderModel.status = Strings.Missed;
                    // justUpdated lets the caller pick out the items that turned Missed during
                    // this call, as opposed to ones that were missed earlier.
                    reminderModel.justUpdated = true;
                }
                else
                {
                    // Set explicitly on every other item, so each returned model carries a
                    // definite flag.
                    reminderModel.justUpdated = false;
                }
            }
            return reminderCheckedList;
        }
        /// <summary>
        /// Same two-pass pattern as checkReminders, applied to scheduled campaigns. Each schedule
        /// also carries its campaign payload deserialized from JSON.
        /// Scheduling Broadcast campaigns 
        /// </summary>
        /// <param name="ProfileID"></param>
        /// <returns></returns>
        public static List<ScheduleModel> checkSchedule(string ProfileID)
        {
            // Uses the same two-pass pattern as checkReminders, for scheduled campaigns. The
            // column names here are hours and minutes, unlike hour and minute in the reminder
            // table.
            SqLiteBaseRepository sqLiteBaseRepository = new SqLiteBaseRepository();
            List<ScheduleModel> scheduleCheckedList = new List<ScheduleModel>();
            var scheduleList = sqLiteBaseRepository.getSchedulesBySessionId(ProfileID);
            foreach (DataRow scheduleRow in scheduleList.Rows)
            {
                ScheduleModel scheduleModel = new ScheduleModel();
                scheduleModel.name = scheduleRow["name"].ToString();
                scheduleModel.Id = scheduleRow["Id"].ToString();
                scheduleModel.sessionId = scheduleRow["sessionId"].ToString();
                scheduleModel.status = scheduleRow["status"].ToString();
                scheduleModel.camp_json_string = scheduleRow["camp_json_string"].ToString();
                scheduleModel.day = Convert.ToInt32(scheduleRow["day"].ToString());
                scheduleModel.month = Convert.ToInt32(scheduleRow["month"].ToString());
                scheduleModel.year = Convert.ToInt32(scheduleRow["year"].ToString());
                scheduleModel.hours = Convert.ToInt32(scheduleRow["hours"].ToString());
                scheduleModel.minutes = Convert.ToInt32(scheduleRow["minutes"].ToString());

                // The stored JSON holds the full BroadcastTransactionModel, so a malformed string
                // makes JsonConvert throw, and the whole check stops for every schedule.
                // Each schedule carries its full campaign as JSON and is deserialised during
                // loading. Malformed JSON throws, so one bad row fails the whole list, just as a
                // bad date part does.
                scheduleModel.broadcastTransactionModel = JsonConvert.DeserializeObject<BroadcastTransactionModel>(scheduleModel.camp_json_string);
                // Built from the hours and minutes columns, which are named differently from the
                // reminder table's hour and minute. Seconds are 0.
                // Local date with seconds set to 0, built from the integer parts parsed just
                // above.
                scheduleModel.scheduleDatetime = new DateTime(scheduleModel.year, scheduleModel.month, scheduleModel.day, scheduleModel.hours, scheduleModel.minutes, 0);
                scheduleCheckedList.Add(scheduleModel);
            }
            foreach (var scheduleModel in scheduleCheckedList)
            {
                // Only schedules in the past whose status is empty or Pending are changed to
                // Missed. Other statuses keep their value and get justUpdated false.
                // Uses the same overdue rule as checkReminders: strictly before now and status
                // null, empty or Pending. Matching rows are stored as Missed and flagged through
                // justUpdated.
                if (scheduleModel.scheduleDatetime < DateTime.Now && (scheduleModel.status == null || scheduleModel.status == "" || scheduleModel.status == Strings.Pending))
                {
                    sqLiteBaseRepository.updatescheduleStatus(scheduleModel.Id, Strings.Missed);
                    scheduleModel.status = Strings.Missed;
                    scheduleModel.justUpdated = true;
                }
                else
                {
                    scheduleModel.justUpdated = false;
                }
            }
            return scheduleCheckedList;
        }

        /// <summary>
        /// Each call creates a new Alert window. autoClose is passed to its constructor, and the
        /// short and long texts go to its showAlert.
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
            Alert alert1 = new Alert(autoClose);
            alert1.showAlert(message, alertType, longMessage);
        }
        /// <summary>
        /// Sets the label's text and colour for a campaign state. Enum values not listed here leave
        /// the label unchanged.
        /// Sets the label's colour and localised text from the campaign state. A value not listed
        /// below leaves the label unchanged. PausedDelaysettings shares the Running green, so only
        /// its text tells the two apart.
        /// </summary>
        public static void ChangeCampStatus(CampaignStatusEnum _campaignStatus, Label lblRunStatus)
        {
            if (_campaignStatus == CampaignStatusEnum.NotStarted)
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
                // The delay pause uses the same green as Running but with its own text, so the two
                // can only be told apart by the wording.
                lblRunStatus.ForeColor = Color.Green;
                lblRunStatus.Text = Strings.PausedDelaysettings;
            }
        }
        /// <summary>
        /// Same mapping idea as ChangeCampStatus, for initialisation states. Running and
        /// Initialised share green and differ only in their text.
        /// Same pattern for the initialisation state. Running and Initialised both use green, and
        /// unlisted values leave the label as it was.
        /// </summary>
        public static void ChangeInitStatus(InitStatusEnum _initStatus, Label lblInitStatus)
        {
            if (_initStatus == InitStatusEnum.NotInitialised)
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
        /// Returns the text between the first StartString and the next EndString after it,
        /// optionally keeping either marker. Example: "Hi {{ KEY :a|b}} there" with "{{ KEY :" and
        /// "}}" gives iPos1 = 3 + 8 = 11 and iPos2 = 14, so Substring(11, 3) is "a|b".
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
                int iPos1 = FullText.IndexOf(StartString) + StartString.Length;
                // The search for EndString starts after StartString, so an end marker that appears
                // earlier in the text is ignored.
                int iPos2 = FullText.IndexOf(EndString, iPos1);

                return (IncludeStartString ? StartString : "") +
                        FullText.Substring(iPos1, iPos2 - iPos1) +
                        (IncludeEndString ? EndString : "");
            }
            catch (Exception)
            {
                // When EndString is not found, iPos2 is -1, Substring gets a negative length and
                // throws. Nothing lies between the markers then, so the result is empty.
                return "";
            }
        }
        /// <summary>
        /// Returns a value from min up to max − 1, since the upper bound of Random.Next is
        /// exclusive. Example: getRandom(0, 3) gives 0, 1 or 2.
        /// Random.Next excludes max, so getRandom(0, 3) returns 0, 1 or 2, and getRandom(5, 5)
        /// returns 5. When min is greater than max, Next throws and min is returned instead. A new
        /// Random is created per call.
        /// </summary>
        public static int getRandom(int min, int max)
        {
            try
            {
                // A new time-seeded Random is created on every call in .NET Framework, so calls
                // made in very quick succession can return the same number.
                return new Random().Next(min, max);
            }
            catch (Exception)
            {

                // Reached when min > max makes Random.Next throw ArgumentOutOfRangeException. The
                // lower bound is then returned.
                return min;
            }

        }
        /// <summary>
        /// Formats local time as year-month-day hour:minute:second with a 24-hour clock and no zero
        /// padding. For example, five minutes and four seconds past nine appears as "9:5:4".
        /// Builds local date and time parts without zero padding, using a 24-hour clock. For
        /// example, 9:05:02 in the afternoon is written as 21:5:2, and month 3, day 7 as "-3-7".
        /// </summary>
        public static string exactDatetime()
        {
            DateTime now = DateTime.Now;
            return now.Year.ToString() + "-" + now.Month.ToString() + "-" + now.Day.ToString() + " " + now.Hour.ToString() + ":" + now.Minute.ToString() + ":" + now.Second.ToString();
        }

        /// <summary>
        /// Attaches a black tooltip with wheat-coloured text. Each call creates another ToolTip
        /// component, so calling it twice on one control leaves two providers attached.
        /// Creates a new ToolTip with black background and wheat text on each call and attaches the
        /// caption to the control. Calling it again for the same control adds another ToolTip
        /// instance.
        /// </summary>
        public static void setTooltiop(Control control, string caption)
        {
            ToolTip toolTip = new ToolTip();
            toolTip.BackColor = Color.Black;
            toolTip.ForeColor = Color.Wheat;
            toolTip.SetToolTip(control, caption);
        }

        /// <summary>
        /// On the Delete key, removes every selected grid row. Other keys do nothing.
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
                // The selection is copied into a separate list first, because removing rows while
                // enumerating SelectedRows would modify that collection during the loop.
                List<DataGridViewRow> rowsTBD = new List<DataGridViewRow>();
                foreach (DataGridViewRow row in lstView.SelectedRows)
                {
                    rowsTBD.Add(row);
                }
                foreach (DataGridViewRow row in rowsTBD)
                {
                    lstView.Rows.Remove(row);
                }
            }
        }
        /// <summary>
        /// ListView variant with the same copy-then-remove order, applied to SelectedItems.
        /// Same copy-then-remove pattern for a MaterialListView, using SelectedItems.
        /// </summary>
        public static void removeListViewItem(KeyEventArgs e, MaterialListView lstView)
        {
            if (e.KeyCode == Keys.Delete)
            {
                List<ListViewItem> rowsTBD = new List<ListViewItem>();
                foreach (ListViewItem row in lstView.SelectedItems)
                {
                    rowsTBD.Add(row);
                }
                foreach (ListViewItem row in rowsTBD)
                {
                    lstView.Items.Remove(row);
                }
            }
        }
        /// <summary>
        /// The materialSkinManager argument is overwritten with the library singleton and never
        /// read. The returned object is always MaterialSkinManager.Instance. The theme is forced to
        /// LIGHT, and since the singleton is shared, the chosen scheme applies to every form it
        /// manages.
        /// Set color Scheme Material
        /// </summary>
        /// <param name="materialSkinManager"></param>
        /// <param name="materialForm"></param>
        /// <param name="colorSchemeenum"></param>
        /// <returns></returns>
        public static MaterialSkinManager SetColorScheme(MaterialSkinManager materialSkinManager, MaterialForm materialForm, ColorSchemeenum? colorSchemeenum = null)
        {
            // Material skin
            // Initialize Material skin manager
            materialSkinManager = MaterialSkinManager.Instance;
            // The argument passed in has already been replaced by the shared
            // MaterialSkinManager.Instance, so every form uses one manager. Registering the form
            // makes the manager apply its theme and colours to it.
            // The form must be registered before the theme and scheme are set so that it is
            // restyled with them.
            materialSkinManager.AddFormToManage(materialForm);
            // The theme is always LIGHT, whatever scheme is chosen; only the colour scheme varies
            // below.
            materialSkinManager.Theme = MaterialSkinManager.Themes.LIGHT;
            // Without an argument the green scheme is used, the same as passing
            // ColorSchemeenum.Green. An enum value with no branch below leaves whatever scheme the
            // singleton already had.
            // No choice and the Dafault value give the same green scheme.
            if (colorSchemeenum == null)
            {
                materialSkinManager.ColorScheme = new ColorScheme(Primary.Green700, Primary.Green400,
                   Primary.Green900, Accent.Green700, TextShade.WHITE);
            }
            else
            {
                // A value not matched by any branch below leaves ColorScheme as the shared manager
                // last had it.
                if (colorSchemeenum == ColorSchemeenum.Green)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(Primary.Green700, Primary.Green400,
                   Primary.Green900, Accent.Green700, TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Red)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                    Primary.Red700,
                    Primary.Red400,
                   Primary.Red900,
                   Accent.Red700,
                   TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Amber)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                    Primary.Amber700,
             Primary.Amber400,
             Primary.Amber900,
              Accent.Amber700,
               TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Blue)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                    Primary.Blue700,
                    Primary.Blue400,
                   Primary.Blue900,
                   Accent.Blue700,
                   TextShade.WHITE);
                }

                else if (colorSchemeenum == ColorSchemeenum.BlueGrey)
                {
                    // BlueGrey, Brown and Grey pair their primary shades with the Blue700 accent
                    // instead of an accent of the same name.
                    // BlueGrey, Brown and Grey use Accent.Blue700 as their accent; every other
                    // choice uses the accent of its own colour.
                    materialSkinManager.ColorScheme = new ColorScheme(
                    Primary.BlueGrey700,
                    Primary.BlueGrey400,
                   Primary.BlueGrey900,
                   Accent.Blue700,
                   TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Brown)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                   Primary.Brown700,
                   Primary.Brown400,
                  Primary.Brown900,
                  Accent.Blue700,
                  TextShade.WHITE);

                }
                else if (colorSchemeenum == ColorSchemeenum.Cyan)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
                Primary.Cyan700,
   Primary.Cyan400,
     Primary.Cyan900,
   Accent.Cyan700,
   TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.DeepOrange)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
         Primary.DeepOrange700,
         Primary.DeepOrange400,
  Primary.DeepOrange900,
  Accent.DeepOrange700,
  TextShade.WHITE);

                }
                else if (colorSchemeenum == ColorSchemeenum.DeepPurple)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
         Primary.DeepPurple700,
         Primary.DeepPurple400,
  Primary.DeepPurple900,
  Accent.DeepPurple700,
  TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Grey)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
 Primary.Grey700,
 Primary.Grey400,
  Primary.Grey900,
  Accent.Blue700,
  TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Indigo)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
 Primary.Indigo700,
 Primary.Indigo400,
  Primary.Indigo900,
  Accent.Indigo700,
  TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.LightBlue)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
     Primary.LightBlue700,
     Primary.LightBlue400,
 Primary.LightBlue900,
 Accent.LightBlue700,
 TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Lime)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
   Primary.Lime700,
   Primary.Lime400,
Primary.Lime900,
Accent.Lime700,
TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Orange)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
  Primary.Orange700,
  Primary.Orange400,
  Primary.Orange900,
  Accent.Orange700,
  TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Pink)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
       Primary.Pink700,
       Primary.Pink400,
       Primary.Pink900,
      Accent.Pink700,
      TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Purple)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
        Primary.Purple700,
        Primary.Purple400,
        Primary.Purple900,
       Accent.Purple700,
       TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Teal)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
      Primary.Teal700,
      Primary.Teal400,
      Primary.Teal900,
   Accent.Teal700,
   TextShade.WHITE);
                }
                else if (colorSchemeenum == ColorSchemeenum.Yellow)
                {
                    materialSkinManager.ColorScheme = new ColorScheme(
  Primary.Yellow700,
  Primary.Yellow400,
  Primary.Yellow900,
  Accent.Yellow700,
  TextShade.WHITE);
                }
            }
            // Callers can keep the returned singleton, but every form shares this same instance.
            // The shared singleton is returned, so the caller holds the same instance that every
            // other form uses.
            return materialSkinManager;

        }
        /// <summary>
        /// Binds by the Name and Id properties of ComboboxItem. Items are appended without
        /// clearing, so calling it twice lists each item twice.
        /// Binds the display text and value to the Name and Id properties of ComboboxItem. Items
        /// are appended without clearing, so calling this twice lists every entry twice.
        /// </summary>
        public static void fillCombobox(MaterialComboBox comboBox, List<ComboboxItem> items)
        {
            comboBox.DisplayMember = "Name";
            comboBox.ValueMember = "Id";
            foreach (var item in items)
            {
                comboBox.Items.Add(item);
            }
        }
        /// <summary>
        /// Matches items by Id rather than by reference, so a separately built ComboboxItem with
        /// the same Id still selects the listed item. The index is counted alongside the loop. With
        /// no match, the current selection stays as it is.
        /// </summary>
        public static void setCboSelectedItem(MaterialComboBox comboBox, ComboboxItem messageType)
        {
            int i = 0;
            // Every entry is cast to ComboboxItem in the foreach, so a combo holding another type
            // throws InvalidCastException here.
            foreach (ComboboxItem item in comboBox.Items)
            {
                if (item.Id == messageType.Id)
                {
                    // The first item with a matching Id is selected and the loop stops. If nothing
                    // matches, the current selection is left unchanged.
                    comboBox.SelectedItem = item;
                    comboBox.SelectedIndex = i;
                    break;
                }
                i++;
            }
        }
        /// <summary>
        /// Returns the selection as a ComboboxItem. The hard cast throws when the selected object
        /// is some other type.
        /// If the selected object is not a ComboboxItem, the cast throws and a ComboboxItem built
        /// with "" and 0 is returned instead.
        /// </summary>
        public static ComboboxItem getSelectedComboboxItem(MaterialComboBox comboBox)
        {
            try
            {
                return (ComboboxItem)comboBox.SelectedItem;
            }
            catch (Exception)
            {
                // That failed cast is caught, and a blank item built from an empty name and 0 is
                // returned instead.
                return new ComboboxItem("", 0);
            }

        }
        /// <summary>
        /// Decodes Base64 text and reads the bytes as UTF-8. Input that is not valid Base64 makes
        /// Convert.FromBase64String throw FormatException.
        /// FromBase64String throws on input that is not valid Base64, and the decoded bytes are
        /// read as UTF-8 text.
        /// </summary>
        public static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }
        /// <summary>
        /// Stored as complete data URIs with a PNG media type, so they can be used as an img src in
        /// generated HTML without any file on disk.
        /// Inline PNG images as data URIs, so HTML can use them directly as an img src without a
        /// separate image file.
        /// </summary>
        public static string successImage = @"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAA8AAAALCAYAAACgR9dcAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAyZpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuNi1jMTM4IDc5LjE1OTgyNCwgMjAxNi8wOS8xNC0wMTowOTowMSAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvIiB4bWxuczp4bXBNTT0iaHR0cDovL25zLmFkb2JlLmNvbS94YXAvMS4wL21tLyIgeG1sbnM6c3RSZWY9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9zVHlwZS9SZXNvdXJjZVJlZiMiIHhtcDpDcmVhdG9yVG9vbD0iQWRvYmUgUGhvdG9zaG9wIENDIDIwMTcgKFdpbmRvd3MpIiB4bXBNTTpJbnN0YW5jZUlEPSJ4bXAuaWlkOkY1ODVFMzhBMEI3QjExRUZCOUJBRURFRjQ4QjUxQzY4IiB4bXBNTTpEb2N1bWVudElEPSJ4bXAuZGlkOkY1ODVFMzhCMEI3QjExRUZCOUJBRURFRjQ4QjUxQzY4Ij4gPHhtcE1NOkRlcml2ZWRGcm9tIHN0UmVmOmluc3RhbmNlSUQ9InhtcC5paWQ6RjU4NUUzODgwQjdCMTFFRkI5QkFFREVGNDhCNTFDNjgiIHN0UmVmOmRvY3VtZW50SUQ9InhtcC5kaWQ6RjU4NUUzODkwQjdCMTFFRkI5QkFFREVGNDhCNTFDNjgiLz4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz6hVX3cAAACE0lEQVR42oRSzWsTQRT/zcx+JFmaJlubkEZREVtpU6qlEaQ3EU9SlAga7cGDf4Fnbx49eJRePVSpSEDTEFQoFIoUC4IUSrVCTciHNa6tSfOx2dlxtkFFEHzw4PEev495b8i97YewucDq900kzZOweA0RZoIKFSXXgss5fFSHwjCxUM4+tjo/QjPR87fCurmm4D+hMR0QYuxJ4elitVOLg6hYsd4+OqQP5hUKAo0qoIQd1plWYy5r92ACjDAQQRLZ8ovn1bYE+uOy7aDU2YmW2pURajAD7+vr9/O1bPFZJfdSp2pMoypUmZIsvljNZbZbxePwxwDXBlplJIOJ5WtDMwvMnjUf5Hde3xFE4Mv+56Ml27pwcWB6LkANMleYXy40tkbhi0hFAjh7MLSBrXPm2UtHfLFXysb+5jCnDGBBQAUK9U9yMbl5SMPF+seJA0V4QAsxPfohGjiWanO73OBN0NtD6buDzCjA/tp7qi+OJevN9aVvK+keUIachZlRGQ2OX+bCWff2IelA+5jv3ZnwVEquvomu1VNRPBf93lgCLUTUUCtpTl9pu/YGF/z3JWiTtzyetRPGcCrMAh10d2VXk6kfAEPM3xkJnr4qSVcdtyupyR+wV3pslND8ZDiZDhDShdOAl4asJ8NTaUJITtoFIX//AfqrcORQEJYZ60vckKfaZZTuneofvymIluFS8V/xU4ABAAREzr5Wl0pAAAAAAElFTkSuQmCC";
        public static string failImage = @"data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAA8AAAAPCAYAAAA71pVKAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAAAyZpVFh0WE1MOmNvbS5hZG9iZS54bXAAAAAAADw/eHBhY2tldCBiZWdpbj0i77u/IiBpZD0iVzVNME1wQ2VoaUh6cmVTek5UY3prYzlkIj8+IDx4OnhtcG1ldGEgeG1sbnM6eD0iYWRvYmU6bnM6bWV0YS8iIHg6eG1wdGs9IkFkb2JlIFhNUCBDb3JlIDUuNi1jMTM4IDc5LjE1OTgyNCwgMjAxNi8wOS8xNC0wMTowOTowMSAgICAgICAgIj4gPHJkZjpSREYgeG1sbnM6cmRmPSJodHRwOi8vd3d3LnczLm9yZy8xOTk5LzAyLzIyLXJkZi1zeW50YXgtbnMjIj4gPHJkZjpEZXNjcmlwdGlvbiByZGY6YWJvdXQ9IiIgeG1sbnM6eG1wPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvIiB4bWxuczp4bXBNTT0iaHR0cDovL25zLmFkb2JlLmNvbS94YXAvMS4wL21tLyIgeG1sbnM6c3RSZWY9Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9zVHlwZS9SZXNvdXJjZVJlZiMiIHhtcDpDcmVhdG9yVG9vbD0iQWRvYmUgUGhvdG9zaG9wIENDIDIwMTcgKFdpbmRvd3MpIiB4bXBNTTpJbnN0YW5jZUlEPSJ4bXAuaWlkOjE1MjdEMUFGMEI3QzExRUZCMEUwRUY0OTlBN0U4MDZEIiB4bXBNTTpEb2N1bWVudElEPSJ4bXAuZGlkOjE1MjdEMUIwMEI3QzExRUZCMEUwRUY0OTlBN0U4MDZEIj4gPHhtcE1NOkRlcml2ZWRGcm9tIHN0UmVmOmluc3RhbmNlSUQ9InhtcC5paWQ6MTUyN0QxQUQwQjdDMTFFRkIwRTBFRjQ5OUE3RTgwNkQiIHN0UmVmOmRvY3VtZW50SUQ9InhtcC5kaWQ6MTUyN0QxQUUwQjdDMTFFRkIwRTBFRjQ5OUE3RTgwNkQiLz4gPC9yZGY6RGVzY3JpcHRpb24+IDwvcmRmOlJERj4gPC94OnhtcG1ldGE+IDw/eHBhY2tldCBlbmQ9InIiPz4UlVbkAAACpElEQVR42nRSW0tUURRea+9zRmccR7sg6UN0e8i30JBIoocyER284C0jZTTRyuhFKCoi8EIS3aCILGXywpQElUh2fYi0MOoPVJTKdFEsFZ3OzOx99m6fkSbL+h72y17fWt/6voUTY2/B1eWr1F+9KWUamcXsHZf0nKyXxDAAkILhsgPadaC37qfis+FGMTmVRNI3PdYqSy9rrjsD1bE9vg7QKFAhwRz350tnfAVs39oPRgjAGQc4PLKZerv7ycxMslUn747lMc6WI891v6ajH9LBZoMIOAdBKMNaTz2UFHSyoRc7tTMXe8ncfBLY9IUaKYEDTmtgj50DNTEKTQNimrrovHGNfxxL1Z4P7SPGj8Qo0YIQIB2OIMHsrLOCogRh/v6kFIgQxDb4oJGEQomgLyJKASIcBlJW2kQwJ2fAbKirlYyrhRc1QASIiQEgRBEgKlcGlQ8VZSdpvvuKhspVvruwQ1LK9HbvBWRsWYS4BEqckEFetbdFVFU0Y1iAFnDEArUaVJd3kc9Tq6jP14Z2+1Iu42Cu3eCdaDjYHHQmAIIAMu90KHmqQf/DXeTJ0/1oSf0XlJHUP16y0nfTk/ztC6T4/YBfmQErbvfl0tPn+tAUDtA1+C8sl7nypa6mFt3u65pj8FEmbTvfh+IvojIHlKuR/H95oMxDqna/2tEu4l3TJM7nOwrBkMOStXiCUGSWnnZPImF/pKBiVL1Q9vS2EDEztxrVyUWhCkVY3U9x4Qmt9VQBr6/xSEIN6/KiKSqFODmVQiAjrRus7NQ0YCwyUR6orcfK8hYMhYDvKeplRw4XS10PQCi8kHXAAHNLRhc91to0wnUaxtFPa1hiwntRVnSIFub1YDAYOQ5O1LNx/TuQdEh+n11nBgwTtmV6tTrP8Z8CDACIVCz0o1LergAAAABJRU5ErkJggg==";
    }
}
