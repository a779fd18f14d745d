/*
 * Data models: web-message payloads, campaign records, settings and the JSON shapes that the
 * injected WAPI script returns. Property names follow the JSON they are read from.
 */
using System;
using System.Collections.Generic;
using WASender.enums;

namespace LanviTec.Models
{
    /// <summary>
    /// Pairs an alert kind with its payload, which is kept as a plain string.
    /// </summary>
    public class AlertTypeModel
    {
        public string type { get; set; }
        public string data { get; set; }
    }

    public class MessageTranslateReceiveModel
    {
        public string message { get; set; }
    }

    public class MessageSelectionModel
    {
        public List<string> selectedIds { get; set; }
    }

    /// <summary>
    /// One received message; fromMe and author are stored as given, with no checks in this class.
    /// </summary>
    public class IncommingMessageModel
    {
        public string id { get; set; }
        public string type { get; set; }
        public string body { get; set; }
        public string from { get; set; }
        public string to { get; set; }
        public string author { get; set; }
        public bool fromMe { get; set; }
    }

    public class BroadcastAtachmentModel
    {
        public string filePath { get; set; }
        public string fileName { get; set; }
        /// <summary>
        /// Set for each attachment on its own, so one broadcast can send some files with the main
        /// message and others separately.
        /// </summary>
        public bool atachwithmainmessage { get; set; }
    }

    /// <summary>
    /// Progress of one recipient in a campaign; sentDate is DateTime.MinValue until assigned, and
    /// parameters has no initializer, so it stays null unless set.
    /// </summary>
    public class NumberStatusModel
    {
        public string number { get; set; }
        public string name { get; set; }
        public bool isSent { get; set; }
        public string status { get; set; }
        public DateTime sentDate { get; set; }
        public List<ParameterModel> parameters { get; set; }
    }

    public class SelectedMessageModel
    {
        public string id { get; set; }
        public string number { get; set; }
        public string status { get; set; }
        /// <summary>
        /// Free-text explanation that goes with status.
        /// </summary>
        public string resson { get; set; }
    }

    /// <summary>
    /// One broadcast campaign. delaySeconds starts at 5, and numbers, groups and atachments start
    /// as empty lists, so items can be added without a null check. selectedIds and selectedMessages
    /// have no initializer and stay null until assigned.
    /// </summary>
    public class BroadcastTransactionModel
    {
        public string message { get; set; }
        public int messageType { get; set; }
        public int delaySeconds { get; set; } = 5;
        public List<NumberStatusModel> numbers { get; set; } = new List<NumberStatusModel>();
        /// <summary>
        /// Fully qualified because WAPI_GroupModel is declared in WASender.Models, not in this
        /// namespace.
        /// </summary>
        public List<WASender.Models.WAPI_GroupModel> groups { get; set; } = new List<WASender.Models.WAPI_GroupModel>();
        public List<BroadcastAtachmentModel> atachments { get; set; } = new List<BroadcastAtachmentModel>();
        public List<string> selectedIds { get; set; }
        public List<SelectedMessageModel> selectedMessages { get; set; }
    }

    public class BusinessProfileModel
    {
        public string id { get; set; }
        public string description { get; set; }
        public string email { get; set; }
        public string website { get; set; }
        public string address { get; set; }
        public string category { get; set; }
    }

    /// <summary>
    /// ToString returns Name, so a combo box displays the name while Id carries the number that
    /// goes with it.
    /// </summary>
    public class ComboboxItem
    {
        public ComboboxItem(string name, int id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; set; }
        public int Id { get; set; }

        public override string ToString() => Name;
    }

    public class CountryCodeModel
    {
        public string name { get; set; }
        public string dial_code { get; set; }
    }

    public class GeneralSettingsModel
    {
        /// <summary>
        /// Format string with two placeholders, {0} and {1}, which string.Format fills in before
        /// use.
        /// </summary>
        public string OpenAIBaseUrl { get; set; } = "https://api.openai.com/{0}/{1}";
        public string TranslationBaseUrl { get; set; } = "https://libretranslate.com/";
    }

    /// <summary>
    /// ToString returns name, so list controls show the label name; count is stored as given and
    /// not computed here.
    /// </summary>
    public class LableModel
    {
        public string id { get; set; }
        public string name { get; set; }
        public string color { get; set; }
        public int count { get; set; }

        public override string ToString() => name;
    }

    public class ParameterModel
    {
        public string ParameterName { get; set; }
        public string ParameterValue { get; set; }
    }

    /// <summary>
    /// All four fields are strings, including the port, so callers must parse it themselves.
    /// </summary>
    public class ProxyModel
    {
        public string Proxy_Server { get; set; }
        public string Proxy_Port { get; set; }
        public string Proxy_UserName { get; set; }
        public string Proxy_Password { get; set; }
    }

    /// <summary>
    /// Holds only the two raw counts; no percentage is computed in this class.
    /// </summary>
    public class SpamPersentageModel
    {
        public int totalMessages { get; set; }
        public int linkedMessages { get; set; }
    }

    /// <summary>
    /// error is a separate field next to valid; nothing in this class keeps the two consistent.
    /// </summary>
    public class GroupInviteInfoModel
    {
        public string id { get; set; }
        public string name { get; set; }
        public int size { get; set; }
        public bool valid { get; set; }
        public string error { get; set; }
    }
}

namespace LanviTec.Model
{
    /// <summary>
    /// Dafault is 0 and Green = Dafault gives Green the same value, so counting continues from
    /// there: Red is 1, Amber 2, and so on up to Yellow at 17. Enum.ToString for 0 may return
    /// either of the two names.
    /// </summary>
    public enum ColorSchemeenum
    {
        Dafault, Green = Dafault, Red, Amber, Blue, BlueGrey, Brown, Cyan, DeepOrange, DeepPurple, Grey,
        Indigo, LightBlue, Lime, Orange, Pink, Purple, Teal, Yellow
    }
}

