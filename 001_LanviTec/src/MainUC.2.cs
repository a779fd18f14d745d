/*
 * Hosts one profile's session of the web messaging client. A WebView2 (webView21) loads the client
 * from a per-profile user-data folder. A WebBrowser (webBrowser11) shows a local HTML side panel,
 * and clicks on that panel either filter chats or open tool windows. Load creates the profile
 * folder, starts WebView2 setup and starts a one-second poll; once the client reports it is ready,
 * the poll injects styles, scripts and the WPP helper and routes every web message to
 * ReceiveLoginData. When the side panel finishes loading, it restores saved bot states and loads
 * schedules and reminders, which share one one-minute timer. Tool windows are cached in fields,
 * and the matching ...Closed methods reset them to null.
 */
using MaterialSkin;
using LanviTec.Alerts;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Models;
using Newtonsoft.Json;
using OpenAI_API.Chat;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using LanviTec;
using LanviTec.Ibjected;
using LanviTec.Models;
using WASender.Models;

namespace LanviTec
{
    public partial class MainUC : UserControl
    {
        /// <summary>
        /// Holds the full profile folder path once Load has run (profiles folder + "\\" +
        /// ProfileId), not the display name; it is the WebView2 user-data folder, so logins persist
        /// per profile.
        /// </summary>
        public string profileName;
        /// <summary>
        /// Display name passed into the constructor's profileName parameter; only the export and
        /// import windows use it.
        /// </summary>
        public string sessionName;
        /// <summary>
        /// Key for every per-profile repository lookup and update in this control.
        /// </summary>
        public string ProfileId;
        /// <summary>
        /// When true, ReceiveLoginData routes incoming non-group messages to waAutoReplyForm; only
        /// startBot and stopBot change it.
        /// </summary>
        private bool isBotRunning = false;
        /// <summary>
        /// When true, ReceiveLoginData passes group messages to groupGuard; only startGBot and
        /// stopGBot change it.
        /// </summary>
        private bool isGroupBorRunnig = false;
        /// <summary>
        /// One-second poll created by checkinitBroswe; it stops once the client reports ready or
        /// the activation error appears.
        /// </summary>
        private Timer timerInitChecker;
        /// <summary>
        /// Stays null until the init tick assigns webView21 after LoadDocument; WPPHelper calls
        /// made before that receive null.
        /// </summary>
        public WebView2 wv;
        /// <summary>
        /// This and the tool-window fields below are created on the first side-panel click and
        /// reused by later clicks.
        /// </summary>
        private WaAutoReplyForm waAutoReplyForm;
        private GroupGuard groupGuard;
        private BlurSettings blurSettings;
        private WhatsAppLinkGenerator whatsAppLinkGenerator;
        private SendDirectMessage sendDirectMessage;
        /// <summary>
        /// Last list returned by Utils.checkSchedule; items are matched on their status string
        /// against Strings.Pending, Running, Completed and Missed.
        /// </summary>
        private List<ScheduleModel> schedules;
        /// <summary>
        /// Last list returned by Utils.checkReminders, with the same status-string convention as
        /// schedules.
        /// </summary>
        private List<ReminderModel> reminders;
        public string Bot_Mode = "";
        private Logger logger;
        /// <summary>
        /// Shared by schedules and reminders; each start method replaces it with a new Timer, so
        /// later Stop calls reach only the most recently created one.
        /// </summary>
        public Timer schedulerTimer;
        private NewBroadcast newBroadcast;
        private MySchedules mySchedules;
        private MyReminders myReminders;
        private GroupsJoiner groupsJoiner;
        private QuickReplies quickReplies;
        private DataExtractor dataExtractor;
        private GroupDestroyer groupDestroyer;
        private GroupManagement groupManagement;
        private NumberFilter numberFilter;
        private MessageTranslation messageTranslation;
        private FilterLabel filterLabel;
        private MessageSignature messageSignature;
        /// <summary>
        /// May be null; when set, only its primary color is used, to tint the side-panel icons.
        /// </summary>
        private MaterialSkinManager materialSkinManager;
        private ChatGPTSettings chatGPTSettings;
        private GroupLinkVerify groupLinkVerify;
        /// <summary>
        /// When non-null, WebView2 traffic goes through this proxy and its username and password
        /// answer basic-auth challenges.
        /// </summary>
        private ProxyModel proxyModel;
        private ToolTip toolTip1;

        /// <summary>
        /// Read-only view of the group bot flag for other windows.
        /// </summary>
        public bool _isGroupBorRunnig
        {
            get { return isGroupBorRunnig; }
        }

        /// <summary>
        /// Read-only view of the auto-reply flag for other windows.
        /// </summary>
        public bool _isBotRunning
        {
            get { return isBotRunning; }
        }

        /// <summary>
        /// The profileName argument is stored in sessionName; the profileName field is set later in
        /// Load, to the folder path.
        /// </summary>
        public MainUC(string _ProfileId, string profileName, ProxyModel _proxyModel = null, MaterialSkinManager _materialSkinManager = null)
        {
            ProfileId = _ProfileId;
            sessionName = profileName;
            proxyModel = _proxyModel;
            materialSkinManager = _materialSkinManager;
            InitializeComponent();
            // To fix Control.Invoke Exception
            this.CreateHandle();
        }

        /// <summary>
        /// Load order matters: the folder must exist and profileName must hold its path before
        /// InitBrowser hands it to WebView2 as the user-data folder.
        /// </summary>
        private void MainUC_Load(object sender, EventArgs e)
        {
            try
            {
                // For a ProfileId of 7 this gives "<profiles folder>\7".
                string profiles_folder_path = Config.GetProfilesFolderPath();
                profileName = profiles_folder_path + "\\" + ProfileId;
                if (!Directory.Exists(profileName)) { Directory.CreateDirectory(profileName); }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message, ex.Message); }

            // InitBrowser is async void and is not awaited, so the poll below can tick before
            // CoreWebView2 exists; the tick's catch absorbs those early failures and it retries a
            // second later.
            InitBrowser();
            checkinitBroswe();
            // Keeps script errors in the local side panel from raising dialogs.
            webBrowser11.ScriptErrorsSuppressed = true;
        }

