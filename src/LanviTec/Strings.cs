/*
 * The program's user-interface texts (English) and its icon. Pending, Missed and Completed are
 * stored in the database as statuses and compared back, so they must not change.
 */
using System.Drawing;

namespace LanviTec
{
    /// <summary>
    /// Every member is a static get-only property with an expression body, so nothing can change a
    /// text at run time. Callers bind to the member name, so a text can be reworded here without
    /// touching them, except where code compares the text itself.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Each read returns the stock Windows application icon from SystemIcons; it is not loaded
        /// from a file.
        /// </summary>
        public static Icon AppIcon => SystemIcons.Application;
        public static string AccountDeleted => "Account deleted";
        public static string AccountName => "Account Name";
        public static string AddNewAccount => "Add New Account";
        public static string AdminOnly => "Admins only";
        public static string Alert => "Alert";
        public static string All => "All";
        public static string AppName => "LanviTec";
        public static string ProductNotActivated => "The product is not activated.";
        public static string AreYouSuretodeletethisAccount => "Are you sure you want to delete this account?";
        public static string AutoreplyBOT => "Autoreply Bot";
        public static string AwaitingReply => "Awaiting reply";
        public static string BlurSettings => "Blur Settings";
        /// <summary>
        /// RunBroadcast builds its window title from this text, " - " and the session name; for
        /// example, a session named Sales gives "Broadcast - Sales".
        /// </summary>
        public static string Broadcast => "Broadcast";
        public static string Business => "Business";
        public static string CalculateSpampersentage => "Calculate spam percentage";
        public static string Calculating => "Calculating...";
        public static string CampaignReport => "Campaign Report";
        public static string Cancel => "Cancel";
        public static string ChatFilters => "Chat Filters";
        public static string ChatName => "Chat Name";
        /// <summary>
        /// CHATS, GROUPS and UNREAD are upper-case members separate from the mixed-case ones such
        /// as Groups. Changing one of them leaves the other unchanged.
        /// </summary>
        public static string CHATS => "CHATS";
        public static string Completed => "Completed";
        public static string Contacts => "Contacts";
        public static string DataExtractor => "Data Extractor";
        public static string Delete => "Delete";
        public static string Doyouwanttosee => "Do you want to see them?";
        public static string EnableMessageSignature => "Enable message signature";
        public static string EnterYourSignatureHere => "Enter your signature here";
        public static string Error => "Error";
        public static string ExitGroups => "Exit groups";
        public static string Export => "Export";
        public static string ExportGroupMembers => "Export group members";
        public static string fetchingdata => "Fetching data...";
        public static string Filedownloadedsuccessfully => "File downloaded successfully";
        public static string FileNotfound => "File not found";
        public static string For => "For";
        public static string Generatingareplysuggession => "Generating a reply suggestion...";
        public static string GroupDestroyer => "Group Destroyer";
        public static string GroupGuard => "Group Guard";
        public static string GroupMembers => "Group Members";
        public static string GroupName => "Group Name";
        public static string Groups => "Groups";
        public static string GROUPS => "GROUPS";
        public static string GroupsJoiner => "Groups Joiner";
        public static string GroupsManagement => "Groups Management";
        public static string GroupUtilities => "Group Utilities";
        public static string Incomminglastmessageisnotatextmessage => "The last incoming message is not a text message";
        public static string Info => "Information";
        /// <summary>
        /// Initialised, Initialising and NotInitialised have the same names as the InitStatusEnum
        /// members RunBroadcast passes. RunBroadcast moves from NotInitialised when the form is
        /// built, to Initialising before waiting for the list, to Initialised after that wait.
        /// </summary>
        public static string Initialised => "Initialised";
        public static string Initialising => "Initialising...";
        public static string IsIAmAdmin => "I am admin";
        public static string IsMember => "Member";
        public static string Label => "Label";
        public static string LastMessage => "Last message";
        public static string Load => "Load";
        public static string LoadUnload => "Load / Unload";
        public static string ManageAccounts => "Manage Accounts";
        public static string MemberCount => "Member count";
        public static string Message => "Message";
        public static string MessageAudio => "Message + Audio";
        public static string MessageDocument => "Message + Document";
        public static string MessageImageVideo => "Message + Image/Video";
        public static string MessageSignature => "Message Signature";
        public static string MessageSignetureDisabled => "Message signature disabled";
        public static string MessageSignetureEnabled => "Message signature enabled";
        public static string MessageTranslation => "Message Translation";
        public static string Missed => "Missed";
        public static string missedReminders => "missed reminders";
        public static string missedSchedules => "missed schedules";
        public static string NeedsReply => "Needs reply";
        public static string No => "No";
        public static string Notareadableuserinput => "Not a readable user input";
        public static string NotCalculated => "Not calculated";
        public static string NoteSelectoneormorerowsandRighclickforMoreOptionstoperform => "Note: select one or more rows and right-click for more options";
        public static string Notfound => "not found";
        public static string NotInitialised => "Not initialised";
        /// <summary>
        /// NotStarted is the campaign status a RunBroadcast form starts in. Only from this status
        /// does the start handler begin a run.
        /// </summary>
        public static string NotStarted => "Not started";
        public static string Official => "Official";
        public static string OK => "OK";
        /// <summary>
        /// Paused is the status the loop polls on every 200 ms until Start or Stop changes it.
        /// </summary>
        public static string Paused => "Paused";
        /// <summary>
        /// PausedDelaysettings is the status RunBroadcast shows during the wait between two
        /// recipients. After the wait it switches back to Running unless a Pause or Stop came in.
        /// </summary>
        public static string PausedDelaysettings => "Paused (delay settings)";
        public static string Pending => "Pending";
        public static string PleaseaddSignetureMessagetienableit => "Please add a signature message to enable it";
        public static string QuickReplies => "Quick Replies";
        public static string Reminder => "Reminder";
        public static string Reminders => "Reminders";
        public static string RemovefromList => "Remove from list";
        /// <summary>
        /// Running is set when a run begins, again when Start resumes a paused run, and after each
        /// delay wait that was not interrupted.
        /// </summary>
        public static string Running => "Running";
        public static string Schedule => "Schedule";
        public static string SendDirectMessage => "Send Direct Message";
        public static string SentDate => "Sent Date";
        public static string Settings => "Settings";
        public static string SpamPercentage => "Spam %";
        /// <summary>
        /// Stopped is set both by the Stop button and by closing the run form. A stopped run keeps
        /// this status instead of Completed.
        /// </summary>
        public static string Stopped => "Stopped";
        /// <summary>
        /// The member name and its text differ in spelling, so callers must use the member name as
        /// it stands.
        /// </summary>
        public static string Summery => "Summary";
        public static string tools => "Tools";
        public static string TotalFail => "Total failed";
        public static string TotalSuccess => "Total success";
        public static string Unload => "Unload";
        public static string Unloadtheaccounttomanagesettings => "Unload the account to manage its settings";
        public static string UNREAD => "UNREAD";
        public static string UploadExcel => "Upload Excel";
        public static string Usermesasgeshouldbeonlytexttosuggesagestareply => "The user message must be text to suggest a reply";
        public static string WaitingforyourWhatsappAccountReadiness => "Waiting for your account to be ready...";
        public static string Warning => "Warning";
        public static string WhatsAppLinkGenerator => "WhatsApp Link Generator";
        public static string WhatsAppNumberfilter => "WhatsApp Number Filter";
        public static string Yes => "Yes";
        public static string Youalreadyrepliedthelatestusermessage => "You already replied to the latest user message";
        public static string YouareOffline => "You are offline. Please check your internet connection.";
        public static string Save => "Save";
        public static string PleaseEnterAccountName => "Please enter an account name";
        public static string AccountNameExists => "An account with this name already exists";
        public static string ProxyServer => "Proxy server";
        public static string Port => "Port";
        public static string UserName => "User name";
        public static string Password => "Password";
        public static string EnableProxy => "Use the proxy";
        /// <summary>
        /// The 12 MB figure exists only in this text; nothing in this class checks a file's size.
        /// </summary>
        public static string YouraretryingtosendLargefile => "You are trying to send a large file (over 12 MB)";
        public static string YouHave => "You have";
        public static string YouhavebeenremovedfromSelectedGroups => "You have been removed from the selected groups";
        // GroupsJoiner
        public static string GroupLinks => "Group invite links, one a line";
        /// <summary>
        /// The unit given to the user is seconds, like the broadcast delay below.
        /// </summary>
        public static string DelayBetweenJoins => "Delay between joins (seconds)";
        /// <summary>
        /// Start is the caption of the start button in RunBroadcast and is also listed under
        /// GroupsJoiner, so rewording it changes both.
        /// </summary>
        public static string Start => "Start";
        public static string Link => "Link";
        /// <summary>
        /// Status heads the second list column in RunBroadcast. That column holds Sent, Number not
        /// found, or an exception message for each recipient.
        /// </summary>
        public static string Status => "Status";
        public static string Joined => "Joined";
        public static string PleaseEnterGroupLinks => "Please enter at least one group link";
        // GroupLinkVerify
        public static string GroupLinkVerify => "Group Link Verify";
        public static string Verify => "Verify";
        public static string Valid => "Valid";
        public static string Invalid => "Invalid";
        // GroupDestroyer
        public static string RemoveMembersAndLeave => "Remove all members and leave";
        public static string PleaseSelectGroups => "Please select at least one group";
        public static string Done => "Done";
        // DataExtractor
        public static string AllChats => "All chats";
        public static string Extract => "Extract";
        /// <summary>
        /// Number heads RunBroadcast's first column, which also lists group names below the
        /// numbers. It is also the hint of the number box in SendDirectMessage.
        /// </summary>
        public static string Number => "Number";
        public static string Name => "Name";
        public static string GroupId => "Group Id";
        // NumberFilter
        public static string NumbersOneALine => "Numbers, one a line";
        public static string Check => "Check";
        public static string OnTheNetwork => "On the network";
        public static string NotOnTheNetwork => "Not on the network";
        public static string PleaseEnterNumbers => "Please enter at least one number";
        // NewBroadcast
        public static string Add => "Add";
        public static string AttachFile => "Attach file";
        /// <summary>
        /// SendMessageAsCaption is the user-facing label for the option that puts the message in as
        /// a caption instead of a separate text.
        /// </summary>
        public static string SendMessageAsCaption => "Send the message as the first file's caption";
        public static string SelectedMessagesToForward => "Selected messages to forward: ";
        /// <summary>
        /// The delay is given in seconds and RunBroadcast multiplies it by 1000. For example, 3
        /// waits 3000 ms between recipients, and there is no wait after the last one.
        /// </summary>
        public static string DelaySeconds => "Delay between messages (seconds)";
        public static string CampaignName => "Campaign name";
        public static string RunNow => "Run now";
        public static string PleaseAddRecipients => "Please add at least one recipient";
        public static string PleaseEnterMessageOrAttachment => "Please enter a message or attach a file";
        public static string PleaseEnterCampaignName => "Please enter a campaign name";
        public static string ScheduleTimeMustBeInFuture => "The schedule time must be in the future";
        // RunBroadcast
        public static string Pause => "Pause";
        public static string Stop => "Stop";
        /// <summary>
        /// RunBroadcast marks a recipient as sent only when its status string equals this text. If
        /// this text ever matched NumberNotFound or an exception message, failures would be counted
        /// as sent.
        /// </summary>
        public static string Sent => "Sent";
        /// <summary>
        /// NumberNotFound is returned before any attachment or text goes out, when the number check
        /// gives 0. Groups skip that check and never get this status.
        /// </summary>
        public static string NumberNotFound => "Number not found";
        // MySchedules
        public static string DateAndTime => "Date and time";
        public static string Edit => "Edit";
        public static string Report => "Report";
        /// <summary>
        /// ReportOnlyForCompleted refers to the Completed status stored for a schedule.
        /// </summary>
        public static string ReportOnlyForCompleted => "The report is available once the schedule has completed";
        // MyReminders
        public static string ChatNumber => "Chat number";
        public static string ReminderText => "Reminder text";
        public static string New => "New";
        public static string PleaseEnterReminderChat => "Please enter the chat number of the reminder";
        public static string ReminderTimeIsPast => "The reminder time must be in the future";
        // QuickReplies
        public static string Title => "Title";
        public static string AllAccounts => "For all accounts";
        /// <summary>
        /// TickedFilesCarryTheMessage describes the per-file flag: each ticked file gets the
        /// message as its caption, and the separate text is then not sent.
        /// </summary>
        public static string TickedFilesCarryTheMessage => "Ticked files carry the message";
        public static string AddFile => "Add file";
        public static string RemoveFile => "Remove file";
        public static string PleaseEnterTitle => "Please enter a title";
        public static string PleaseEnterMessageOrFile => "Please enter a message or add a file";
        // WaAutoReplyForm
        public static string Keyword => "Keyword";
        public static string ReplyText => "Reply";
        public static string AIMode => "Answer with ChatGPT (AI mode)";
        public static string StartBot => "Start bot";
        public static string StopBot => "Stop bot";
        public static string EveryRuleNeedsAKeywordAndAReply => "Every rule needs a keyword and a reply";
        public static string AddAtLeastOneRuleOrTurnOnAIMode => "Add at least one rule or turn on AI mode";
        public static string SaveTheChatGPTSettingsFirst => "Save the ChatGPT settings first";
        // GroupGuard
        public static string WarningText => "Warning text";
        public static string WarningsBeforeRemoval => "Warnings before removal";
        public static string LinksAreNotAllowedInThisGroup => "Links are not allowed in this group";
        public static string SelectAtLeastOneGroup => "Select at least one group";
        public static string PleaseEnterAWarningText => "Please enter a warning text";
        /// <summary>
        /// The range "1 or more" is stated only in the message text; the check that enforces it is
        /// not in this class.
        /// </summary>
        public static string WarningsBeforeRemovalMustBeAWholeNumber => "Warnings before removal must be a whole number of 1 or more";
        // ChatGPTSettings
        public static string ChatGPTSettings => "ChatGPT Settings";
        public static string APIKey => "API key";
        public static string MaxTokens => "Max tokens";
        public static string Temperature => "Temperature";
        public static string HistoryLength => "History length";
        public static string ShowTheReplySuggestionButtonInChats => "Show the reply suggestion button in chats";
        public static string SystemPromptsOnePerLine => "System prompts, one per line";
        public static string PleaseEnterTheAPIKey => "Please enter the API key";
        public static string MaxTokensMustBeAWholeNumber => "Max tokens must be a whole number";
        public static string TemperatureMustBeANumber => "Temperature must be a number";
        public static string HistoryLengthMustBeAWholeNumber => "History length must be a whole number";
        // MessageTranslation
        public static string EnableMessageTranslation => "Enable message translation";
        public static string SourceLanguage => "Source language";
        public static string TargetLanguage => "Target language";
        public static string PleaseSelectTargetLanguage => "Please select a target language";
        // Translation
        public static string Translation => "Translation";
        // BlurSettings
        public static string BlurMessages => "Blur messages";
        public static string BlurProfileNames => "Blur profile names";
        public static string BlurDisplayPictures => "Blur display pictures";
        public static string BlurConversationList => "Blur conversation list";
        public static string BlurGroupMembers => "Blur group members";
        // WhatsAppLinkGenerator
        public static string CountryCode => "Country code";
        /// <summary>
        /// GenerateLink and LinkCopied label the link-generator action and its confirmation.
        /// Nothing here builds or copies the link.
        /// </summary>
        public static string GenerateLink => "Generate and copy link";
        public static string LinkCopied => "Link copied";
        /// <summary>
        /// SendDirectMessage shows PleaseEnterNumber when the typed number is empty after
        /// sanitizing.
        /// </summary>
        public static string PleaseEnterNumber => "Please enter a number";
        // SendDirectMessage
        public static string Send => "Send";
        /// <summary>
        /// PleaseEnterMessage is shown when the message box is empty or holds only whitespace.
        /// </summary>
        public static string PleaseEnterMessage => "Please enter a message";
        /// <summary>
        /// MessageSent is paired with OK as the snackbar's action text. It appears after the send
        /// call has returned.
        /// </summary>
        public static string MessageSent => "Message sent";
        // FilterLabel
        public static string FilterByLabel => "Filter by label";
        // ExportSettings
        public static string ExportSettings => "Export Settings";
        public static string SettingsExported => "Settings exported";
        // ImportSettings
        public static string ImportSettings => "Import Settings";
        public static string Import => "Import";
        public static string SettingsImported => "Settings imported";
        /// <summary>
        /// NotASettingsFile is the message for a file that is not a settings file, while Import and
        /// SettingsImported label the import action and its confirmation.
        /// </summary>
        public static string NotASettingsFile => "This file is not a settings file";
    }
}