namespace Models
{
    /// <summary>
    /// One stored exchange, the user's input and the response, keyed by number.
    /// </summary>
    public class ChatGPTChatHistoryModel
    {
        public string number { get; set; }
        public string userInput { get; set; }
        public string response { get; set; }
    }

    /// <summary>
    /// MaxTokens and Temperature are kept as strings and must be parsed before numeric use. prompts
    /// starts as an empty list, while every other reference field starts null.
    /// </summary>
    public class ChatGPTSettingsModel
    {
        public string Id { get; set; }
        public string APIKey { get; set; }
        public string Model { get; set; }
        public string MaxTokens { get; set; }
        public string Temperature { get; set; }
        public string language { get; set; }
        public string sessionId { get; set; }
        public bool enableWithMessages { get; set; }
        public int historyLenghth { get; set; }
        public List<string> prompts { get; set; } = new List<string>();
    }

    /// <summary>
    /// Stores the date and time both as separate parts and as reminderDatetime; nothing in this
    /// class keeps the two in step.
    /// </summary>
    public class ReminderModel
    {
        public string Id { get; set; }
        public string name { get; set; }
        public string SessionId { get; set; }
        public string ReminderforID { get; set; }
        public string ReminderforText { get; set; }
        public int day { get; set; }
        public int month { get; set; }
        public int year { get; set; }
        public int hour { get; set; }
        public int minute { get; set; }
        public string status { get; set; }
        public DateTime reminderDatetime { get; set; }
        public bool justUpdated { get; set; }
    }

    /// <summary>
    /// The campaign can be held both as camp_json_string and as broadcastTransactionModel; these
    /// are independent properties with no sync between them.
    /// </summary>
    public class ScheduleModel
    {
        public string Id { get; set; }
        public string name { get; set; }
        public string sessionId { get; set; }
        public int day { get; set; }
        public int month { get; set; }
        public int year { get; set; }
        public int hours { get; set; }
        public int minutes { get; set; }
        public string camp_json_string { get; set; }
        public string status { get; set; }
        public DateTime scheduleDatetime { get; set; }
        public bool justUpdated { get; set; }
        public LanviTec.Models.BroadcastTransactionModel broadcastTransactionModel { get; set; }
    }
}

namespace WASender.Models
{
    /// <summary>
    /// One chat turn with a role and its content, tagged with the number of the conversation it
    /// belongs to.
    /// </summary>
    public class ActiveChatMessagesModel
    {
        public string role { get; set; }
        public string content { get; set; }
        public string number { get; set; }
    }

    /// <summary>
    /// A single shape for all three ButtonTypeEnum kinds; url and phoneNumber exist whatever the
    /// type is.
    /// </summary>
    public class ButtonsModel
    {
        public ButtonTypeEnum buttonTypeEnum { get; set; }
        public string text { get; set; }
        public string url { get; set; }
        public string phoneNumber { get; set; }
    }

    public class ButtonHolderModel
    {
        public string title { get; set; }
        public string footer { get; set; }
        /// <summary>
        /// Starts empty, so buttons can be added without creating the list first.
        /// </summary>
        public List<ButtonsModel> buttons { get; set; } = new List<ButtonsModel>();
    }

    public class ContactModel
    {
        public string number { get; set; }
    }

    public class GroupMemberModel
    {
        public string number { get; set; }
        public string groupName { get; set; }
        public string groupId { get; set; }
    }

    public class GroupsDetailsModel
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public int ParticipantCount { get; set; }
        public bool iAmMember { get; set; }
        public bool iAmAdmin { get; set; }
        public bool canSend { get; set; }
        public string LastMsgDate { get; set; }
        public bool showInList { get; set; }
    }

    public class ListMessageModel
    {
        public string buttonText { get; set; }
        public string description { get; set; }
        public string title { get; set; }
        public string footer { get; set; }
        /// <summary>
        /// Untyped list of objects, null until assigned.
        /// </summary>
        public List<object> sections { get; set; }
    }

    public class NumberFilterFReturnModel
    {
        public string id { get; set; }
        public bool status { get; set; }
    }

    public class WAPI_ContactModel
    {
        public string number { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Progress of a broadcast to one group, with the same isSent, status and sentDate fields as
    /// NumberStatusModel uses for a single number.
    /// </summary>
    public class WAPI_GroupModel
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public bool iAmAdmin { get; set; }
        public bool isSent { get; set; }
        public string status { get; set; }
        public DateTime sentDate { get; set; }
    }
}

namespace WASender.enums
{
    /// <summary>
    /// Values run from 0 to 2 in declaration order: copy 0, link 1, callBack 2.
    /// </summary>
    public enum ButtonTypeEnum { copy, link, callBack }

    /// <summary>
    /// Not_Running and NotStarted are both 0, which is also the default for any unset field of this
    /// type; after them come Running 1, Paused 2, Stopped 3, Error 4, Completed 5 and
    /// PausedDelaysettings 6.
    /// </summary>
    public enum CampaignStatusEnum { Not_Running, NotStarted = Not_Running, Running, Paused, Stopped, Error, Completed, PausedDelaysettings }

    /// <summary>
    /// Not_Initialised and NotInitialised are both 0; after them come Initialising 1, Running 2,
    /// Initialised 3, Error 4 and Stopped 5.
    /// </summary>
    public enum InitStatusEnum { Not_Initialised, NotInitialised = Not_Initialised, Initialising, Running, Initialised, Error, Stopped }
}
