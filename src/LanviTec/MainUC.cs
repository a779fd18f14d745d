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
        /// Key for the session row, quick replies, schedules, reminders and per-profile settings in
        /// storage.
        /// Key for every per-profile repository lookup and update in this control.
        /// </summary>
        public string ProfileId;
        
        /// <summary>
        /// Polls page readiness once a second; it is stopped as soon as the client is ready, or
        /// when the activation error is reported.
        /// One-second poll created by checkinitBroswe; it stops once the client reports ready or
        /// the activation error appears.
        /// </summary>
        private System.Windows.Forms.Timer timerInitChecker;
   
        /// <summary>
        /// Bot flags live in memory and are mirrored to the session row by startBot/stopBot and
        /// startGBot/stopGBot, so DocumentCompleted can restore them on the next start.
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
        /// Guards the WebMessageReceived subscription. Timer ticks can overlap while an await is
        /// pending, and subscribing twice would deliver every page message twice.
        /// Set once in the init tick, so WebMessageReceived gets ReceiveLoginData only once.
        /// </summary>
        private bool isReceiveLoginDataReqistered = false;

        /// <summary>
        /// Tool windows are created on first click and reused until their close callback sets the
        /// field back to null.
        /// This and the tool-window fields below are created on the first side-panel click and
        /// reused by later clicks.
        /// </summary>
        WaAutoReplyForm waAutoReplyForm;
        GroupGuard groupGuard;
        private BlurSettings blurSettings;
        private WhatsAppLinkGenerator whatsAppLinkGenerator;

        private SendDirectMessage sendDirectMessage;
        /// <summary>
        /// Filled by checkSchedule and checkedReminders from Utils; both lists stay null until the
        /// panel has finished loading and a session row exists.
        /// Last list returned by Utils.checkSchedule; items are matched on their status string
        /// against Strings.Pending, Running, Completed and Missed.
        /// </summary>
        private List<ScheduleModel> schedules;
        /// <summary>
        /// Last list returned by Utils.checkReminders, with the same status-string convention as
        /// schedules.
        /// </summary>
        private List<ReminderModel> reminders;

        /// <summary>
        /// Read-only views of the bot flags for other windows.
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
        /// When non-null, WebView2 traffic goes through this proxy and its username and password
        /// answer basic-auth challenges.
        /// </summary>
        ProxyModel proxyModel;

        /// <summary>
        /// Startup order: the folder must exist before InitBrowser uses it as the user data folder.
        /// InitBrowser is async void, so it returns at its first await and the readiness timer
        /// starts alongside it. A folder error is shown, but loading still goes on.
        /// Load order matters: the folder must exist and profileName must hold its path before
        /// InitBrowser hands it to WebView2 as the user-data folder.
        /// </summary>
        private void MainUC_Load(object sender, EventArgs e)
        {
           
            try
            {
                string profilesFolderPath = Config.GetProfilesFolderPath();

                // For a profiles folder "Profiles" and ProfileId "7", the path becomes
                // "Profiles\7".
                // For a ProfileId of 7 this gives "<profiles folder>\7".
                profileName = profilesFolderPath + "\\" + ProfileId;

                if (!Directory.Exists(profileName))
                {
                    Directory.CreateDirectory(profileName);
                }
            }catch(Exception ex)
            {
                MessageBox.Show(ex.Message, ex.Message);
            }

            // InitBrowser is async void and is not awaited, so the poll below can tick before
            // CoreWebView2 exists; the tick's catch absorbs those early failures and it retries a
            // second later.
            InitBrowser();
            
            checkinitBroswe();
            // Keeps script errors in the local side panel from raising dialogs.
            webBrowser11.ScriptErrorsSuppressed = true;
        }

        /// <summary>
        /// Signature handling: the signature is enabled only when the setting is on and the stored
        /// text is not empty; in every other case it is disabled. It uses wv, which is set by the
        /// readiness tick before LoadDocument calls this.
        /// Signature state comes from Utils: enabled with non-empty text calls
        /// enableMessageSigneture with that text; enabled with empty text, or disabled, calls
        /// disableMessageSigneture. It is async void, so callers do not wait for it.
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
        /// Toggles translate links with a style element whose id is message_translation_disabled
        /// and which hides .translateMsg. Disabling appends that element unless it is there already;
        /// enabling removes it. If the element is absent, getElementById returns null and the
        /// removal fails inside the page without affecting this method.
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
                string remoteCssScript = "if(!document.getElementById('message_translation_disabled'))document.head.insertAdjacentHTML('beforeend', `<style id=\"message_translation_disabled\">.translateMsg{ display:none !important }</style>`)";
                webView21.ExecuteScriptAsync(remoteCssScript);
            }
        }
       
        /// <summary>
        /// Each call passes [elementId, label] to the panel's changeButtonText function, using the
        /// current Strings resources. Menu headers such as btnChatFilters, btnGroupUtilities and
        /// btnTools also get "..." appended; for example, a ChatFilters text of "Chat filters"
        /// shows as "Chat filters...".
        /// Calls changeButtonText(id, text) and changeJsonValue(key, text), which the panel page
        /// defines, to put localized labels on each button; group buttons get a trailing "...".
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
            // The reminder status labels become, for example, Strings.Reminders + "-" +
            // Strings.Stopped + "!".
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

        /// <summary>
        /// Polls once per second until the client page reports it is initialized.
        /// </summary>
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
        /// The parameter carries the business flag, not visibility. It reaches the panel as the
        /// text "True" or "False".
        /// </summary>
        private void disableNonbusinessControls(bool isBusiness)
        {
            webBrowser11.Document.InvokeScript("setisBusiness", new string[] { isBusiness.ToString() });
        }

        /// <summary>
        /// Two setups, both using profileName as the user data folder. With a proxy, a custom
        /// environment carries the proxy argument and the auth handler is attached. Without one,
        /// the folder is set through CreationProperties and the default environment is used. Either
        /// way it must run before the core exists, because the settings cannot change after that.
        /// Both branches use profileName as the user-data folder, so each profile keeps its own
        /// cookies and login. With a proxy, host "proxy.local" and port "3128" give the argument
        /// "--proxy-server=proxy.local:3128". Any failure is shown in a message box and not
        /// rethrown.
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

                    // Subscribed only in the proxy branch, so the handler always has a non-null
                    // proxyModel.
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
                MessageBox.Show(ex.Message, Strings.Error);
            }
        }

        /// <summary>
        /// Every basic-auth challenge is answered with the stored proxy credentials. The handler is
        /// only attached on the proxy path, so proxyModel is set whenever it runs.
        /// Answers every basic-auth challenge in this WebView2 with the stored proxy credentials.
        /// </summary>
        private void CoreWebView2_BasicAuthenticationRequested(object sender, CoreWebView2BasicAuthenticationRequestedEventArgs e)
        {

                e.Response.UserName = proxyModel.Proxy_UserName;
                e.Response.Password = proxyModel.Proxy_Password;
            
        }

        /// <summary>
        /// Each start or stop sets the in-memory flag, switches the panel indicator by calling a
        /// panel script, and persists the state as 1 or 0 for the next start.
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

        /// <summary>
        /// Called with a finished schedule's id. It saves the status Completed together with the
        /// final model, updates the in-memory row, and stops the shared timer and the panel
        /// indicator. It then reloads both lists, and that reload starts the timer again if
        /// anything is still pending.
        /// Marks a schedule as done: it saves the Completed status and the final transaction JSON,
        /// updates the in-memory item, stops the timer and indicator, then reloads both lists,
        /// which restarts the timer if anything is still pending. An Id missing from schedules
        /// makes FirstOrDefault return null and the status assignment throws.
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

        /// <summary>
        /// Reloads schedules after one is added, so the timer and panel indicator start if it is
        /// pending.
        /// </summary>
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
        /// Null lists are skipped. Each panel indicator stops once its own list has no pending
        /// item, but the shared timer stops only when both lists are loaded and neither has a
        /// pending item. If the timer was never created, Stop throws and the empty catch absorbs
        /// it.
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
                int scheduleCount = schedules.Where(x => x.status == Strings.Pending).Count();
                timerRequired = scheduleCount != 0;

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
        /// Reloads reminders, starts the shared timer if any is pending, and offers to open the
        /// list when some have status Missed with justUpdated set.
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
                DialogResult DialogResult = MessageBox.Show(Strings.YouHave + " '"+ missedReminders +"'  "+ Strings.missedReminders + ", " + Strings.Doyouwanttosee, Strings.Alert, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                if (DialogResult == DialogResult.OK)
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
        /// Works the same way as checkedReminders, but for schedules: reload, start the timer if
        /// any are pending, offer the missed ones, then trim the indicators and the timer.
        /// Same pattern for schedules: reload, start the timer if anything is pending, offer to
        /// show newly missed items, then stop what is idle.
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
                    // Local variable hiding the mySchedules field; this window is not cached
                    // either.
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
        /// Creates a new 60-second timer in the shared field, turns on the panel's reminder
        /// indicator, then starts ticking.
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
        /// <summary>
        /// Same as startReminderTimer, but switches on the schedule indicator.
        /// </summary>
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
    }
}