        /// <summary>
        /// Runs once, from the init tick, after the client reports ready. It reshapes the client
        /// layout, blocks refresh and the context menu, adds custom CSS and the translate-link
        /// script, applies the per-profile feature toggles, and then navigates the side panel. None
        /// of the ExecuteScriptAsync calls are awaited, so their results and page-side errors are
        /// not checked.
        /// </summary>
        private void LoadDocument()
        {
            webBrowser11.Visible = true;

            // Makes the first element matching CSSStore.MainWaBoxCss fill the view with no padding
            // or margin; the [0] index expects at least one match in the client's DOM.
            string
            jsAppendElement = @"document.querySelectorAll('" + CSSStore.MainWaBoxCss + @"')[0].setAttribute('style','padding: 0; margin: 0 !important;    top: 0;width: 100%;height: 100%;')";
            webView21.ExecuteScriptAsync(jsAppendElement);

            // Narrows the second match of CSSStore.leftBar ([1]) to 30% width, so the sidebar
            // leaves more room for the conversation.
            string
            dimmedFriendlySideBar = @"document.querySelectorAll('" + CSSStore.leftBar + @"')[1].setAttribute('style','max-width:30%;flex: 0 0 30%;');";
            webView21.ExecuteScriptAsync(dimmedFriendlySideBar);

            // Narrows the archive variant of the sidebar the same way.
            string
            dimmedFriendlySideBar2 = @"document.querySelectorAll('" + CSSStore.leftBarArchinve + @"')[0].setAttribute('style','max-width:30%;flex: 0 0 30%;');";
            webView21.ExecuteScriptAsync(dimmedFriendlySideBar2);

            /////// Do not allow refresh
            string
            disableF5 = @" function my_onkeydown_handler( event ) {switch (event.keyCode) {case 116 : event.preventDefault();event.keyCode = 0;window.status = 'F5 disabled';break;}}; ";
            disableF5 = disableF5 + @" document.addEventListener('keydown', my_onkeydown_handler); ";
            webView21.ExecuteScriptAsync(disableF5);

            ////do not allow right click
            string
            disablerightClick = @"document.addEventListener('contextmenu', event => event.preventDefault());";
            webView21.ExecuteScriptAsync(disablerightClick);

            // The relative path resolves against the current directory. If the file is missing,
            // the exception reaches the init tick's catch after that timer has already stopped, so
            // the rest of the tick's setup is skipped.
            string content_css = System.IO.File.ReadAllText("helpdocs\\css\\content.css");

            string jsModifyCSSonBLurPorfile = @"document.head.insertAdjacentHTML('beforeend', `<style>" + content_css + "</style>`)";
            webView21.ExecuteScriptAsync(jsModifyCSSonBLurPorfile);

            string
                jsScript = "";

            // The script is read from disk and run as is in the client page.
            jsScript = System.IO.File.ReadAllText("helpdocs\\js\\insertSendMessageTranslateLink.js");
            webView21.ExecuteScriptAsync(jsScript);

            // These four read per-profile settings and switch the matching injected features on or
            // off in the client page.
            enableDisableMessageTranslation();

            enableDisableMessageSigneture();
            checkandEnableBlurSettings();
            enableDisableChatGPT();

            ///////loading html

            string currentLocation = Directory.GetCurrentDirectory();

            Uri uri = new Uri(string.Format("file:///{0}/HelpDocs/Dashboard1.html", currentLocation));

            // The handler is attached before Url is set, so it catches the first completion of the
            // panel page.
            webBrowser11.DocumentCompleted += new
              WebBrowserDocumentCompletedEventHandler(browser11_DocumentCompleted);

            webBrowser11.Url = uri;
        }

        /// <summary>
        /// Signature state comes from Utils: enabled with non-empty text calls
        /// enableMessageSigneture with that text; enabled with empty text, or disabled, calls
        /// disableMessageSigneture. It is async void, so callers do not wait for it.
        /// </summary>
        public async void enableDisableMessageSigneture()
        {
            if (Utils.isSignetureMessageEnabled(ProfileId))
            {
                string _MessageSigneture = Utils.getSignetureText(ProfileId);
                if (_MessageSigneture == "")
                {
                    await WPPHelper.disableMessageSigneture(wv);
                }
                else
                    await WPPHelper.enableMessageSigneture(wv, _MessageSigneture);
            }
            else
            {
                await WPPHelper.disableMessageSigneture(wv);
            }
        }

