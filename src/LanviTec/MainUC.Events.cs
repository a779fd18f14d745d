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
        /// Stays null until the init tick assigns webView21 before LoadDocument; WPPHelper calls
        /// made before that receive null.
        /// </summary>
        public WebView2 wv;
        public string Bot_Mode = "";
        private Logger logger;
        /// <summary>
        /// The single timer shared by schedules and reminders; whichever start method runs last
        /// replaces it.
        /// Shared by schedules and reminders; each start method replaces it with a new Timer, so
        /// later Stop calls reach only the most recently created one.
        /// </summary>
        public Timer schedulerTimer;
        /// <summary>
        /// May be null; when set, only its primary color is used, to tint the side-panel icons.
        /// </summary>
        private MaterialSkinManager materialSkinManager;
        private ChatGPTSettings chatGPTSettings;
        private GroupLinkVerify groupLinkVerify;

        /// <summary>
        /// The profileName argument is stored in sessionName; the profileName field is set later in
        /// Load, to the folder path.
        /// The constructor's profileName is kept as sessionName, while the field profileName is
        /// only filled in Load. CreateHandle makes the window handle exist at construction instead
        /// of at first show.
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
        /// Runs once, from the init tick, after the client reports ready. It reshapes the client
        /// layout, blocks refresh and the context menu, adds custom CSS and the translate-link
        /// script, applies the per-profile feature toggles, and then navigates the side panel. None
        /// of the ExecuteScriptAsync calls are awaited, so their results and page-side errors are
        /// not checked.
        /// Runs once the client is ready. It restyles and scripts the web page, applies the
        /// translation and signature settings, and then points the side panel at the dashboard
        /// page; browser11_DocumentCompleted carries on from there. None of the page scripts are
        /// awaited, so a failing selector only fails inside the page and does not stop this method.
        /// </summary>
        private void LoadDocument()
        {
            webBrowser11.Visible = true;

            // The first element matching CSSStore.MainWaBoxCss is stretched to fill the whole
            // view.
            // Makes the first element matching CSSStore.MainWaBoxCss fill the view with no padding
            // or margin; the [0] index expects at least one match in the client's DOM.
            string
            jsAppendElement = @"document.querySelectorAll('" + CSSStore.MainWaBoxCss + @"')[0].setAttribute('style','padding: 0; margin: 0 !important;    top: 0;width: 100%;height: 100%;')";
            webView21.ExecuteScriptAsync(jsAppendElement);

            // This uses the second match of CSSStore.leftBar (index 1), but the first match of the
            // archive bar; both are limited to 30% of the width.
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
            // Key code 116 is F5. The handler cancels it so the page can't be reloaded by
            // keyboard, since a reload would drop everything injected here.
            string
            disableF5 = @" function my_onkeydown_handler( event ) {switch (event.keyCode) {case 116 : event.preventDefault();event.keyCode = 0;window.status = 'F5 disabled';break;}}; ";
            disableF5 = disableF5 + @" document.addEventListener('keydown', my_onkeydown_handler); ";
            webView21.ExecuteScriptAsync(disableF5);

            ////do not allow right click
            string
            disablerightClick = @"document.addEventListener('contextmenu', event => event.preventDefault());";
            webView21.ExecuteScriptAsync(disablerightClick);

            // Relative paths resolve against the current directory. A missing file throws at this
            // point and ends LoadDocument before the panel is loaded. The CSS is placed inside a
            // JavaScript template literal.
            // The relative path resolves against the current directory. If the file is missing,
            // the exception reaches the init tick's catch after that timer has already stopped, so
            // the side panel is never loaded.
            string content_css = System.IO.File.ReadAllText("helpdocs\\css\\content.css");

            string jsContentCss = @"document.head.insertAdjacentHTML('beforeend', `<style>" + content_css + "</style>`)";
            webView21.ExecuteScriptAsync(jsContentCss);

            string
                jsScript = "";

            // The script is read from disk and run as is in the client page.
            jsScript = System.IO.File.ReadAllText("helpdocs\\js\\insertSendMessageTranslateLink.js");
            webView21.ExecuteScriptAsync(jsScript);

            // These four read per-profile settings and switch the matching injected features on or
            // off in the client page.
            // Both settings are applied now, and can be applied again later by settings windows
            // through these public methods.
            enableDisableMessageTranslation();

            enableDisableMessageSigneture();
            checkandEnableBlurSettings();
            enableDisableChatGPT();

            ///////loading html

            string currentLocation = Directory.GetCurrentDirectory();

            Uri uri = new Uri(string.Format("file:///{0}/HelpDocs/Dashboard1.html", currentLocation));

            // The handler is attached before Url is set, so the first completed navigation of the
            // panel is caught.
            // The handler is attached before Url is set, so it catches the first completion of the
            // panel page.
            webBrowser11.DocumentCompleted += new
              WebBrowserDocumentCompletedEventHandler(browser11_DocumentCompleted);

            webBrowser11.Url = uri;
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
                string jsScript = @"if(!document.getElementById('chatgpt_disabled'))document.head.insertAdjacentHTML('beforeend', `<style id=""chatgpt_disabled"">._CRM_CHATGPT{ display:none !important }</style>`)";
                webView21.ExecuteScriptAsync(jsScript);
            }
        }

        /// <summary>
        /// Attached to the panel body's MouseUp in browser11_DocumentCompleted. It acts on the
        /// data-id of the element under the pointer: chat-filter ids call WPPHelper.filterchats
        /// with a filter keyword, and the other ids show a cached tool window. A click on an
        /// element without a matching data-id falls through every branch and does nothing.
        /// Attached to the panel body's MouseUp in browser11_DocumentCompleted. It reads the
        /// data-id of the element under the cursor, and the first matching id handles the click.
        /// Filter buttons pass a filter key to WPPHelper.filterchats. Tool buttons show a cached
        /// window or create one on first use. Clicks other than a plain left click, and clicks on
        /// elements without a known data-id, do nothing.
        /// </summary>
        private void Body_MouseUp(object sender, HtmlElementEventArgs e)
        {
            // Only left-button releases act, so right or middle clicks on the panel are ignored.
            if (e.MouseButtonsPressed != MouseButtons.Left) return;

            // Retrieve the element being clicked.
            var element = webBrowser11.Document.GetElementFromPoint(e.ClientMousePosition);

            if (element == null)
                return;

            // Process the mouse click.
            var toolName = element.GetAttribute("data-id");

            // The panel id and the filter key differ; for example btnINBOX maps to "all" and
            // btnawaitingreply maps to "awaiting-reply".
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
            // The window receives the list as it is at first creation, which is null if no session
            // row was found.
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
            // For the auto-reply and group guard windows, showing the window is tried first. If that
            // throws, for instance on a window that was already disposed, a fresh instance
            // replaces it. The other tools rely only on their close callbacks.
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
        /// Called each time the panel finishes loading. It hooks the panel clicks, tells the panel
        /// whether the account is a business one, and translates the labels; all of these need the
        /// panel's own scripts to be loaded. It then restores the bots from the session row and
        /// loads schedules and reminders. Without a session row, neither bots nor timers are
        /// started.
        /// </summary>
        private async void browser11_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            webBrowser11.Document.Body.MouseUp += new HtmlElementEventHandler(Body_MouseUp);
            bool isBusiness = await WPPHelper.isBusiness(wv);
            if (IsDisposed)
                return;
           
            // The panel receives the account type and can disable the business-only buttons.
            disableNonbusinessControls(isBusiness);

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
                // If the column is missing or holds DBNull, Convert throws and the value stays 0,
                // so the bot is not restored.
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

                // On restore the auto-reply form is built and init() is run without showing it.
                // startBot then sets the flag, updates the panel and writes 1 back to the session
                // row.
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

                // Same restore path for the group bot, which uses GroupGuard.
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
        /// The ordering inside this tick matters: the timer stops first so LoadDocument runs once,
        /// wv is assigned, the WPP helper is injected only if absent, and then the message handler
        /// is subscribed. It is async void, so a new tick can begin while an earlier one is still
        /// awaiting.
        /// Readiness poll. Once WPPHelper.isWaInited reports true, polling stops and webView21 is
        /// published as wv; anything that goes through wv before this point finds it null. The
        /// helper is then injected only if it is missing, page messages are subscribed once, and
        /// the panel is loaded. Exceptions other than the activation error are swallowed.
        /// </summary>
        public async void timerInitChecker_Tick(object sender, EventArgs e)
        {
            try
            {
                bool isInitiated = await WPPHelper.isWaInited(webView21);

                if (isInitiated)
                {
                    timerInitChecker.Stop();
                    wv = webView21;
                    // The helper script is loaded from the system folder path returned by
                    // Config.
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
                        // A single subscription handles every message the page posts: new
                        // messages, chat opens, quick reply clicks and translate clicks.
                        // The handler is subscribed before the new-message and chat-open listeners
                        // are set up, so it is already listening when the page starts posting.
                        wv.CoreWebView2.WebMessageReceived += ReceiveLoginData;
                        WPPHelper.onNewMessage(wv);
                        WPPHelper.onChatOpen(wv);
                    }
                    LoadDocument();
                }
            }
            catch (Exception ex)
            {
                // Only the activation error stops polling and is shown; any other failure is
                // ignored and retried on the next tick.
                // Only an error whose message contains "ProductIsNotActiated" ends polling for
                // good; any other error is retried one second later.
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
        /// Requires wv, so it can only be used after the readiness tick has run.
        /// </summary>
        public async Task<List<LableModel>> getAllLabels()
        {
            return await WPPHelper.getAllLabels(wv);
        }

        /// <summary>
        /// The environment must exist before navigating; if initizated failed and showed its error,
        /// CoreWebView2 is still null here and nothing more is done.
        /// Navigation happens only after the await, because CoreWebView2 is null until
        /// EnsureCoreWebView2Async has completed.
        /// </summary>
        public async void InitBrowser()
        {
            await initizated();
            if (webView21.CoreWebView2 == null)
                return;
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
        /// Returns whatever SendMessageFull reports; interval is passed through unchanged.
        /// The send helpers are thin wrappers that other windows call; they all act through wv, the
        /// ready client.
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
            return await WPPHelper.openChatBottom(wv, number);
        }

        /// <summary>
        /// Sends any attachment type, not only video: drawQuickReplyArea uses it for every file. It
        /// returns true whatever the helper does, and interval is not used.
        /// Used for every kind of attachment, not only video. It returns true whenever
        /// SendVideoAsync completes without throwing.
        /// </summary>
        public async Task<bool> sendSendVideo(string number, string base64string, string message, int interval, string filename, ButtonHolderModel holder = null)
        {
            await WPPHelper.SendVideoAsync(wv, number, base64string, message, filename, holder);
            return true;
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
                IncommingMessageModel incoming = JsonConvert.DeserializeObject<IncommingMessageModel>(loginDataAsJson);
                // Non-message events have no from value and skip stage one.
                if (incoming.from != null)
                {
                    // Senders containing "@newsletter" and messages without a body are ignored;
                    // senders containing "@g.us" go to group guard (here only while it is not
                    // running: stage two passes them on then), all others to the auto-reply form.
                    if (!incoming.from.Contains("@newsletter"))
                    {
                        if (incoming.body != null)
                        {
                            if (incoming.from.Contains("@g.us") == true)
                            {
                                if (isGroupBorRunnig == false)
                                {
                                    try
                                    {
                                        groupGuard.gotNewMessage(incoming);
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                            }
                            else
                                waAutoReplyForm.gotNewMessage(incoming);
                        }
                    }
                }
            }

            if (isGroupBorRunnig == true)
            {
                string loginDataAsJson = args.WebMessageAsJson;
                IncommingMessageModel incoming = JsonConvert.DeserializeObject<IncommingMessageModel>(loginDataAsJson);
                incoming.author = incoming.author == null ? "" : incoming.author.Replace("@c.us", "");
                if (incoming.from != null)
                {
                    if (incoming.from.Contains("@g.us") == true)
                    {
                        groupGuard.gotNewMessage(incoming);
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
                    // An empty result means there is no active chat, so no quick reply buttons are
                    // added.
                    string number = await WPPHelper.getActiveChatNumber(wv);
                    // open the chat only if it has not dropped and  reset quick reply interface 
                    if (number != "")
                    {
                        // The footer area is found by the class LanviTec_weard_1. A count of 0 means
                        // the page doesn't have it yet, so it is added only once.
                        // ExecuteScriptAsync returns the count as JSON text such as "0", which
                        // Convert reads; a failed read leaves 0.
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

                        if (_intFooterexistCount == 0)
                        {
                            await webView21.CoreWebView2.ExecuteScriptAsync(StaticScriptStore.appenFoolterMainArea);
                            await webView21.CoreWebView2.ExecuteScriptAsync(StaticScriptStore.keepFooterStrip);
                            // Defines the page function that quick reply buttons call. It posts
                            // back a qr_button_clicked message carrying the reply id, and this
                            // same handler receives it.
                            // Defines the page function that the quick-reply buttons call; it
                            // posts a qr_button_clicked message back to this handler with the
                            // reply Id.
                            await webView21.CoreWebView2.ExecuteScriptAsync(@"function Global_ReplyButton(Id){chrome.webview.postMessage({data:Id,type:`qr_button_clicked`})}");
                        }

                        // A button is added for each stored quick reply unless one with the id
                        // reply_btn_<Id> already exists. For Id 5, the button reply_btn_5 posts
                        // {data:'5', type:'qr_button_clicked'} when clicked.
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
                    // The clicked reply's stored json_string becomes a broadcast model. Its
                    // recipients are replaced by the one active chat number before it is sent. A
                    // missing row makes Rows[0] throw, and the outer catch absorbs that.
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
                        MessageTranslateReceiveModel translateRequest = JsonConvert.DeserializeObject<MessageTranslateReceiveModel>(_data);
                        try
                        {
                            // Source and target language codes come from the profile's translation
                            // settings, and the window opens with the message text from the page.
                            Translation t;
                            t = new Translation(translateRequest.message, Utils.isMessageTranslation_Source_Short_code(ProfileId), Utils.isMessageTranslation_Target_Short_code(ProfileId));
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
                    MessageSelectionModel selection = JsonConvert.DeserializeObject<MessageSelectionModel>(_data);
                    if (selection.selectedIds != null && selection.selectedIds.Count() > 0)
                    {
                        if (newBroadcast == null)
                        {
                            newBroadcast = new NewBroadcast(this, false, null, selection.selectedIds);
                        }
                        else
                        {
                            newBroadcast.fillSelectedIds(selection.selectedIds);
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
        /// Sends one stored reply to numbers[0]. Every attachment is checked first; each missing
        /// file is reported, and the whole send is dropped if any is missing. Each attachment is
        /// then sent as a data URL, 500 ms apart. The text goes out on its own only if no
        /// attachment carried it as a caption. For example, with two attachments where only the
        /// second is flagged atachwithmainmessage, the first goes with an empty caption, the second
        /// with the message, and no separate text follows.
        /// </summary>
        public async void drawQuickReplyArea(BroadcastTransactionModel broadcastTransactionModel)
        {
            var number = broadcastTransactionModel.numbers[0].number;

            bool isSend = false;
            bool isAlreadySent = false;
            bool isError = false;

            // make sure every attachment is still on disk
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
                // The MIME type comes from System.Web's extension map, but .mp4 is always forced
                // to video/mp4.
                // The MIME type comes from the file extension; ".mp4" is forced to video/mp4, and
                // the comparison is case-sensitive, so ".MP4" keeps the mapped type.
                string contentType = MimeMapping.GetMimeMapping(file.filePath);
                if (ext == ".mp4")
                { contentType = "video/mp4"; }
                // The result has the form "data:image/png;base64," followed by the encoded file
                // bytes.
                // For C:\r\clip.mp4 this gives "data:video/mp4;base64,..." with FileName
                // "clip.mp4".
                var fullBase64 = "data:" + contentType + ";base64," + filebase64;

                // The name without its folder, set above.
                string FileName = file.fileName;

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
                    // Only an application/octet-stream prefix is rewritten to audio/mp3; any other
                    // mapped type stays as it is.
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

            // The message goes out as plain text only when no attachment carried it, which
            // includes the case with no attachments at all.
            // When two files are flagged, both carry the caption and no separate text is sent.
            if (isAlreadySent == false)
            {
                isSend = await sendMessage(number, broadcastTransactionModel.message, 0);
            }
        }

        /// <summary>
        /// Each minute it handles at most one due schedule and one due reminder; "due" means time
        /// &lt;= DateTime.Now and status Pending.
        /// Runs once a minute. The first pending schedule that is due opens a RunBroadcast window.
        /// The first pending reminder that is due opens its chat, is marked Completed in memory and
        /// in storage, and is announced with an alert; then the timer stops and checkedReminders
        /// restarts it if more are pending. Only one reminder is handled per tick, so two reminders
        /// due at the same time fire a minute apart.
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
                            RunBroadcast runBroadcast = new RunBroadcast(pendings.broadcastTransactionModel, this, pendings.Id, false);
                            runBroadcast.Show();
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
        /// Tool windows call these when they close, so the next panel click creates a fresh window
        /// instead of reusing the closed one.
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
