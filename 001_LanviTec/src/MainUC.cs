/*
 * Hosts one customer profile's messaging web client in a WebView2 and puts a local HTML side panel
 * in a WebBrowser next to it, wiring the two together. Load creates the profile's data folder and
 * starts the WebView2, through a proxy when one is given. A one-second timer then polls until the
 * client reports ready; only after that is the helper script injected, page messages subscribed
 * and the panel loaded. Clicks in the panel are dispatched by data-id to chat filters or to tool
 * windows, which are cached and released by the *Closed callbacks. Page messages drive the bots,
 * quick replies and translation, while schedules and reminders share one one-minute timer.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using LanviTec.Alerts;
using Models;
using LanviTec.Models;

namespace LanviTec
{
    public partial class MainUC : UserControl
    {
        /// <summary>
        /// After Load this holds the full path of the profile's data folder, not a display name;
        /// the constructor's profileName argument goes to sessionName instead. The path becomes the
        /// WebView2 user data folder, so each profile keeps its own login state.
        /// </summary>
        public string profileName;
        public string sessionName;
        /// <summary>
        /// Key for the session row, quick replies, schedules, reminders and per-profile settings in
        /// storage.
        /// </summary>
        public string ProfileId;
        
        /// <summary>
        /// Polls page readiness once a second; it is stopped as soon as the client is ready, or
        /// when the activation error is reported.
        /// </summary>
        private System.Windows.Forms.Timer timerInitChecker;
   
        /// <summary>
        /// Bot flags live in memory and are mirrored to the session row by startBot/stopBot and
        /// startGBot/stopGBot, so DocumentCompleted can restore them on the next start.
        /// </summary>
        private bool isBotRunning = false;
        private bool isGroupBorRunnig = false;
        /// <summary>
        /// Guards the WebMessageReceived subscription. Timer ticks can overlap while an await is
        /// pending, and subscribing twice would deliver every page message twice.
        /// </summary>
        private bool isReceiveLoginDataReqistered = false;

        /// <summary>
        /// Tool windows are created on first click and reused until their close callback sets the
        /// field back to null.
        /// </summary>
        WaAutoReplyForm waAutoReplyForm;
        GroupGuard groupGuard;
        private BlurSettings blurSettings;
        private WhatsAppLinkGenerator whatsAppLinkGenerator;

        private SendDirectMessage sendDirectMessage;
        /// <summary>
        /// Filled by checkSchedule and checkedReminders from Utils; both lists stay null until the
        /// panel has finished loading and a session row exists.
        /// </summary>
        private List<ScheduleModel> schedules;
        private List<ReminderModel> reminders;
        /// <summary>
        /// The single timer shared by schedules and reminders; whichever start method runs last
        /// replaces it.
        /// </summary>
        private System.Windows.Forms.Timer schedulerTimer;

        /// <summary>
        /// Read-only views of the bot flags for other windows.
        /// </summary>
        public bool _isGroupBorRunnig
        {
            get { return isGroupBorRunnig; }
        }
        public bool _isBotRunning
        {
            get { return isBotRunning; }
        }

        NewBroadcast newBroadcast;

        MySchedules mySchedules;
        MyReminders myReminders;
        GroupsJoiner groupsJoiner;
        QuickReplies quickReplies;
        DataExtractor dataExtractor;
        
        GroupDestroyer groupDestroyer;
        GroupManagement groupManagement;

        NumberFilter numberFilter;

        MessageTranslation messageTranslation;

        FilterLabel filterLabel;

        MessageSignature messageSignature;

        /// <summary>
        /// Null means a direct connection with the default WebView2 setup; otherwise the proxy
        /// server, port and credentials are taken from it.
        /// </summary>
        ProxyModel proxyModel;

        /// <summary>
        /// The constructor's profileName is kept as sessionName, while the field profileName is
        /// only filled in Load. CreateHandle makes the window handle exist at construction instead
        /// of at first show.
        /// </summary>
        public MainUC(string _ProfileId, string profileName, ProxyModel _proxyModel= null)
        {
            ProfileId = _ProfileId;
            sessionName = profileName;
            this.proxyModel = _proxyModel;
            InitializeComponent();
           
            this.CreateHandle();
        }

        /// <summary>
        /// Startup order: the folder must exist before InitBrowser uses it as the user data folder.
        /// InitBrowser is async void, so it returns at its first await and the readiness timer
        /// starts alongside it. A folder error is shown, but loading still goes on.
        /// </summary>
        private void MainUC_Load(object sender, EventArgs e)
        {
           
            try
            {
                string prosFile = Config.GetProfilesFolderPath();

                // For a profiles folder "Profiles" and ProfileId "7", the path becomes
                // "Profiles\7".
                profileName = prosFile + "\\" + ProfileId;

                if (!Directory.Exists(profileName))
                {
                    Directory.CreateDirectory(profileName);
                }
            }catch(Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Message);
            }

            InitBrowser();
            
            checkinitBroswe();
            webBrowser11.ScriptErrorsSuppressed = true;
        }

        /// <summary>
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
            string script = "document.querySelectorAll('" + CSSStore.MainWaBoxCss + "')[0].setAttribute('style','padding: 0; margin: 0 !important;    top: 0;width: 100%;height: 100%;')";
            webView21.ExecuteScriptAsync(script);

            // This uses the second match of CSSStore.leftBar (index 1), but the first match of the
            // archive bar; both are limited to 30% of the width.
            string script2 = "document.querySelectorAll('" + CSSStore.leftBar + "')[1].setAttribute('style','max-width:30%;flex: 0 0 30%;');";
            webView21.ExecuteScriptAsync(script2);

            string script3 = "document.querySelectorAll('" + CSSStore.leftBarArchinve + "')[0].setAttribute('style','max-width:30%;flex: 0 0 30%;');";
            webView21.ExecuteScriptAsync(script3);

            // Key code 116 is F5. The handler cancels it so the page can't be reloaded by
            // keyboard, since a reload would drop everything injected here.
            string script4 = " function my_onkeydown_handler( event ) {switch (event.keyCode) {case 116 : event.preventDefault();event.keyCode = 0;window.status = 'F5 disabled';break;}}; ";
            script4 += " document.addEventListener('keydown', my_onkeydown_handler); ";
            webView21.ExecuteScriptAsync(script4);

            string script5 = "document.addEventListener('contextmenu', event => event.preventDefault());";
            webView21.ExecuteScriptAsync(script5);

            // Relative paths resolve against the current directory. A missing file throws at this
            // point and ends LoadDocument before the panel is loaded. The CSS is placed inside a
            // JavaScript template literal.
            string cssString2 = System.IO.File.ReadAllText(@"helpdocs\css\content.css");
            string script8 = "document.head.insertAdjacentHTML('beforeend', `<style>" +
                                  cssString2 +
                                 "</style>`)";
            webView21.ExecuteScriptAsync(script8);

            string scritp9 = System.IO.File.ReadAllText(@"helpdocs\js\insertSendMessageTranslateLink.js");
            webView21.ExecuteScriptAsync(scritp9);

            // Both settings are applied now, and can be applied again later by settings windows
            // through these public methods.
            enableDisableMessageTranslation();
            enableDisableMessageSigneture();

            string curLocalFolder = Directory.GetCurrentDirectory();
            Uri uri = new Uri(string.Format("file:///{0}/HelpDocs/Dashboard1.html", curLocalFolder));
            // The handler is attached before Url is set, so the first completed navigation of the
            // panel is caught.
            webBrowser11.DocumentCompleted += this.browser11_DocumentCompleted;
            webBrowser11.Url = uri;
        }
        
        /// <summary>
        /// Signature handling: the signature is enabled only when the setting is on and the stored
        /// text is not empty; in every other case it is disabled. It uses wv, which is set by the
        /// readiness tick before LoadDocument calls this.
        /// </summary>
        public async void enableDisableMessageSigneture()
        {
            if (Utils.isSignetureMessageEnabled(ProfileId))
            {
                string signetureMessage = Utils.getSignetureText(ProfileId);
                if (signetureMessage != "")
                {
                    await WPPHelper.enableMessageSigneture(wv, signetureMessage);
                }
                else
                {
                    await WPPHelper.disableMessageSigneture(wv);
                }
            }
            else
            {
                await WPPHelper.disableMessageSigneture(wv);
            }
        }

        /// <summary>
        /// Translation links are hidden by a style element with the id
        /// message_translation_disabled. Enabling removes that element and disabling adds it, so
        /// the links themselves stay in the page. If the element is absent, the remove call fails
        /// inside the page and nothing changes.
        /// </summary>
        public void enableDisableMessageTranslation()
        {
            if (Utils.isMessageTranslationEnabled(ProfileId))
            {
                string remoteCssScript = "document.getElementById('message_translation_disabled').remove()";
                webView21.ExecuteScriptAsync(remoteCssScript);
            }
            else
            {
                string remoteCssScript = "document.head.insertAdjacentHTML('beforeend', `<style id=\"message_translation_disabled\">.translateMsg{ display:none !important }</style>`)";
                webView21.ExecuteScriptAsync(remoteCssScript);
            }
        }
       
        /// <summary>
        /// Attached to the panel body's MouseUp in browser11_DocumentCompleted. It reads the
        /// data-id of the element under the cursor, and the first matching id handles the click.
        /// Filter buttons pass a filter key to WPPHelper.filterchats. Tool buttons show a cached
        /// window or create one on first use. Clicks other than a plain left click, and clicks on
        /// elements without a known data-id, do nothing.
        /// </summary>
        private void Body_MouseDown11(object sender, HtmlElementEventArgs e)
        {
            if (e.MouseButtonsPressed != MouseButtons.Left)
                return;

            // Retrieve the element being clicked.
            HtmlElement elem = webBrowser11.Document.GetElementFromPoint(e.ClientMousePosition);
            if (elem == null)
                return;

            // Process the mouse click.
            string data_id = elem.GetAttribute("data-id");
            // The panel id and the filter key differ; for example btnINBOX maps to "all" and
            // btnawaitingreply maps to "awaiting-reply".
            if (data_id == "btnINBOX")
            {
                WPPHelper.filterchats(wv, "all");
                return;
            }
            if (data_id == "btnUNREAD")
            {
                WPPHelper.filterchats(wv, "unread");
                return;
            }
            if (data_id == "btnGROUPS")
            {
                WPPHelper.filterchats(wv, "group");
                return;
            }
            if (data_id == "btnChats")
            {
                WPPHelper.filterchats(wv, "chat");
                return;
            }
            if (data_id == "btnBusiness")
            {
                WPPHelper.filterchats(wv, "business");
                return;
            }
            if (data_id == "btnofficial")
            {
                WPPHelper.filterchats(wv, "official");
                return;
            }
            if (data_id == "btnawaitingreply")
            {
                WPPHelper.filterchats(wv, "awaiting-reply");
                return;
            }
            if (data_id == "btnneedsreply")
            {
                WPPHelper.filterchats(wv, "needs-reply");
                return;
            }

            if (data_id == "btnBroadcastLists")
            {
                WPPHelper.filterchats(wv, "broadcast");
                return;
            }

            if (data_id == "btnBroadcast")
            {
                if (newBroadcast == null)
                {
                    newBroadcast = new NewBroadcast(this, false, null);
                }

                newBroadcast.Show();
                newBroadcast.Activate();
                
                return;
            }
            // The window receives the list as it is at first creation, which is null if no session
            // row was found.
            if (data_id == "btnSchedule")
            {
                if (mySchedules == null)
                {
                    mySchedules = new MySchedules(this, schedules);
                }

                mySchedules.Show();
                mySchedules.Activate();

                return;
            }
            if (data_id == "btnReminder")
            {
                if (myReminders == null)
                {
                    myReminders = new MyReminders(this,reminders);
                }

                myReminders.Show();
                myReminders.Activate();

                return;
            }

            if (data_id == "btnGroupJoiner")
            {
                if (groupsJoiner == null)
                {
                    groupsJoiner = new GroupsJoiner(this);
                }

                groupsJoiner.Show();
                groupsJoiner.Activate();

                return;
            }

            if (data_id == "btnQuickReplies")
            {
                if (quickReplies == null)
                {
                    quickReplies = new QuickReplies(ProfileId,this);
                }

                quickReplies.Show();
                quickReplies.Activate();

                return;
            }
            if (data_id == "btndataExtractor")
            {
                if (dataExtractor == null)
                {
                    dataExtractor = new DataExtractor(this);
                }

                dataExtractor.Show();
                dataExtractor.Activate();

                return;
            }
            if (data_id == "btnWhatsAppNumberFilter")
            {
                if (numberFilter == null)
                {
                    numberFilter = new NumberFilter(this);
                }

                numberFilter.Show();
                numberFilter.Activate();

                return;
            }
            if (data_id == "btnSendMessageTranslation")
            {
                if (messageTranslation == null)
                {
                    messageTranslation = new MessageTranslation(this);
                }

                messageTranslation.Show();
                messageTranslation.Activate();

                return;
            }
            if (data_id == "btnMessageSigneture")
            {
                if (messageSignature == null)
                {
                    messageSignature = new MessageSignature(this);
                }

                messageSignature.Show();
                messageSignature.Activate();

                return;
            }
            if (data_id == "btnLabel")
            {
                if (filterLabel == null)
                {
                    filterLabel = new FilterLabel(this);
                }

                filterLabel.Show();
                filterLabel.Activate();

                return;
            }

            // For the auto-reply and group guard windows, Show or Activate is tried first. If that
            // throws, for instance on a window that was already disposed, a fresh instance
            // replaces it. The other tools rely only on their close callbacks.
            if (data_id == "btnAutoreplyBot")
            {
                if (waAutoReplyForm == null)
                {
                    waAutoReplyForm = new WaAutoReplyForm(this);
                    waAutoReplyForm.Show();
                }
                else
                {
                    try
                    {
                        waAutoReplyForm.Show();
                        waAutoReplyForm.Activate();
                    }

                    catch (Exception ex)
                    {
                        waAutoReplyForm = new WaAutoReplyForm(this);
                        waAutoReplyForm.Show();
                    }
                }

                return;
            }
            if (data_id == "btnGroupGuard")
            {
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

                return;
            }
            if (data_id == "btnBlurSettings")
            {
                if(blurSettings == null)
                {
                    blurSettings = new BlurSettings(this);
                    blurSettings.Show();
                }else
                {
                    blurSettings.Show();
                    blurSettings.Activate();
                }

                return;
            }
            if (data_id == "btnWhatsAppLinkGenerator")
            {
                if(whatsAppLinkGenerator == null)
                {
                    whatsAppLinkGenerator = new WhatsAppLinkGenerator(this);
                    whatsAppLinkGenerator.Show();
                }else
                {
                    whatsAppLinkGenerator.Show();
                    whatsAppLinkGenerator.Activate();
                }

                return;
            }
            if(data_id == "btnSendDirectMessage")
            {
                if(sendDirectMessage == null)
                {
                    sendDirectMessage = new SendDirectMessage(this);
                    sendDirectMessage.Show();
                }
                else
                {
                    sendDirectMessage.Show();
                    sendDirectMessage.Activate();
                }

                return;
            }
            if(data_id== "btnGroupDestroyer")
            {
                if(groupDestroyer == null)
                {
                    groupDestroyer = new GroupDestroyer(this);
                    groupDestroyer.Show();
                }else
                {
                    groupDestroyer.Show();
                    groupDestroyer.Activate();
                }

                return;
            }
            if(data_id == "btnGroupManagement")
            {
                if(groupManagement == null)
                {
                    groupManagement = new GroupManagement(this);
                    groupManagement.Show();
                }
                else
                {
                    groupManagement.Show();
                    groupManagement.Activate();
                }
                return;
            }

            return;
        }
        
        /// <summary>
        /// Called each time the panel finishes loading. It hooks the panel clicks, tells the panel
        /// whether the account is a business one, and translates the labels; all of these need the
        /// panel's own scripts to be loaded. It then restores the bots from the session row and
        /// loads schedules and reminders. Without a session row, neither bots nor timers are
        /// started.
        /// </summary>
        private async void browser11_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            webBrowser11.Document.Body.MouseUp += new HtmlElementEventHandler(Body_MouseDown11);
            bool isBusiness = await WPPHelper.isBusiness(wv);
           
            // The panel receives the account type and can disable the business-only buttons.
            disableNonbusinessControls(isBusiness);
            webBrowser11.Visible = true;

            DataTable sessionInfo = new SqLiteBaseRepository().getSessionById(ProfileId);
            setDocLangeages();

            if (sessionInfo.Rows.Count > 0)
            {

                // If the column is missing or holds DBNull, Convert throws and the value stays 0,
                // so the bot is not restored.
                int isBotRunning = 0;
                try
                {
                    isBotRunning = Convert.ToInt32(sessionInfo.Rows[0]["IsBotRunning"]);
                }
                catch (Exception ex)
                { }

                int isGroupBotserunning = 0;
                try
                {
                    isGroupBotserunning = Convert.ToInt32(sessionInfo.Rows[0]["isGroupBotRunning"]);
                }
                catch (Exception ex)
                { }

                // On restore the auto-reply form is built and init() is run without showing it.
                // startBot then sets the flag, updates the panel and writes 1 back to the session
                // row.
                if (isBotRunning == 1)
                {
                    if (waAutoReplyForm == null)
                    {
                        waAutoReplyForm = new WaAutoReplyForm(this);
                        waAutoReplyForm.init();
                    }
                    startBot();
                }

                // Same restore path for the group bot, which uses GroupGuard.
                if (isGroupBotserunning == 1)
                {
                    if (groupGuard == null)
                    {
                        groupGuard = new GroupGuard(this);
                        groupGuard.init();
                    }
                    startGBot();
                }
                checkSchedule();
                checkedReminders();
            }

            
        }
        /// <summary>
        /// Each call passes [elementId, label] to the panel's changeButtonText function, using the
        /// current Strings resources. Menu headers such as btnChatFilters, btnGroupUtilities and
        /// btnTools also get "..." appended; for example, a ChatFilters text of "Chat filters"
        /// shows as "Chat filters...".
        /// </summary>
        private void setDocLangeages()
        {          
            webBrowser11.Document.InvokeScript("changeButtonText", new string[] 
            { 
                "btnChatFilters",
                Strings.ChatFilters + "..." 
            });

            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnINBOX",
                Strings.All
            });

            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnUNREAD",
                Strings.UNREAD
            });

            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
           {
                "btnGROUPS",
                Strings.GROUPS
           });

            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnChats",
                Strings.CHATS
            });

            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnBusiness",
                Strings.Business
            });

            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnofficial",
                Strings.Official
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnawaitingreply",
                Strings.AwaitingReply
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnneedsreply",
                Strings.NeedsReply
            });
            
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnBroadcast",
                Strings.Broadcast
            });
            
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnAutoreplyBot",
                Strings.AutoreplyBOT
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnGroupGuard",
                Strings.GroupGuard
            });
           
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnSchedule",
                Strings.Schedule
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnReminder",
                Strings.Reminder
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnQuickReplies",
                Strings.QuickReplies
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btndataExtractor",
                Strings.DataExtractor
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnWhatsAppNumberFilter",
                Strings.WhatsAppNumberfilter
            });
           
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnGroupUtilities",
                Strings.GroupUtilities + "..."
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnGroupJoiner",
                Strings.GroupsJoiner
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnGroupDestroyer",
                Strings.GroupDestroyer
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnGroupManagement",
                Strings.GroupsManagement
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
           {
                "btnTools",
                Strings.tools
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnBlurSettings",
                Strings.BlurSettings
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnWhatsAppLinkGenerator",
                Strings.WhatsAppLinkGenerator
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnSendDirectMessage",
                Strings.SendDirectMessage
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnSendMessageTranslation",
                Strings.MessageTranslation
            });

            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnLabel",
                Strings.Label
            });
            webBrowser11.Document.InvokeScript("changeButtonText", new string[]
            {
                "btnMessageSigneture",
                Strings.MessageSignature
            });
           
            // changeJsonValue stores status texts that the panel shows later. For example,
            // reminderRunning becomes the Reminders, Running texts joined as
            // "Reminders-Running...".
            webBrowser11.Document.InvokeScript("changeJsonValue", new string[]
            {
                "reminderStopped",
                Strings.Reminders + "-" + Strings.Stopped +"!"
            });
            webBrowser11.Document.InvokeScript("changeJsonValue", new string[]
            {
                "reminderRunning",
                Strings.Reminders+ "-" + Strings.Running + "..."
            });

        }

        private void checkinitBroswe()
        {
            // A WinForms timer, so ticks run on the UI thread; a 1000 ms interval means one
            // readiness check per second.
            timerInitChecker = new System.Windows.Forms.Timer();
            timerInitChecker.Interval = 1000;
            timerInitChecker.Tick += new EventHandler(timerInitChecker_Tick);
            timerInitChecker.Start();
        }

        /// <summary>
        /// Readiness poll. Once WPPHelper.isWaInited reports true, polling stops and webView21 is
        /// published as wv; anything that goes through wv before this point finds it null. The
        /// helper is then injected only if it is missing, page messages are subscribed once, and
        /// the panel is loaded. Exceptions are swallowed so the next tick can retry.
        /// </summary>
        public async void timerInitChecker_Tick(object sender, EventArgs e)
        {
            Microsoft.Web.WebView2.WinForms.WebView2 webView = webView21;

            try
            {
                bool isInitized = await WPPHelper.isWaInited(webView);

                if (isInitized)
                {
                    timerInitChecker.Stop();
                    wv = webView21;

                    bool isWPPinjected = await WPPHelper.isWPPinjectedAsync(wv);
                    if (!isWPPinjected)
                    {
                        // The helper script is loaded from the system folder path returned by
                        // Config.
                        await WPPHelper.InjectWapi(wv, Config.GetSysFolderPath());
                    }

                    await Task.Delay(500);
                    if (!isReceiveLoginDataReqistered)
                    {
                        isReceiveLoginDataReqistered = true;
                        // A single subscription handles every message the page posts: new
                        // messages, chat opens, quick reply clicks and translate clicks.
                        wv.CoreWebView2.WebMessageReceived += ReceiveLoginData;
                        WPPHelper.onNewMessage(wv);
                        WPPHelper.onChatOpen(wv);
                    }

                    LoadDocument();
                   
                }
            }
            catch (Exception ex)
            {
                // Only an error whose message contains "ProductIsNotActiated" ends polling for
                // good; any other error is retried one second later.
                if (ex.Message.Contains("ProductIsNotActiated")) {
                    timerInitChecker.Stop();
                }
            }
        }

        
        /// <summary>
        /// Requires wv, so it can only be used after the readiness tick has run.
        /// </summary>
        public async Task<List<LableModel>> getAllLabels()
        {
            return await WPPHelper.getAllLabels(wv);
        }

        /// <summary>
        /// The parameter carries the business flag, not visibility. It reaches the panel as the
        /// text "True" or "False".
        /// </summary>
        private void disableNonbusinessControls(bool visible)
        {
            webBrowser11.Document.InvokeScript("setisBusiness", new string[] { visible.ToString() });
        }

        /// <summary>
        /// Navigation happens only after the await, because CoreWebView2 is null until
        /// EnsureCoreWebView2Async has completed.
        /// </summary>
        public async void InitBrowser()
        {
            await initizated();

            this.webView21.CoreWebView2.Navigate("https://web.whatsapp.com/");
        }

        /// <summary>
        /// Two setups, both using profileName as the user data folder. With a proxy, a custom
        /// environment carries the proxy argument and the auth handler is attached. Without one,
        /// the folder is set through CreationProperties and the default environment is used. Either
        /// way it must run before the core exists, because the settings cannot change after that.
        /// </summary>
        private async Task initizated()
        {
            try
            {
                if(proxyModel != null)
                {
                    var environmentOptions = new CoreWebView2EnvironmentOptions(null, null, null, false, null);

                    // A Proxy_Server of "proxyhost" and a Proxy_Port of "3128" produce
                    // "--proxy-server=proxyhost:3128".
                    environmentOptions.AdditionalBrowserArguments = "--proxy-server=" + proxyModel.Proxy_Server + ":" + proxyModel.Proxy_Port;

                    // A null first argument makes WebView2 use the installed runtime.
                    var environment = await CoreWebView2Environment.CreateAsync(null, this.profileName, environmentOptions);

                    await webView21.EnsureCoreWebView2Async(environment);

                    webView21.CoreWebView2.BasicAuthenticationRequested += CoreWebView2_BasicAuthenticationRequested;
                }
                else
                {
                   webView21.CreationProperties = new Microsoft.Web.WebView2.WinForms.CoreWebView2CreationProperties();
                    webView21.CreationProperties.UserDataFolder = this.profileName;

                    await webView21.EnsureCoreWebView2Async(null);
                }
            }
            catch (Exception ex)
            {
                // On failure the error is shown and the control is left without a core.
                MessageBox.Show(ex.Message, "Error");
            }
        }

        /// <summary>
        /// Every basic-auth challenge is answered with the stored proxy credentials. The handler is
        /// only attached on the proxy path, so proxyModel is set whenever it runs.
        /// </summary>
        private void CoreWebView2_BasicAuthenticationRequested(object sender, CoreWebView2BasicAuthenticationRequestedEventArgs e)
        {

                e.Response.UserName = proxyModel.Proxy_UserName;
                e.Response.Password = proxyModel.Proxy_Password;
            
        }

        /// <summary>
        /// The send helpers are thin wrappers that other windows call; they all act through wv, the
        /// ready client.
        /// </summary>
        public async Task<bool> sendMessage(string number,string message,int interval)
        {
            return await WPPHelper.SendMessageFull(this.wv, number, interval, message, null);
        }
        public async Task<bool> sendMessagetoGroup(string number, string message, int interval,string messageId)
        {
            return await WPPHelper.SendMessageFullGroup(this.wv, number, interval, message,messageId, null);
        }

        public async Task<bool> openChatBottom(string number)
        {
            return await WPPHelper.openChatBottom(this.wv, number);
        }

        /// <summary>
        /// Used for every kind of attachment, not only video. It returns true whenever
        /// SendVideoAsync completes without throwing.
        /// </summary>
        public async Task<bool> sendSendVideo(string number, string base64string, string message, int interval, string filename, WASender.Models.ButtonHolderModel holder = null)
        {
            await WPPHelper.SendVideoAsync(this.wv, number, base64string, message, filename, holder);
            return true;
        }
        
        /// <summary>
        /// Each start or stop sets the in-memory flag, switches the panel indicator by calling a
        /// panel script, and persists the state as 1 or 0 for the next start.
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
            new SqLiteBaseRepository().setGBotRunning(ProfileId,0);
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

        private async void ReceiveLoginData(object sender, CoreWebView2WebMessageReceivedEventArgs args)
        {
            if (isBotRunning)
            {
                string incomingJson = args.WebMessageAsJson;

                IncommingMessageModel inMdl = JsonConvert.DeserializeObject<IncommingMessageModel>(incomingJson);
                if (inMdl.body != null)
                {
                    if (inMdl.from.Contains("@g.us"))
                    {
                        try
                        {
                            groupGuard.gotNewMessage(inMdl);
                        }catch(Exception ex)
                        {
                            
                        }
                    }
                    else
                    {
                         waAutoReplyForm.gotNewMessage(inMdl);
                    }
                }
            }

            if (isGroupBorRunnig)
            {
                string incomingJson2 = args.WebMessageAsJson;

                IncommingMessageModel inMdl2 = JsonConvert.DeserializeObject<IncommingMessageModel>(incomingJson2);
                inMdl2.author = inMdl2.author == null? "": inMdl2.author.Replace("@c.us", "");

                if (inMdl2.from != null)
                {
                    if (inMdl2.from.Contains("@g.us"))
                    {
                        groupGuard.gotNewMessage(inMdl2);
                    }
                }
            }
            try
            {
                string data = args.WebMessageAsJson;
                AlertTypeModel notf_model = JsonConvert.DeserializeObject<AlertTypeModel>(data);
                if (notf_model.type == "chatopen")
                {
                    // An empty result means there is no active chat, so no quick reply buttons are
                    // added.
                    string numberInDrop = await WPPHelper.getActiveChatNumber(this.wv);

                    // open the chat only if it has not dropped and  reset quick reply interface 
                    if (numberInDrop != "")
                    {
                        string customHtml = StaticScriptStore.appenFoolterMainArea;

                        // The footer area is found by the class LanviTec_weard_1. A count of 0 means
                        // the page doesn't have it yet, so it is added only once.
                        // ExecuteScriptAsync returns the count as JSON text such as "0", which
                        // Convert reads; a failed read leaves 0.
                        int isbottomAreaAdded = 0;
                        try
                        {
                            isbottomAreaAdded = Convert.ToInt32(await wv.CoreWebView2.ExecuteScriptAsync("document.querySelectorAll('.LanviTec_weard_1').length"));
                        }
                        catch (Exception ex)
                        { }

                        if (Convert.ToInt32(isbottomAreaAdded) == 0)
                        {
                            await this.wv.CoreWebView2.ExecuteScriptAsync(customHtml);
                            await this.wv.CoreWebView2.ExecuteScriptAsync(StaticScriptStore.getd3);
                            // Defines the page function that quick reply buttons call. It posts
                            // back a qr_button_clicked message carrying the reply id, and this
                            // same handler receives it.
                            await this.wv.CoreWebView2.ExecuteScriptAsync(@"function Global_ReplyButton(Id){chrome.webview.postMessage({data:Id,type:`qr_button_clicked`})}");
                        }
                        // A button is added for each stored quick reply unless one with the id
                        // reply_btn_<Id> already exists. For Id 5, the button reply_btn_5 posts
                        // {data:'5', type:'qr_button_clicked'} when clicked.
                        DataTable quickReplies = new SqLiteBaseRepository().getAllQuickReplies(this.ProfileId);

                        foreach (DataRow quickReply in quickReplies.Rows)
                        {
                            bool exist = false;
                            try
                            {
                                string r = await this.wv.CoreWebView2.ExecuteScriptAsync("document.querySelectorAll('#reply_btn_" + quickReply["Id"].ToString() + "').length");

                                if (Convert.ToInt32(r) > 0)
                                {
                                    exist = true;
                                }
                            }
                            catch (Exception ex)
                            {

                            }

                            if (!exist)
                            {
                                string scriptTosetTitle = StaticScriptStore.getButtonString(quickReply["title"].ToString(), quickReply["Id"].ToString());

                                await this.wv.CoreWebView2.ExecuteScriptAsync(scriptTosetTitle);

                                string eventAtached = "document.getElementById(\"reply_btn_" + quickReply["Id"].ToString() + "\").addEventListener(\"click\",function(){";
                                eventAtached += "     Global_ReplyButton('" + quickReply["Id"].ToString() + "'); ";
                                eventAtached += "} );";
                                await this.wv.CoreWebView2.ExecuteScriptAsync(eventAtached);
                            }
                        }
                    }
                }
                else if (notf_model.type == "qr_button_clicked")
                {
                    // The clicked reply's stored json_string becomes a broadcast model. Its
                    // recipients are replaced by the one active chat number before it is sent. A
                    // missing row makes Rows[0] throw, and the outer catch absorbs that.
                    string QrId = notf_model.data;

                    DataTable replyTomsg = new SqLiteBaseRepository().getReplyById(QrId);
                    BroadcastTransactionModel broadcastTransactionModel = JsonConvert.DeserializeObject<BroadcastTransactionModel>(replyTomsg.Rows[0]["json_string"].ToString());

                    string number = await WPPHelper.getActiveChatNumber(this.wv);
                    broadcastTransactionModel.numbers = new List<NumberStatusModel>();
                    broadcastTransactionModel.numbers.Add(new NumberStatusModel { number = number });

                    drawQuickReplyArea(broadcastTransactionModel);
                }

                else if (notf_model.type == "translateClicked")
                {
                    try
                    {
                        string translationJson = args.WebMessageAsJson;
                        MessageTranslateReceiveModel translaionMdl = JsonConvert.DeserializeObject<MessageTranslateReceiveModel>(translationJson);
                        try
                        {
                            // Source and target language codes come from the profile's translation
                            // settings, and the window opens with the message text from the page.
                            Translation translation = new Translation(translaionMdl.message, Utils.isMessageTranslation_Source_Short_code(this.ProfileId), Utils.isMessageTranslation_Target_Short_code(this.ProfileId));
                            translation.Show();
                        }
                        catch (Exception ex)
                        { }
                    }catch(Exception ex)
                    {

                    }
                }
                

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Sends one stored reply to numbers[0]. Every attachment is checked first; each missing
        /// file is reported, and the whole send is dropped if any is missing. Each attachment is
        /// then sent as a data URL, 500 ms apart. The text goes out on its own only if no
        /// attachment carried it as a caption. For example, with two attachments where only the
        /// second is flagged atachwithmainmessage, the first goes with an empty caption, the second
        /// with the message, and no separate text follows.
        /// </summary>
        public async void drawQuickReplyArea(BroadcastTransactionModel broadcastTransactionModel)
        {
            string number = broadcastTransactionModel.numbers[0].number;
            bool isSent = false;
            bool sentWithMainMessage = false;
            bool isFileMissing = false;

            // make sure every attachment is still on disk
            foreach (BroadcastAtachmentModel atachment in broadcastTransactionModel.atachments)
            {
                if (!File.Exists(atachment.filePath))
                {
                    Utils.showError(atachment.filePath + " " + Strings.Notfound, Strings.FileNotfound);
                    isFileMissing = true;
                }
            }

            if (isFileMissing)
            {
                return;
            }

            foreach (BroadcastAtachmentModel atachment in broadcastTransactionModel.atachments)
            {
                atachment.fileName = Path.GetFileName(atachment.filePath);
                byte[] fileBytes = File.ReadAllBytes(atachment.filePath);
                string base64 = Convert.ToBase64String(fileBytes);
                string extension = Path.GetExtension(atachment.filePath);
                // The MIME type comes from System.Web's extension map, but .mp4 is always forced
                // to video/mp4.
                string mimeType = System.Web.MimeMapping.GetMimeMapping(atachment.filePath);
                if (extension == ".mp4")
                {
                    mimeType = "video/mp4";
                }
                // The result has the form "data:image/png;base64," followed by the encoded file
                // bytes.
                string base64String = "data:" + mimeType + ";base64," + base64;
                // Takes the text after the last backslash, which matches fileName above for
                // Windows paths.
                string fileName = atachment.filePath.Split('\\')[atachment.filePath.Split('\\').Length - 1];

                await Task.Delay(500);

                if (extension == ".mp4")
                {
                    if (atachment.atachwithmainmessage)
                    {
                        isSent = await sendSendVideo(number, base64String, broadcastTransactionModel.message, 0, fileName, null);
                        sentWithMainMessage = true;
                    }
                    else
                    {
                        isSent = await sendSendVideo(number, base64String, "", 0, fileName, null);
                    }
                }
                else if (extension == ".ogg")
                {
                    // Only an application/octet-stream prefix is rewritten to audio/mp3; any other
                    // mapped type stays as it is.
                    base64String = base64String.Replace("data:application/octet-stream;", "data:audio/mp3;");
                    if (atachment.atachwithmainmessage)
                    {
                        isSent = await sendSendVideo(number, base64String, broadcastTransactionModel.message, 0, fileName, null);
                        sentWithMainMessage = true;
                    }
                    else
                    {
                        isSent = await sendSendVideo(number, base64String, "", 0, fileName, null);
                    }
                }
                else
                {
                    if (atachment.atachwithmainmessage)
                    {
                        isSent = await sendSendVideo(number, base64String, broadcastTransactionModel.message, 0, fileName, null);
                        sentWithMainMessage = true;
                    }
                    else
                    {
                        isSent = await sendSendVideo(number, base64String, "", 0, fileName, null);
                    }
                }
            }

            // The message goes out as plain text only when no attachment carried it, which
            // includes the case with no attachments at all.
            if (!sentWithMainMessage)
            {
                isSent = await sendMessage(number, broadcastTransactionModel.message, 0);
            }
        }

        /// <summary>
        /// Called with a finished schedule's id. It saves the status Completed together with the
        /// final model, updates the in-memory row, and stops the shared timer and the panel
        /// indicator. It then reloads both lists, and that reload starts the timer again if
        /// anything is still pending.
        /// </summary>
        public void ScheduleCompleted(string scheduleId, BroadcastTransactionModel broadcastTransactionModel)
        {
           string jsonString = JsonConvert.SerializeObject(broadcastTransactionModel);

            new SqLiteBaseRepository().updatescheduleStatus(scheduleId, Strings.Completed, jsonString);
            var schedulerow = schedules.Where(x => x.Id == scheduleId).FirstOrDefault();
            schedulerow.status = Strings.Completed;
            schedulerTimer.Stop();
            webBrowser11.Document.InvokeScript("stopSchedule");
            this.checkSchedule();
            this.checkedReminders();
        }

        public void scheduleAdded()
        {
            checkSchedule();
        }

        /// <summary>
        /// Three separate decisions. The reminder indicator goes off when there are no pending
        /// reminders, and the schedule indicator goes off when there are no pending schedules. The
        /// shared timer stops only when the reminders list exists with none pending and the
        /// schedules list also exists with none pending. Example: 0 pending reminders and 2 pending
        /// schedules turn the reminder indicator off and keep both the schedule indicator and the
        /// timer running.
        /// </summary>
        public void stoptimerifnotrequired()
        {
            bool timerRequired = true; ;
            if(reminders != null)
            {
                int remCount = reminders.Where(x => x.status == Strings.Pending).Count();
                timerRequired = remCount != 0;
            }
            
            if (timerRequired == false)
            {
                webBrowser11.Document.InvokeScript("stopReminder");
            }

            timerRequired = true;

            if (schedules != null)
            {
                int remCount = schedules.Where(x => x.status == Strings.Pending).Count();
                timerRequired = remCount != 0;

            }
            

            if (timerRequired == false)
            {
                webBrowser11.Document.InvokeScript("stopSchedule");
            }

            timerRequired = true;

            if (reminders != null)
            {
                int remCount = reminders.Where(x => x.status == Strings.Pending).Count();
                if (remCount == 0)
                {
                    if(schedules != null)
                    {
                        int scnCount = schedules.Where(x => x.status == Strings.Pending).Count();
                        timerRequired = scnCount!= 0;
                    }
                    
                }
            }
            else
            {
                // With no reminders list loaded, the timer is always kept.
                timerRequired = true;
            }

            if (timerRequired == false)
            {
                // Guarded because schedulerTimer is null until one of the start methods has run.
                try
                {
                    schedulerTimer.Stop();
                }
                catch (Exception ex) { }
            }
        }
        /// <summary>
        /// Reloads reminders from storage, starts the shared timer if any are pending, and then
        /// offers to show the reminders marked Missed with justUpdated set. The offer opens a new
        /// MyReminders that is separate from the cached window. Finally, stoptimerifnotrequired
        /// turns off whatever is no longer needed.
        /// </summary>
        public void checkedReminders()
        {
            reminders = Utils.checkReminders(ProfileId);

            int activeReminders = reminders.Where(x => x.status == Strings.Pending).Count();
            if (activeReminders > 0)
            {
                startReminderTimer();
            }

            int missedReminders = reminders.Where(x => x.status == Strings.Missed && x.justUpdated == true).Count();
            if (missedReminders > 0)
            {
                DialogResult DialogResult = MessageBox.Show(Strings.YouHave + " '"+ missedReminders +"'  "+ missedReminders + ", " + Strings.Doyouwanttosee, Strings.Alert, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                if (DialogResult == DialogResult.OK)
                {
                    MyReminders myReminders = new MyReminders(this, reminders);
                    myReminders.Show();
                }
            }

            stoptimerifnotrequired();
        }
        /// <summary>
        /// Works the same way as checkedReminders, but for schedules: reload, start the timer if
        /// any are pending, offer the missed ones, then trim the indicators and the timer.
        /// </summary>
        private void checkSchedule()
        {
            schedules = Utils.checkSchedule(ProfileId);

            int activeSchedules = schedules.Where(x => x.status == Strings.Pending).Count();
            if (activeSchedules > 0)
            {
                startScheduleTimer();
            }

            int missedSchedules = schedules.Where(x => x.status == Strings.Missed && x.justUpdated == true).Count();
            
            
            
            if (missedSchedules > 0)
            {
                DialogResult DialogResult = MessageBox.Show(Strings.YouHave + " '" + missedSchedules + "'  " + Strings.missedSchedules + ", " + Strings.Doyouwanttosee, Strings.Alert, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                if(DialogResult == DialogResult.OK)
                {
                    MySchedules mySchedules = new MySchedules(this,schedules);
                    mySchedules.Show();
                }
            }

            stoptimerifnotrequired();
        }
        /// <summary>
        /// Both start methods replace the shared timer. The old one is stopped and a new 60000 ms
        /// (one minute) timer is created, so a single tick serves both lists. They differ only in
        /// which panel indicator they switch on.
        /// </summary>
        private void startReminderTimer()
        {
            if (schedulerTimer != null)
            {
                schedulerTimer.Stop();
            }
            schedulerTimer = new System.Windows.Forms.Timer();
            schedulerTimer.Interval = 60000;
            schedulerTimer.Tick += schedulerTimer_Tick;
            webBrowser11.Document.InvokeScript("runReminder");
            schedulerTimer.Start();
        }
        private void startScheduleTimer()
        {
            if (schedulerTimer != null)
            {
                schedulerTimer.Stop();
            }
            schedulerTimer = new System.Windows.Forms.Timer();
            schedulerTimer.Interval = 60000;
            schedulerTimer.Tick += schedulerTimer_Tick;
            webBrowser11.Document.InvokeScript("runSchedule");
            schedulerTimer.Start();
        }
        
        /// <summary>
        /// Runs once a minute. The first pending schedule that is due opens a RunBroadcast window.
        /// The first pending reminder that is due opens its chat, is marked Completed in memory and
        /// in storage, and is announced with an alert; then the timer stops and checkedReminders
        /// restarts it if more are pending. Only one reminder is handled per tick, so two reminders
        /// due at the same time fire a minute apart.
        /// </summary>
        private async void schedulerTimer_Tick(object sender, EventArgs e)
        {
            var currentschedule = schedules.Where(x => x.scheduleDatetime <= DateTime.Now && x.status == Strings.Pending).FirstOrDefault();

            if (currentschedule != null)
            {
                RunBroadcast runBroadcast = new RunBroadcast(currentschedule.broadcastTransactionModel, this, currentschedule.Id, false);
                runBroadcast.Show();
            }

            var currentReminder = reminders.Where(x => x.reminderDatetime <= DateTime.Now && x.status == Strings.Pending).FirstOrDefault();
            if (currentReminder != null)
            {
                bool res = await WPPHelper.openChatBottom(this.wv, currentReminder.ReminderforID);

                currentReminder.status = Strings.Completed;
                new SqLiteBaseRepository().updateReminderStatus(currentReminder.Id, Strings.Completed);

                webBrowser11.Document.InvokeScript("stopReminder");
                schedulerTimer.Stop();
                Utils.showAlert(Strings.Reminder + " -" + currentReminder.name, Alert.enmType.Info,false, Strings.For+ "- " + currentReminder.ReminderforText);
                

                this.checkedReminders();

            }
        }

        /// <summary>
        /// Tool windows call these when they close, so the next panel click creates a fresh window
        /// instead of reusing the closed one.
        /// </summary>
        public void newBroadcastClosed()
        {
            this.newBroadcast = null;
        }
        public void groupGuardClosed()
        {
            this.groupGuard = null;
        }
        public void mySchedulesClosed()
        {
            this.mySchedules = null;
        }
        public void myRemindersClosed()
        {
            this.myReminders = null;
        }
        public void groupsJoinerClosed()
        {
            this.groupsJoiner = null;
        }
        public void quickRepliesClosed()
        {
            this.quickReplies = null;
        }
        public void groupDestroyerClosed()
        {
            this.groupDestroyer= null;
        }
        public void groupManegementClosed()
        {
            this.groupManagement = null;
        }
        public void blurSettingsClosed()
        {
            this.blurSettings = null;
        }
        public void whatsAppLinkGeneratorClosed()
        {
            this.whatsAppLinkGenerator = null;
        }
        public void sendMessageTranslationClosing()
        {
            this.messageTranslation = null;
        }
        public void sendDirectMessageClosed()
        {
            this.sendDirectMessage = null;
        }
        public void dataExtractorClosed()
        {
            this.dataExtractor = null;
        }
        public void numberFilterClosed()
        {
            this.numberFilter = null;
        }
        public void filterLabelClosed()
        {
            this.filterLabel = null;
        }
        public void messageSignetureClosed()
        {
            this.messageSignature = null;
        }
    }
}