        /// <summary>
        /// Applies five stored blur settings to the client page and mirrors each in a static member
        /// of statics, which every MainUC in the process shares. A null or empty value is skipped,
        /// leaving both the page and the static unchanged. Convert.ToBoolean accepts "True" or
        /// "false" in any case; any other text throws FormatException, which the empty catch
        /// absorbs, so that one setting is skipped and the rest still apply.
        /// </summary>
        private void checkandEnableBlurSettings()
        {
            string _blurprofilename = new SqLiteBaseRepository().getGeneralSettingBYNameString(statics.str_blurprofilename, ProfileId);
            if (_blurprofilename != null && _blurprofilename != "")
            {
                try
                {
                    bool _boolblurProfileName = Convert.ToBoolean(_blurprofilename);
                    BlurSettingIject.blurProfileName(webView21, _boolblurProfileName);
                    statics.blurProfileName = _boolblurProfileName;
                }
                catch (Exception ex)
                {
                }
            }

            string _blurconversession = new SqLiteBaseRepository().getGeneralSettingBYNameString(statics.str_blurconversession, ProfileId);
            if (_blurconversession != null && _blurconversession != "")
            {
                try
                {
                    bool _boolblurconversession = Convert.ToBoolean(_blurconversession);
                    BlurSettingIject.blurConversession(webView21, _boolblurconversession);
                    statics.blurConversession = _boolblurconversession;
                }
                catch (Exception ex)
                {
                }
            }

            string _blurdp = new SqLiteBaseRepository().getGeneralSettingBYNameString(statics.str_blurdp, ProfileId);
            if (_blurdp != null && _blurdp != "")
            {
                try
                {
                    bool _boolblurdp = Convert.ToBoolean(_blurdp);
                    BlurSettingIject.blurDP(webView21, _boolblurdp);
                    statics.blurDisplyPoto = _boolblurdp;
                }
                catch (Exception ex)
                {
                }
            }

            string _blurmessages = new SqLiteBaseRepository().getGeneralSettingBYNameString(statics.str_blurmessages, ProfileId);
            if (_blurmessages != null && _blurmessages != "")
            {
                try
                {
                    bool _boolblurmessages = Convert.ToBoolean(_blurmessages);
                    BlurSettingIject.blurMessages(webView21, _boolblurmessages);
                    statics.blurMessages = _boolblurmessages;
                }
                catch (Exception ex)
                {
                }
            }

            string _blurGroupMembers = new SqLiteBaseRepository().getGeneralSettingBYNameString(statics.str_blurGroupMembers, ProfileId);
            if (_blurGroupMembers != null && _blurGroupMembers != "")
            {
                try
                {
                    bool _boolblurGroupMembers = Convert.ToBoolean(_blurGroupMembers);
                    BlurSettingIject.blurGroupMembers(webView21, _boolblurGroupMembers);
                    statics.blurGroupMembers = _boolblurGroupMembers;
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Toggles translate links with a style element whose id is message_translation_disabled
        /// and which hides .translateMsg. Disabling appends that element; enabling removes it. If
        /// the element is absent, getElementById returns null and the removal fails inside the page
        /// without affecting this method.
        /// </summary>
        public void enableDisableMessageTranslation()
        {
            if (Utils.isMessageTranslationEnabled(ProfileId))
            {
                string jsCommand = "document.getElementById('message_translation_disabled').remove()";
                webView21.ExecuteScriptAsync(jsCommand);
            }
            else
            {
                string jsScript = @"document.head.insertAdjacentHTML('beforeend', `<style id=""message_translation_disabled"">.translateMsg{ display:none !important }</style>`)";
                webView21.ExecuteScriptAsync(jsScript);
            }
        }

        /// <summary>
        /// Same add-or-remove style technique for the _CRM_CHATGPT class. Missing settings count as
        /// disabled, and ReceiveLoginData calls this again on each chat open, so changed settings
        /// take effect there.
        /// </summary>
        public void enableDisableChatGPT()
        {
            bool _toEnable = false;
            ChatGPTSettingsModel chatGPTSettingsModel = new SqLiteBaseRepository().get_chatGTP_SettingsBy_SessionId(ProfileId);
            if (chatGPTSettingsModel != null)
            {
                _toEnable = chatGPTSettingsModel.enableWithMessages;
            }

            if (_toEnable)
            {
                string jsCommand = "document.getElementById('chatgpt_disabled').remove()";
                webView21.ExecuteScriptAsync(jsCommand);
            }
            else
            {
                string jsScript = @"document.head.insertAdjacentHTML('beforeend', `<style id=""chatgpt_disabled"">._CRM_CHATGPT{ display:none !important }</style>`)";
                webView21.ExecuteScriptAsync(jsScript);
            }
        }

        /// <summary>
        /// Attached to the panel body's MouseUp in browser11_DocumentCompleted. It acts on the
        /// data-id of the element under the pointer: chat-filter ids call WPPHelper.filterchats
        /// with a filter keyword, and the other ids show a cached tool window. A click on an
        /// element without a matching data-id falls through every branch and does nothing.
        /// </summary>
        private void Body_MouseDown11(object sender, HtmlElementEventArgs e)
        {
            // Only left-button releases act, so right or middle clicks on the panel are ignored.
            if (e.MouseButtonsPressed != MouseButtons.Left) return;

            var element = webBrowser11.Document.GetElementFromPoint(e.ClientMousePosition);

            if (element == null)
                return;

            var toolName = element.GetAttribute("data-id");

            if (toolName == "btnINBOX")
            {
                // Each filter id maps to one keyword, for example btnUNREAD to "unread"; the call
                // is not awaited.
                WPPHelper.filterchats(wv, "all");
            }
            else if (toolName == "btnUNREAD")
            {
                WPPHelper.filterchats(wv, "unread");
            }
            else if (toolName == "btnGROUPS")
            {
                WPPHelper.filterchats(wv, "group");
            }
            else if (toolName == "btnChats")
            {
                WPPHelper.filterchats(wv, "chat");
            }
            else if (toolName == "btnBusiness")
            {
                WPPHelper.filterchats(wv, "business");
            }
            else if (toolName == "btnofficial")
            {
                WPPHelper.filterchats(wv, "official");
            }
            else if (toolName == "btnawaitingreply")
            {
                WPPHelper.filterchats(wv, "awaiting-reply");
            }
            else if (toolName == "btnneedsreply")
            {
                WPPHelper.filterchats(wv, "needs-reply");
            }
            else if (toolName == "btnBroadcastLists")
            {
                WPPHelper.filterchats(wv, "broadcast");
            }
            else if (toolName == "btnUnSavedChats")
            {
                WPPHelper.filterchats(wv, "unsaved");
            }
            else if (toolName == "btnSavedChats")
            {
                WPPHelper.filterchats(wv, "saved");
            }
            else if (toolName == "btnBroadcast")
            {
                if (newBroadcast == null)
                {
                    // Opened without preselected ids; the FWDtoCRM branch of ReceiveLoginData
                    // creates it with message ids instead.
                    newBroadcast = new NewBroadcast(this, false, null, null);
                }

                newBroadcast.Show();
                newBroadcast.Activate();
            }
            else if (toolName == "btnGPT")
            {
                if (chatGPTSettings == null)
                {
                    chatGPTSettings = new ChatGPTSettings(this);
                }
                chatGPTSettings.Show();
                chatGPTSettings.Activate();
            }
            else if (toolName == "btnSchedule")
            {
                if (mySchedules == null)
                {
                    // Receives the current schedules list reference, which is still null if
                    // checkSchedule has not run yet.
                    mySchedules = new MySchedules(this, schedules);
                }

                mySchedules.Show();
                mySchedules.Activate();
            }
            else if (toolName == "btnReminder")
            {
                if (myReminders == null)
                {
                    // Same for reminders; the window gets whatever list checkedReminders last
                    // loaded.
                    myReminders = new MyReminders(this, reminders);
                }

                myReminders.Show();
                myReminders.Activate();
            }
            else if (toolName == "btnGroupJoiner")
            {
                if (groupsJoiner == null)
                {
                    groupsJoiner = new GroupsJoiner(this);
                }

                groupsJoiner.Show();
                groupsJoiner.Activate();
            }
            else if (toolName == "btnQuickReplies")
            {
                if (quickReplies == null)
                {
                    // Quick replies are per profile, so the window also receives ProfileId.
                    quickReplies = new QuickReplies(ProfileId, this);
                }

                quickReplies.Show();
                quickReplies.Activate();
            }
            else if (toolName == "btndataExtractor")
            {
                if (dataExtractor == null)
                {
                    dataExtractor = new DataExtractor(this);
                }

                dataExtractor.Show();
                dataExtractor.Activate();
            }
            else if (toolName == "btnWhatsAppNumberFilter")
            {
                if (numberFilter == null)
                {
                    numberFilter = new NumberFilter(this);
                }

                numberFilter.Show();
                numberFilter.Activate();
            }
            else if (toolName == "btnGroupLinkVerify")
            {
                if (groupLinkVerify == null)
                {
                    groupLinkVerify = new GroupLinkVerify(this);
                }

                groupLinkVerify.Show();
                groupLinkVerify.Activate();
            }
            else if (toolName == "btnSendMessageTranslation")
            {
                if (messageTranslation == null)
                {
                    messageTranslation = new MessageTranslation(this);
                }

                messageTranslation.Show();
                messageTranslation.Activate();
            }
            else if (toolName == "btnMessageSigneture")
            {
                if (messageSignature == null)
                {
                    messageSignature = new MessageSignature(this);
                }

                messageSignature.Show();
                messageSignature.Activate();
            }
            else if (toolName == "btnLabel")
            {
                if (filterLabel == null)
                {
                    filterLabel = new FilterLabel(this);
                }

                filterLabel.Show();
                filterLabel.Activate();
            }
            else if (toolName == "btnAutoreplyBot")
            {
                // The auto-reply window is modal, so ShowDialog blocks this click handler until it
                // closes. The same instance receives incoming messages from ReceiveLoginData, so
                // replacing it also changes where those messages go.
                if (waAutoReplyForm == null)
                {
                    waAutoReplyForm = new WaAutoReplyForm(this);
                    waAutoReplyForm.ShowDialog();
                }
                else
                {
                    // Showing a disposed instance throws; the catch then builds a new window and
                    // shows that one.
                    try
                    {
                        waAutoReplyForm.ShowDialog();
                        waAutoReplyForm.Activate();
                    }
                    catch (Exception ex)
                    {
                        waAutoReplyForm = new WaAutoReplyForm(this);
                        waAutoReplyForm.ShowDialog();
                    }
                }
            }
            else if (toolName == "btnGroupGuard")
            {
                // Group guard is modeless; it uses the same rebuild-on-failure pattern, and the
                // instance is also the target for group messages.
                if (groupGuard == null)
                {
                    groupGuard = new GroupGuard(this);
                    groupGuard.Show();
                }
                else
                {
                    try
                    {
                        groupGuard.Show();
                        groupGuard.Activate();
                    }
                    catch (Exception ex)
                    {
                        groupGuard = new GroupGuard(this);
                        groupGuard.Show();
                    }
                }
            }
            else if (toolName == "btnBlurSettings")
            {
                // No rebuild fallback here or in the branches below; reuse depends on the matching
                // ...Closed method having cleared the field once the window was closed.
                if (blurSettings == null)
                {
                    blurSettings = new BlurSettings(this);
                    blurSettings.Show();
                }
                else
                {
                    blurSettings.Show();
                    blurSettings.Activate();
                }
            }
            else if (toolName == "btnWhatsAppLinkGenerator")
            {
                if (whatsAppLinkGenerator == null)
                {
                    whatsAppLinkGenerator = new WhatsAppLinkGenerator(this);
                    whatsAppLinkGenerator.Show();
                }
                else
                {
                    whatsAppLinkGenerator.Show();
                    whatsAppLinkGenerator.Activate();
                }
            }
            else if (toolName == "btnSendDirectMessage")
            {
                if (sendDirectMessage == null)
                {
                    sendDirectMessage = new SendDirectMessage(this);
                    sendDirectMessage.Show();
                }
                else
                {
                    sendDirectMessage.Show();
                    sendDirectMessage.Activate();
                }
            }
            else if (toolName == "btnGroupDestroyer")
            {
                if (groupDestroyer == null)
                {
                    groupDestroyer = new GroupDestroyer(this);
                    groupDestroyer.Show();
                }
                else
                {
                    groupDestroyer.Show();
                    groupDestroyer.Activate();
                }
            }
            else if (toolName == "btnGroupManagement")
            {
                if (groupManagement == null)
                {
                    groupManagement = new GroupManagement(this);
                    groupManagement.Show();
                }
                else
                {
                    groupManagement.Show();
                    groupManagement.Activate();
                }
            }
        }

        /// <summary>
        /// Runs when the side panel finishes loading. It wires clicks, localizes labels and tints
        /// icons, then reads the session row. Bots flagged 1 in that row are restarted and
        /// schedules and reminders are loaded. If the session has no row, none of that restore
        /// happens.
        /// </summary>
        private void browser11_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            webBrowser11.Document.Body.MouseUp += new HtmlElementEventHandler(Body_MouseDown11);

            // Session row for this profile, holding the persisted IsBotRunning and
            // isGroupBotRunning flags.
            DataTable dt = new SqLiteBaseRepository().getSessionById(ProfileId);
            setDocLangeages();

            if (materialSkinManager != null)
            {
                setPrimaryColor(materialSkinManager.ColorScheme.PrimaryColor.R,
                                materialSkinManager.ColorScheme.PrimaryColor.G,
                                materialSkinManager.ColorScheme.PrimaryColor.B);
            }

            webBrowser11.Visible = true;
            if (dt.Rows.Count > 0)
            {
                int AutoReply_Bot = 0;
                try
                {
                    // A DBNull or non-numeric value makes Convert.ToInt32 throw; the catch leaves
                    // the flag at 0, so the bot stays off.
                    AutoReply_Bot = Convert.ToInt32(dt.Rows[0]["IsBotRunning"]);
                }
                catch (System.Exception ex)
                {
                }

                int GroupGuard_Bot = 0;
                try
                {
                    GroupGuard_Bot = Convert.ToInt32(dt.Rows[0]["isGroupBotRunning"]);
                }
                catch (System.Exception ex)
                {
                }

                // The hidden auto-reply form is built and init() runs before startBot, so incoming
                // messages already have a target once routing begins.
                if (AutoReply_Bot == 1)
                {
                    if (waAutoReplyForm == null)
                    {
                        waAutoReplyForm = new WaAutoReplyForm(this);
                        try
                        {
                            SqLiteBaseRepository sqLiteBaseRepository = new SqLiteBaseRepository();
                            // A stored AI_MODE applies only when non-empty; otherwise the form
                            // keeps its own default AI_Mode.
                            DataTable g = sqLiteBaseRepository.getGeneralSettingBYName("AI_MODE", this.ProfileId);
                            if ((g.Rows.Count > 0))
                            {
                                string mode = g.Rows[0]["settingValue"].ToString();
                                if (mode != "")
                                {
                                    waAutoReplyForm.AI_Mode = mode;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                        }

                        waAutoReplyForm.init();
                    }

                    startBot();
                }

                // Same restore for group guard: build and init the window, then start the bot.
                if (GroupGuard_Bot == 1)
                {
                    if (groupGuard == null)
                    {
                        groupGuard = new GroupGuard(this);
                        groupGuard.init();
                    }
                    startGBot();
                }

                // Schedules load before reminders; both calls may start the shared scheduler
                // timer.
                checkSchedule();
                checkedReminders();
            }
        }

        /// <summary>
        /// Builds a CSS rule from the skin color; R=63, G=81, B=181 gives ".bi {color:rgb(63, 81,
        /// 181); };".
        /// </summary>
        private void setPrimaryColor(int R, int G, int B)
        {
            addNewCss(@" .bi {color:rgb(" + R.ToString() + ", " + G.ToString() + ", " + B.ToString() + @"); };");
        }

        /// <summary>
        /// Appends a new style element to the panel's head; because it comes after existing rules,
        /// it wins over rules of equal specificity.
        /// </summary>
        private void addNewCss(String CSS)
        {
            HtmlElement head = webBrowser11.Document.GetElementsByTagName("head")[0];
            HtmlElement s = webBrowser11.Document.CreateElement("style");
            s.InnerHtml = CSS;
            head.AppendChild(s);
        }

        /// <summary>
        /// Calls changeButtonText(id, text) and changeJsonValue(key, text), which the panel page
        /// defines, to put localized labels on each button; group buttons get a trailing "...".
        /// </summary>
        private void setDocLangeages()
        {
            HtmlDocument htmlDocument = webBrowser11.Document;

            htmlDocument.InvokeScript("changeButtonText", new[] { "btnChatFilters", Strings.ChatFilters + "..." });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnINBOX", Strings.All });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnUNREAD", Strings.UNREAD });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnGROUPS", Strings.GROUPS });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnChats", Strings.CHATS });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnBusiness", Strings.Business });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnofficial", Strings.Official });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnawaitingreply", Strings.AwaitingReply });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnneedsreply", Strings.NeedsReply });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnBroadcast", Strings.Broadcast });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnAutoreplyBot", Strings.AutoreplyBOT });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnGroupGuard", Strings.GroupGuard });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnSchedule", Strings.Schedule });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnReminder", Strings.Reminder });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnQuickReplies", Strings.QuickReplies });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btndataExtractor", Strings.DataExtractor });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnWhatsAppNumberFilter", Strings.WhatsAppNumberfilter });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnGroupUtilities", Strings.GroupUtilities + "..." });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnGroupJoiner", Strings.GroupsJoiner });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnGroupDestroyer", Strings.GroupDestroyer });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnGroupManagement", Strings.GroupsManagement });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnTools", Strings.tools });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnBlurSettings", Strings.BlurSettings });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnWhatsAppLinkGenerator", Strings.WhatsAppLinkGenerator });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnSendDirectMessage", Strings.SendDirectMessage });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnSendMessageTranslation", Strings.MessageTranslation });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnLabel", Strings.Label });
            htmlDocument.InvokeScript("changeButtonText", new[] { "btnMessageSigneture", Strings.MessageSignature });

            // The reminder status labels become, for example, Strings.Reminders + "-" +
            // Strings.Stopped + "!".
            htmlDocument.InvokeScript("changeJsonValue", new[] { "reminderStopped", Strings.Reminders + "-" + Strings.Stopped + "!" });
            htmlDocument.InvokeScript("changeJsonValue", new[] { "reminderRunning", Strings.Reminders + "-" + Strings.Running + "..." });
        }

        /// <summary>
        /// Polls once per second until the client page reports it is initialized.
        /// </summary>
        private void checkinitBroswe()
        {
            timerInitChecker = new Timer();
            timerInitChecker.Interval = 1000;
            timerInitChecker.Tick += new EventHandler(this.timerInitChecker_Tick);
            timerInitChecker.Start();
        }

        /// <summary>
        /// The ordering inside this tick matters: the timer stops first so LoadDocument runs once,
        /// wv is assigned, the WPP helper is injected only if absent, and then the message handler
        /// is subscribed. It is async void, so a new tick can begin while an earlier one is still
        /// awaiting.
        /// </summary>
        public async void timerInitChecker_Tick(object sender, EventArgs e)
        {
            WebView2 vw = webView21;

            try
            {
                bool isInitiated = await WPPHelper.isWaInited(vw);

                if (isInitiated)
                {
                    timerInitChecker.Stop();
                    LoadDocument();
                    // A fixed one-second wait after LoadDocument, before wv is set and the WPP
                    // injection check runs.
                    await Task.Delay(1000);
                    wv = webView21;
                    if (!(await WPPHelper.isWPPinjectedAsync(wv)))
                    { await WPPHelper.InjectWapi(wv, Config.GetSysFolderPath()); }

                    // A fixed two-second wait after injection, before the listeners are
                    // registered.
                    await Task.Delay(2000);
                    // The flag keeps ReceiveLoginData subscribed only once to WebMessageReceived,
                    // even if this path runs again, so each web message is handled once.
                    if (isReceiveLoginDataReqistered == false)
                    {
                        isReceiveLoginDataReqistered = true;
                        // The handler is subscribed before the new-message and chat-open listeners
                        // are set up, so it is already listening when the page starts posting.
                        wv.CoreWebView2.WebMessageReceived += ReceiveLoginData;
                        WPPHelper.onNewMessage(wv);
                        WPPHelper.onChatOpen(wv);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the activation error stops polling and is shown; any other failure is
                // ignored and retried on the next tick.
                if (ex.Message.Contains("ProductIsNotActiated"))
                {
                    timerInitChecker.Stop();
                    Utils.showError(ex.Message, "");
                }
            }
        }

        /// <summary>
        /// Pass-through to WPPHelper.getAllLabels; it needs wv, so it only works after the init
        /// tick has run.
        /// </summary>
        public async Task<List<LableModel>> getAllLabels()
        {
            List<LableModel> allLabels = await WPPHelper.getAllLabels(wv);
            return allLabels;
        }

        private void disableNonbusinessControls(bool visible)
        {
        }

        /// <summary>
        /// The environment must exist before navigating; if initizated failed and showed its error,
        /// CoreWebView2 is still null here.
        /// </summary>
        public async void InitBrowser()
        {
            await initizated();
            webView21.CoreWebView2.Navigate("https://web.whatsapp.com/");
            webView21.CoreWebView2.PermissionRequested += CoreWebView2_PermissionRequested;
        }

        private void CoreWebView2_PermissionRequested(object sender, CoreWebView2PermissionRequestedEventArgs e)
        {
            if (Uri.TryCreate(e.Uri, UriKind.Absolute, out Uri origin)
                && origin.Scheme == Uri.UriSchemeHttps
                && string.Equals(origin.Host, "web.whatsapp.com", StringComparison.OrdinalIgnoreCase))
            {
                e.State = CoreWebView2PermissionState.Allow;
            }
        }

        /// <summary>
        /// Both branches use profileName as the user-data folder, so each profile keeps its own
        /// cookies and login. With a proxy, host "proxy.local" and port "3128" give the argument
        /// "--proxy-server=proxy.local:3128". Any failure is shown in a message box and not
        /// rethrown.
        /// </summary>
        private async Task initizated()
        {
            try
            {
                if (proxyModel != null)
                {
                    CoreWebView2EnvironmentOptions options = new CoreWebView2EnvironmentOptions();
                    options.AdditionalBrowserArguments = "--proxy-server=" + proxyModel.Proxy_Server + ":" + proxyModel.Proxy_Port;
                    CoreWebView2Environment envt = await CoreWebView2Environment.CreateAsync(null, profileName, options);
                    await webView21.EnsureCoreWebView2Async(envt);
                    // Subscribed only in the proxy branch, so the handler always has a non-null
                    // proxyModel.
                    webView21.CoreWebView2.BasicAuthenticationRequested += CoreWebView2_BasicAuthenticationRequested;
                }
                else
                {
                    webView21.CreationProperties = new CoreWebView2CreationProperties();
                    webView21.CreationProperties.UserDataFolder = profileName;
                    await webView21.EnsureCoreWebView2Async(null);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
            }
        }

        /// <summary>
        /// Answers every basic-auth challenge in this WebView2 with the stored proxy credentials.
        /// </summary>
        private void CoreWebView2_BasicAuthenticationRequested(object sender, CoreWebView2BasicAuthenticationRequestedEventArgs e)
        {
            e.Response.UserName = proxyModel.Proxy_UserName;
            e.Response.Password = proxyModel.Proxy_Password;
        }

        /// <summary>
        /// Returns whatever SendMessageFull reports; interval is passed through unchanged.
        /// </summary>
        public async Task<bool> sendMessage(string number, string message, int interval)
        {
            return await WPPHelper.SendMessageFull(wv, number, interval, message, null);
        }

        public async Task<bool> sendMessagetoGroup(string number, string message, int interval, string messageId)
        {
            return await WPPHelper.SendMessageFullGroup(wv, number, interval, message, messageId, null);
        }

        public async Task<bool> openChatBottom(string number)
        {
            bool isSend = await WPPHelper.openChatBottom(wv, number);
            return isSend;
        }

        /// <summary>
        /// Sends any attachment type, not only video: drawQuickReplyArea uses it for every file. It
        /// returns true whatever the helper does, and interval is not used.
        /// </summary>
        public async Task<bool> sendSendVideo(string number, string base64string, string message, int interval, string filename, ButtonHolderModel holder = null)
        {
            await WPPHelper.SendVideoAsync(wv, number, base64string, message, filename, holder);
            return true;
        }

        /// <summary>
        /// Each start/stop method sets the in-memory flag, switches the panel indicator by script,
        /// and persists the state, so browser11_DocumentCompleted restores it on the next load.
        /// </summary>
        public void startGBot()
        {
            isGroupBorRunnig = true;
            webBrowser11.Document.InvokeScript("runGBot");
            new SqLiteBaseRepository().setGBotRunning(ProfileId, 1);
        }

        public void stopGBot()
        {
            isGroupBorRunnig = false;
            webBrowser11.Document.InvokeScript("stopGBot");
            new SqLiteBaseRepository().setGBotRunning(ProfileId, 0);
        }

        public void startBot()
        {
            isBotRunning = true;
            webBrowser11.Document.InvokeScript("runBot");
            new SqLiteBaseRepository().setBotRunning(ProfileId, 1);
        }

        public void stopBot()
        {
            isBotRunning = false;
            webBrowser11.Document.InvokeScript("stopBot");
            new SqLiteBaseRepository().setBotRunning(ProfileId, 0);
        }

        /// <summary>
        /// Every web message from the client page arrives here and passes through three independent
        /// stages. Stage one routes chats while auto-reply runs, stage two routes group messages
        /// while group guard runs, and stage three handles typed UI events. Each stage deserializes
        /// the raw JSON into its own model; fields a message lacks stay null.
        /// </summary>
        private async void ReceiveLoginData(object sender, CoreWebView2WebMessageReceivedEventArgs args)
        {
            if (isBotRunning == true)
            {
                string loginDataAsJson = args.WebMessageAsJson;
                IncommingMessageModel foo = JsonConvert.DeserializeObject<IncommingMessageModel>(loginDataAsJson);
                // Non-message events have no from value and skip stage one.
                if (foo.from != null)
                {
                    // Senders containing "@newsletter" and messages without a body are ignored;
                    // senders containing "@g.us" go to group guard, all others to the auto-reply
                    // form.
                    if (!foo.from.Contains("@newsletter"))
                    {
                        if (foo.body != null)
                        {
                            if (foo.from.Contains("@g.us") == true)
                            {
                                try
                                {
                                    groupGuard.gotNewMessage(foo);
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                            else
                                waAutoReplyForm.gotNewMessage(foo);
                        }
                    }
                }
            }

            if (isGroupBorRunnig == true)
            {
                string loginDataAsJson = args.WebMessageAsJson;
                IncommingMessageModel foo = JsonConvert.DeserializeObject<IncommingMessageModel>(loginDataAsJson);
                foo.author = foo.author == null ? "" : foo.author.Replace("@c.us", "");
                if (foo.from != null)
                {
                    if (foo.from.Contains("@g.us") == true)
                    {
                        groupGuard.gotNewMessage(foo);
                    }
                }
            }

            // Stage three branches on the "type" field of the message.
            try
            {
                string loginDataAsJson = args.WebMessageAsJson;
                AlertTypeModel type = JsonConvert.DeserializeObject<AlertTypeModel>(loginDataAsJson);
                if (type.type == "chatopen")
                {
                    // Each chat open re-applies the ChatGPT toggle, then adds the quick-reply
                    // footer and buttons only where they are missing; an empty active number means
                    // no chat is open and nothing is injected.
                    enableDisableChatGPT();
                    string number = await WPPHelper.getActiveChatNumber(wv);
                    if (number != "")
                    {
                        int _intFooterexistCount = 0;
                        try
                        {
                            // ExecuteScriptAsync returns JSON text such as "0", which
                            // Convert.ToInt32 parses; a failure leaves the count at 0, so the
                            // footer is injected again.
                            var footerexistCount = await webView21.CoreWebView2.ExecuteScriptAsync("document.querySelectorAll('.LanviTec_weard_1').length");
                            _intFooterexistCount = Convert.ToInt32(footerexistCount);
                        }
                        catch (Exception ex)
                        {
                        }

                        if (Convert.ToInt32(_intFooterexistCount) == 0)
                        {
                            await webView21.CoreWebView2.ExecuteScriptAsync(StaticScriptStore.appenFoolterMainArea);
                            await webView21.CoreWebView2.ExecuteScriptAsync(StaticScriptStore.getd3);
                            // Defines the page function that the quick-reply buttons call; it
                            // posts a qr_button_clicked message back to this handler with the
                            // reply Id.
                            await webView21.CoreWebView2.ExecuteScriptAsync(@"function Global_ReplyButton(Id){chrome.webview.postMessage({data:Id,type:`qr_button_clicked`})}");
                        }

                        DataTable quickReplies = new SqLiteBaseRepository().getAllQuickReplies(ProfileId);
                        foreach (DataRow qr in quickReplies.Rows)
                        {
                            bool isExist = false;
                            try
                            {
                                // A quick reply with Id 5 is looked up as #reply_btn_5; finding it
                                // skips both creating the button and binding its click.
                                var existCount = await webView21.CoreWebView2.ExecuteScriptAsync("document.querySelectorAll('#reply_btn_" + qr["Id"].ToString() + "').length");
                                if (Convert.ToInt32(existCount) > 0)
                                {
                                    isExist = true;
                                }
                            }
                            catch (Exception ex)
                            {
                            }

                            if (isExist == false)
                            {
                                string jsString = StaticScriptStore.getButtonString(qr["title"].ToString(), qr["Id"].ToString());
                                await webView21.CoreWebView2.ExecuteScriptAsync(jsString);

                                // The listener is bound only when the button was just created, so
                                // one click never posts twice.
                                string ClickbtnString = "document.getElementById(\"reply_btn_" + qr["Id"].ToString() + "\").addEventListener(\"click\",function(){";
                                ClickbtnString += "     Global_ReplyButton(\'" + qr["Id"].ToString() + "\'); ";
                                ClickbtnString += "} );";

                                await webView21.CoreWebView2.ExecuteScriptAsync(ClickbtnString);
                            }
                        }
                    }
                }
                else if (type.type == "qr_button_clicked")
                {
                    // Loads the stored reply by Id, points it at the active chat as the only
                    // number, and sends it through drawQuickReplyArea. An unknown Id leaves no
                    // rows, and the exception from Rows[0] is absorbed by the outer catch.
                    string replyId = type.data;

                    DataTable reply = new SqLiteBaseRepository().getReplyById(replyId);

                    BroadcastTransactionModel broadcastTransactionModel = JsonConvert.DeserializeObject<BroadcastTransactionModel>(reply.Rows[0]["json_string"].ToString());

                    string number = await WPPHelper.getActiveChatNumber(wv);
                    broadcastTransactionModel.numbers = new List<NumberStatusModel>();
                    broadcastTransactionModel.numbers.Add(new NumberStatusModel { number = number });
                    drawQuickReplyArea(broadcastTransactionModel);
                }
                else if (type.type == "translateClicked")
                {
                    try
                    {
                        var _data = args.WebMessageAsJson;
                        // Opens a Translation window for the clicked message, using the profile's
                        // source and target language codes from Utils.
                        MessageTranslateReceiveModel foo = JsonConvert.DeserializeObject<MessageTranslateReceiveModel>(_data);
                        try
                        {
                            Translation t;
                            t = new Translation(foo.message, Utils.isMessageTranslation_Source_Short_code(ProfileId), Utils.isMessageTranslation_Target_Short_code(ProfileId));
                            t.Show();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
                else if (type.type == "chatGPTClicked")
                {
                    generateCHatGPTReply();
                }
                else if (type.type == "FWDtoCRM")
                {
                    var _data = args.WebMessageAsJson;
                    // Selected message ids go to the broadcast window: a new window gets them
                    // through its constructor, and an open one gets them through fillSelectedIds.
                    // An empty or null selection is ignored.
                    MessageSelectionModel foo = JsonConvert.DeserializeObject<MessageSelectionModel>(_data);
                    if (foo.selectedIds != null && foo.selectedIds.Count() > 0)
                    {
                        if (newBroadcast == null)
                        {
                            newBroadcast = new NewBroadcast(this, false, null, foo.selectedIds);
                        }
                        else
                        {
                            newBroadcast.fillSelectedIds(foo.selectedIds);
                        }
                        newBroadcast.Show();
                        newBroadcast.Activate();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds a reply suggestion for the open chat and places it in the input box without
        /// sending it. A last entry with role "system" means the latest message was already
        /// answered. A single entry holding NO_READABLE_MESSAGE or LAST_MESSAGE_IS_NOT_CHAT signals
        /// that no usable text input exists. Otherwise the last entry is removed from the list and
        /// used as the prompt.
        /// </summary>
        private async void generateCHatGPTReply()
        {
            List<ActiveChatMessagesModel> msgs = await WPPHelper.getActiveMessages(webView21);

            if (msgs != null && msgs.Count > 0)
            {
                if (msgs.LastOrDefault().role == "system")
                {
                    Utils.showError(Strings.Youalreadyrepliedthelatestusermessage, Strings.Error);
                    return;
                }

                if (msgs.Count == 1)
                {
                    if (msgs[0].content == "NO_READABLE_MESSAGE")
                    {
                        Utils.showError(Strings.Notareadableuserinput + ", " + Strings.Usermesasgeshouldbeonlytexttosuggesagestareply, Strings.Error);
                        return;
                    }
                    else if (msgs[0].content == "LAST_MESSAGE_IS_NOT_CHAT")
                    {
                        Utils.showError(Strings.Incomminglastmessageisnotatextmessage + ", " + Strings.Usermesasgeshouldbeonlytexttosuggesagestareply, Strings.Error);
                        return;
                    }
                }

                ActiveChatMessagesModel mastMsg = msgs.LastOrDefault();
                msgs.RemoveAt(msgs.Count - 1);

                ChatGPTSettingsModel _chatGPTSettingsModel = new SqLiteBaseRepository().get_chatGTP_SettingsBy_SessionId(ProfileId);


                // Writes a "generating" notice into the element found through these class names
                // inside the first _ak1i element, so the user sees progress while the request
                // runs.
                await webView21.ExecuteScriptAsync("document.getElementsByClassName('_ak1i')[0].getElementsByClassName('x10l6tqk x13vifvy x1ey2m1c x1r1tlb4 xhtitgo x1grh1yo x47corl x87ps6o xh9ts4v x1k6rcq7 x6prxxf')[0].innerHTML=\"" + Strings.Generatingareplysuggession + "\"");

                var _response = await Utils.requestResponseGPT(_chatGPTSettingsModel, mastMsg.content, mastMsg.number, true, null);

                // Places the response in the active chat's input box through the helper, for the
                // number of the prompting message.
                WPPHelper.setInputTextTOActiveChat(webView21, _response, mastMsg.number);
            }
        }

        /// <summary>
        /// Sends a stored reply to numbers[0] only, so the list needs at least one entry. Every
        /// attachment path is checked first; any missing file shows an error and nothing is sent.
        /// Files go one by one as base64 data URLs. The message text rides as a caption on each
        /// file flagged atachwithmainmessage; if no file is flagged, the text is sent afterwards as
        /// a plain message.
        /// </summary>
        public async void drawQuickReplyArea(BroadcastTransactionModel broadcastTransactionModel)
        {
            var number = broadcastTransactionModel.numbers[0].number;

            bool isSend = false;
            bool isAlreadySent = false;
            bool isError = false;

            // All files are validated before any is sent, so a missing later file stops the whole
            // send rather than sending part of it.
            foreach (BroadcastAtachmentModel file in broadcastTransactionModel.atachments)
            {
                if (!File.Exists(file.filePath))
                {
                    Utils.showError(file.filePath + " " + Strings.Notfound, Strings.FileNotfound);
                    isError = true;
                }
            }

            if (isError)
            { return; }

            foreach (BroadcastAtachmentModel file in broadcastTransactionModel.atachments)
            {
                file.fileName = Path.GetFileName(file.filePath);
                var bytes = File.ReadAllBytes(file.filePath);
                var filebase64 = Convert.ToBase64String(bytes);
                var ext = Path.GetExtension(file.filePath);
                // The MIME type comes from the file extension; ".mp4" is forced to video/mp4, and
                // the comparison is case-sensitive, so ".MP4" keeps the mapped type.
                string contentType = MimeMapping.GetMimeMapping(file.filePath);
                if (ext == ".mp4")
                { contentType = "video/mp4"; }
                // For C:\r\clip.mp4 this gives "data:video/mp4;base64,..." with FileName
                // "clip.mp4".
                var fullBase64 = "data:" + contentType + ";base64," + filebase64;

                string FileName = file.filePath.Split('\\')[file.filePath.Split('\\').Length - 1];

                // Waits 500 ms before each file.
                await Task.Delay(500);
                if (ext == ".mp4")
                {
                    if (file.atachwithmainmessage == true)
                    {
                        isSend = await sendSendVideo(number, fullBase64, broadcastTransactionModel.message, 0, FileName);
                        isAlreadySent = true;
                    }
                    else
                    {
                        isSend = await sendSendVideo(number, fullBase64, "", 0, FileName);
                    }
                }
                else if (ext == ".ogg")
                {
                    // For ".ogg", an application/octet-stream prefix is changed to audio/mp3
                    // before sending.
                    fullBase64 = fullBase64.Replace("data:application/octet-stream;", "data:audio/mp3;");
                    if (file.atachwithmainmessage == true)
                    {
                        isSend = await sendSendVideo(number, fullBase64, broadcastTransactionModel.message, 0, FileName);
                        isAlreadySent = true;
                    }
                    else
                    {
                        isSend = await sendSendVideo(number, fullBase64, "", 0, FileName);
                    }
                }
                else
                {
                    if (file.atachwithmainmessage == true)
                    {
                        isSend = await sendSendVideo(number, fullBase64, broadcastTransactionModel.message, 0, FileName);
                        isAlreadySent = true;
                    }
                    else
                    {
                        isSend = await sendSendVideo(number, fullBase64, "", 0, FileName);
                    }
                }
            }

            // When two files are flagged, both carry the caption and no separate text is sent.
            if (isAlreadySent == false)
            {
                isSend = await sendMessage(number, broadcastTransactionModel.message, 0);
            }
        }

        /// <summary>
        /// Reloads schedules after one is added, so the timer and panel indicator start if it is
        /// pending.
        /// </summary>
        public void scheduleAdded()
        {
            checkSchedule();
        }

        /// <summary>
        /// Null lists are skipped. Each panel indicator stops once its own list has no pending
        /// item, but the shared timer stops only when both lists are loaded and neither has a
        /// pending item. If the timer was never created, Stop throws and the empty catch absorbs
        /// it.
        /// </summary>
        public void stoptimerifnotrequired()
        {
            if (reminders != null && reminders.Where(x => x.status == Strings.Pending).Count() == 0)
            {
                webBrowser11.Document.InvokeScript("stopReminder");
            }

            if (schedules != null && schedules.Where(x => x.status == Strings.Pending).Count() == 0)
            {
                webBrowser11.Document.InvokeScript("stopSchedule");
            }

            if (reminders != null && reminders.Where(x => x.status == Strings.Pending).Count() == 0
                && schedules != null && schedules.Where(x => x.status == Strings.Pending).Count() == 0)
            {
                try
                {
                    schedulerTimer.Stop();
                }
                catch (Exception ex)
                { }
            }
        }

        /// <summary>
        /// Reloads reminders, starts the shared timer if any is pending, and offers to open the
        /// list when some have status Missed with justUpdated set.
        /// </summary>
        public void checkedReminders()
        {
            reminders = Utils.checkReminders(ProfileId);
            if (reminders.Where(x => x.status == Strings.Pending).Count() > 0)
            {
                startReminderTimer();
            }

            int missedremCount = reminders.Where(x => x.status == Strings.Missed && x.justUpdated == true).Count();
            if (missedremCount > 0)
            {
                DialogResult dialogResult = MessageBox.Show(Strings.YouHave + " '" + missedremCount.ToString() + "'  " + missedremCount.ToString() + ", " + Strings.Doyouwanttosee, Strings.Alert, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (dialogResult == DialogResult.OK)
                {
                    // This local variable hides the myReminders field, so the window opened here
                    // is not cached or reused.
                    MyReminders myReminders = new MyReminders(this, reminders);
                    myReminders.Show();
                }
            }
            stoptimerifnotrequired();
        }

        /// <summary>
        /// Same pattern for schedules: reload, start the timer if anything is pending, offer to
        /// show newly missed items, then stop what is idle.
        /// </summary>
        private void checkSchedule()
        {
            schedules = Utils.checkSchedule(ProfileId);
            if (schedules.Where(x => x.status == Strings.Pending).Count() > 0)
            {
                startScheduleTimer();
            }
            int missedSchCount = schedules.Where(x => x.status == Strings.Missed && x.justUpdated == true).Count();
            if (missedSchCount > 0)
            {
                DialogResult dialogResult = MessageBox.Show(Strings.YouHave + " '" + missedSchCount.ToString() + "'  " + Strings.missedSchedules + ", " + Strings.Doyouwanttosee, Strings.Alert, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (dialogResult == DialogResult.OK)
                {
                    // Local variable hiding the mySchedules field; this window is not cached
                    // either.
                    MySchedules mySchedules = new MySchedules(this, schedules);
                    mySchedules.Show();
                }
            }
            stoptimerifnotrequired();
        }

        /// <summary>
        /// Creates a new 60-second timer in the shared field, turns on the panel's reminder
        /// indicator, then starts ticking.
        /// </summary>
        private void startReminderTimer()
        {
            schedulerTimer = new Timer();
            schedulerTimer.Interval = 60000;
            schedulerTimer.Tick += new EventHandler(schedulerTimer_Tick);
            webBrowser11.Document.InvokeScript("runReminder");
            schedulerTimer.Start();
        }

        /// <summary>
        /// Same as startReminderTimer, but switches on the schedule indicator.
        /// </summary>
        private void startScheduleTimer()
        {
            schedulerTimer = new Timer();
            schedulerTimer.Interval = 60000;
            schedulerTimer.Tick += new EventHandler(schedulerTimer_Tick);
            webBrowser11.Document.InvokeScript("runSchedule");
            schedulerTimer.Start();
        }

        /// <summary>
        /// Marks a schedule as done: it saves the Completed status and the final transaction JSON,
        /// updates the in-memory item, stops the timer and indicator, then reloads both lists,
        /// which restarts the timer if anything is still pending. An Id missing from schedules
        /// makes FirstOrDefault return null and the status assignment throws.
        /// </summary>
        public void ScheduleCompleted(string scheduleId, BroadcastTransactionModel broadcastTransactionModel)
        {
            string jsonString = JsonConvert.SerializeObject(broadcastTransactionModel);
            new SqLiteBaseRepository().updatescheduleStatus(scheduleId, Strings.Completed, jsonString);
            schedules.Where(x => x.Id == scheduleId).FirstOrDefault().status = Strings.Completed;
            schedulerTimer.Stop();
            webBrowser11.Document.InvokeScript("stopSchedule");
            checkSchedule();
            checkedReminders();
        }

        /// <summary>
        /// Each minute it handles at most one due schedule and one due reminder; "due" means time
        /// &lt;= DateTime.Now and status Pending.
        /// </summary>
        private async void schedulerTimer_Tick(object sender, EventArgs e)
        {
            {
                try
                {
                    var pendings = schedules.Where(x => x.scheduleDatetime <= DateTime.Now & x.status == Strings.Pending).FirstOrDefault();
                    if (pendings != null)
                    {
                        try
                        {
                            // Marking the schedule Running before opening RunBroadcast keeps the
                            // next tick from starting it again.
                            schedules.Where(x => x.Id == pendings.Id).FirstOrDefault().status = Strings.Running;
                            RunBroadcast newBroadcast = new RunBroadcast(pendings.broadcastTransactionModel, this, pendings.Id, false);
                            newBroadcast.Show();
                        }
                        catch (Exception ex)
                        {
                        }
                    }

                    var pendingsReminders = reminders.Where(x => x.reminderDatetime <= DateTime.Now & x.status == Strings.Pending).FirstOrDefault();
                    if (pendingsReminders != null)
                    {
                        // A due reminder opens its chat, is marked Completed in memory and in the
                        // database, stops the timer, and shows an alert. checkedReminders then
                        // restarts the timer if more are pending, so three overdue reminders are
                        // handled about one minute apart.
                        var isSend = await WPPHelper.openChatBottom(wv, pendingsReminders.ReminderforID);
                        pendingsReminders.status = Strings.Completed;
                        new SqLiteBaseRepository().updateReminderStatus(pendingsReminders.Id, Strings.Completed);
                        webBrowser11.Document.InvokeScript("stopReminder");
                        schedulerTimer.Stop();
                        Utils.showAlert(Strings.Reminder + " -" + pendingsReminders.name, Alert.enmType.Info, false, Strings.For + "- " + pendingsReminders.ReminderforText);
                        checkedReminders();
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// This and the methods below reset a cached window field, so the next side-panel click
        /// builds a new window instead of reusing the closed one.
        /// </summary>
        public void newBroadcastClosed()
        {
            newBroadcast = null;
        }

        public void groupGuardClosed()
        {
            groupGuard = null;
        }

        public void mySchedulesClosed()
        {
            mySchedules = null;
        }

        public void myRemindersClosed()
        {
            myReminders = null;
        }

        public void groupsJoinerClosed()
        {
            groupsJoiner = null;
        }

        public void quickRepliesClosed()
        {
            quickReplies = null;
        }

        public void groupDestroyerClosed()
        {
            groupDestroyer = null;
        }

        public void groupManegementClosed()
        {
            groupManagement = null;
        }

        public void blurSettingsClosed()
        {
            blurSettings = null;
        }

        public void whatsAppLinkGeneratorClosed()
        {
            whatsAppLinkGenerator = null;
        }

        public void sendMessageTranslationClosing()
        {
            messageTranslation = null;
        }

        public void sendDirectMessageClosed()
        {
            sendDirectMessage = null;
        }

        public void dataExtractorClosed()
        {
            dataExtractor = null;
        }

        public void numberFilterClosed()
        {
            numberFilter = null;
        }

        public void groupLinkVerifyClosed()
        {
            groupLinkVerify = null;
        }

        public void filterLabelClosed()
        {
            filterLabel = null;
        }

        public void messageSignetureClosed()
        {
            messageSignature = null;
        }

        public void chatGTOSettingsClosed()
        {
            chatGPTSettings = null;
        }

        /// <summary>
        /// Switches the grid between 100/0 (side panel hidden) and 80/20 (the designer's starting
        /// split); togglehide records which split is showing.
        /// </summary>
        public void togglePanel()
        {
            if (!togglehide)
            {
                tableLayoutPanel1.ColumnStyles[0].SizeType = SizeType.Percent;
                tableLayoutPanel1.ColumnStyles[0].Width = 100F;
                tableLayoutPanel1.ColumnStyles[1].SizeType = SizeType.Percent;
                tableLayoutPanel1.ColumnStyles[1].Width = 0F;
                togglehide = true;
            }
            else
            {
                tableLayoutPanel1.ColumnStyles[0].SizeType = SizeType.Percent;
                tableLayoutPanel1.ColumnStyles[0].Width = 80F;
                tableLayoutPanel1.ColumnStyles[1].SizeType = SizeType.Percent;
                tableLayoutPanel1.ColumnStyles[1].Width = 20F;
                togglehide = false;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            togglePanel();
        }

        /// <summary>
        /// Set once in the init tick, so WebMessageReceived gets ReceiveLoginData only once.
        /// </summary>
        private bool isReceiveLoginDataReqistered = false;

        /// <summary>
        /// False while the side panel is showing; togglePanel flips it.
        /// </summary>
        private bool togglehide = false;

        private void button1_Click_1(object sender, EventArgs e)
        {
            // Export and import receive both the display name and the profile key.
            ExportSettings exportSettings = new ExportSettings(sessionName, ProfileId);
            exportSettings.Show();
        }

        private void button1_Click_2(object sender, EventArgs e)
        {
            ImportSettings importSettings = new ImportSettings(sessionName, ProfileId);
            importSettings.Show();
        }
    }
}
