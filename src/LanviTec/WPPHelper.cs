/*
 * Drives a WhatsApp Web page hosted in a WinForms WebView2 control by building JavaScript that
 * calls the page's injected WPP and WAPI objects. It sends text, buttons, media, lists, contacts
 * and locations, manages groups, and reads chats, contacts, labels and number statuses. Most
 * readers create a named array on window and start a WAPI call that pushes its answer into that
 * array. They then poll the array's length with ExecuteScriptAsync and deserialize its JSON with
 * Newtonsoft.Json. Because these arrays and the static fields are shared, two overlapping calls of
 * the same reader reset and read the same array. InjectWapi or another loader must have put WPP
 * and WAPI on the page first, which isWPPinjected checks.
 */
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WASender.enums;
using WASender.Models;

namespace LanviTec
{
    public class WPPHelper
    {
        public static bool isProductActivated = true;

        /// <summary>
        /// Set once isListReady has seen the page report readiness, so later calls return at once;
        /// nothing in this class resets it.
        /// </summary>
        public static bool isReadynesschecked = false;

        /// <summary>
        /// Holds the text of the last failed join reported by JoinGroupAsync, which clears it at
        /// the start of every join; it stays empty when no answer came back.
        /// </summary>
        public static string GroupJoinFaildReson = "";

        public static void CheckExecutingAssembly()
        {
        }

        /// <summary>
        /// Returns 1 when the page reports the number exists, 0 for any other answer, and 3 when no
        /// answer arrives in about 11.5 seconds or reading it throws.
        /// </summary>
        public static async Task<int> validateNumberInt(WebView2 webView21,string number)
        {
            CheckExecutingAssembly();
            int retryCount = 0;
            // Reset the shared result array first, so a stale answer from an earlier check is not
            // taken as this number's answer.
            string exJS = "window.IsNumberExistModel=[];";
            await webView21.ExecuteScriptAsync(exJS);
            
            // JsString turns the number into a quoted, escaped JavaScript string literal, so
            // quotes in the input cannot break the script.
            exJS = "window.WAPI.validateNumberInt(" + JsString(number) + ",window.IsNumberExistModel)";
             await webView21.ExecuteScriptAsync(exJS);

            
            exJS = "window.IsNumberExistModel.length";
            string  totalDone = "0";
            // ExecuteScriptAsync returns its result as JSON, so the length comes back as text such
            // as "0" and is converted below.
            await Task.Delay(500);
            totalDone= await webView21.ExecuteScriptAsync(exJS);
            while (Convert.ToInt32(totalDone)==0)
            {

                // Retry trace: retryCount climbs by one per one-second wait; when it reaches 11
                // the loop forces totalDone to "1" to exit, and the check below returns 3.
                if(retryCount > 10)
                {
                    totalDone = "1";
                }

                else{
                    await Task.Delay(1000);
                    retryCount++;
                    totalDone = await webView21.ExecuteScriptAsync(exJS);
                }
               
            }
            if(retryCount > 10) return  3;
            string result ="";
            
            try
            {
                exJS = "window.IsNumberExistModel[0]";

                while (result =="")
                {
                    result= await webView21.ExecuteScriptAsync(exJS);
                }

              
            }
            catch (Exception)
            {
                return 3;
            }
            
            
            // The element comes back as JSON, so a boolean true reads as the bare text true;
            // strings, false and null all fall to 0.
            if (result == "true")
            {
                return 1;
            }
            else
            {
                return 0;
            }

            

        }

        /// <summary>
        /// Treats the page as logged in when the element with id 'side' is in the document body;
        /// any script or parse failure yields false.
        /// </summary>
        public static async Task<bool> isWaInited(WebView2 webView21)
        {
            CheckExecutingAssembly();
            bool result = false;

            try
            {
                string sideShown =  await webView21.ExecuteScriptAsync("document.body.contains(document.getElementById('side'))");

                // bool.Parse accepts the JSON text true or false; anything else throws and leaves
                // result false.
                result= bool.Parse(sideShown);
            }
            catch (Exception ex)
            {

               
            }

            return result;
        }

        /// <summary>
        /// Clears the signature by passing an empty template literal to WAPI.setSigniture; true
        /// means only that the script call did not throw.
        /// </summary>
        public static async Task<bool> disableMessageSigneture(WebView2 webView21)
        {
            CheckExecutingAssembly();
            try
            {
                await webView21.ExecuteScriptAsync("WAPI.setSigniture(``)");
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            

        }

        /// <summary>
        /// Sets the signature text, waits half a second, then turns signatures on; the two calls
        /// run in this order so the text is in place before enabling.
        /// </summary>
        public static async Task<bool> enableMessageSigneture(WebView2 webView21, string signetureMessage)
        {
            CheckExecutingAssembly();
            try
            {
                await webView21.ExecuteScriptAsync("WAPI.setSigniture(" + JsString(signetureMessage) + ")");
                await Task.Delay(500);
                await webView21.ExecuteScriptAsync("window.WAPI.enableMessageSigneture()");
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        public static async Task<string> getActiveChatNumber(WebView2 webView21)
        {
            CheckExecutingAssembly();

            try
            {
                string chatId = await webView21.ExecuteScriptAsync("WPP.chat.getActiveChat().__x_id._serialized");
                // Group ids carry the @g.us suffix; these return "" so callers only get one-to-one
                // chat numbers.
                if(chatId.Contains("@g.us"))
                {
                    return "";
                }

                chatId= chatId.Replace("@c.us","").Replace("\"","");
                return chatId;
                
                
            }
            catch (Exception ex)
            {
                return "";
            }
        }


        /// <summary>
        /// Loads details of all groups into window.__groups and reads them back, fetching in slices
        /// of 100 when the list is larger than 100.
        /// </summary>
        public static async Task<List<GroupsDetailsModel>> getAllGroupsDetails(WebView2 webView21)
        {
            CheckExecutingAssembly();
            List<GroupsDetailsModel> modelList = new List<GroupsDetailsModel>();
            string exJS = "window.__groups = [];";
            await webView21.ExecuteScriptAsync(exJS);
            // The pause gives the reset array time to take effect before the loader starts pushing
            // into it.
            await Task.Delay(500);

            string result = "";
            exJS = "window.WAPI.getAllGroupsDetails(window.__groups )";
            try
            {
                await webView21.ExecuteScriptAsync(exJS);
            }
            catch (Exception ex)
            {


            }
            exJS = "window.__groups.length";
            string totalDone = "0";
            int attempts = 0;
            // Thread.Sleep blocks the calling thread for the half second, unlike the Task.Delay
            // waits elsewhere.
            Thread.Sleep(500);
            // Polls at most 11 times, half a second apart; on the fifth empty poll the loader is
            // started again in case the first call did not fill the array.
            while (attempts<=10 && Convert.ToInt32(totalDone) == 0)
            {
                exJS = "window.__groups.length";
                totalDone = await webView21.ExecuteScriptAsync(exJS);

                await Task.Delay(500);
                attempts++;
                if (attempts == 5)
                {
                    exJS = "window.WAPI.getAllGroupsDetails(window.__groups )";
                    try
                    {
                        await webView21.ExecuteScriptAsync(exJS);
                    }
                    catch (Exception ex)
                    {


                    }
                }
            }


            // Large lists are read in slices, each returned as its own JSON array; a small list is
            // read in one call.
            if (Convert.ToInt32(totalDone) > 100)
            {
                int batchSize = 100; int offset = 0;
                

                while (offset < Convert.ToInt32(totalDone))
                {
                    // For 250 groups this reads slice(0,100), slice(100,200) and slice(200,300),
                    // the last returning the final 50.
                    exJS = "window.__groups.slice("+ offset + "," +(offset+batchSize)+ ")";

                    offset = offset + batchSize;

                    result = await webView21.ExecuteScriptAsync(exJS);
                    if (result != "")
                    {
                        var model = JsonConvert.DeserializeObject<List<GroupsDetailsModel>>(result);
                        modelList.AddRange(model);
                    }
                }
            }

            else
            {
                exJS = "window.__groups";
                result = await webView21.ExecuteScriptAsync(exJS);
                if (result != "")
                {
                    // On this path the deserialized list replaces the empty one rather than being
                    // appended to it.
                    modelList = JsonConvert.DeserializeObject<List<GroupsDetailsModel>>(result);
                }
            }
            return modelList;
        }

        /// <summary>
        /// Same polling and slicing as getAllGroupsDetails but calls getAllGroupsCustom and maps to
        /// WAPI_GroupModel; any exception is swallowed and the groups gathered so far are returned.
        /// </summary>
        public static async Task<List<WAPI_GroupModel>> getMyGroups(WebView2 webView21)
        {
            CheckExecutingAssembly();
            List<WAPI_GroupModel> modelList = new List<WAPI_GroupModel>();

            try
            {
                string exJS = "window.__groups = [];";
                await webView21.ExecuteScriptAsync(exJS);
                await Task.Delay(500);

                string result = "";
                exJS = "window.WAPI.getAllGroupsCustom(window.__groups )";
                try
                {
                     await webView21.ExecuteScriptAsync(exJS);
                }
                catch (Exception ex)
                {


                }
                exJS = "window.__groups.length";
                string totalDone = "0";
                int attempts = 0;
                Thread.Sleep(500);
                while (attempts<=10 && Convert.ToInt32(totalDone) == 0)
                {
                    exJS = "window.__groups.length";
                    totalDone = await webView21.ExecuteScriptAsync(exJS);

                    await Task.Delay(500);
                    attempts++;
                    if(attempts  == 5)
                    {
                        exJS = "window.WAPI.getAllGroupsCustom(window.__groups )";
                        try
                        {
                            await webView21.ExecuteScriptAsync(exJS);
                        }
                        catch (Exception ex)
                        {


                        }
                    }
                }


                if (Convert.ToInt32(totalDone) > 100)
                {
                    int batchSize = 100; int offset = 0;


                    while (offset < Convert.ToInt32(totalDone))
                    {
                        exJS = "window.__groups.slice(" + offset + "," + (offset + batchSize) + ")";

                        offset = offset + batchSize;

                        result = await webView21.ExecuteScriptAsync(exJS);
                        if (result != "")
                        {
                            var model = JsonConvert.DeserializeObject<List<WAPI_GroupModel>>(result);
                            modelList.AddRange(model);
                        }
                    }
                }

                else
                {
                    exJS = "window.__groups";
                    result = await webView21.ExecuteScriptAsync(exJS);
                    if (result != "")
                    {
                        modelList = JsonConvert.DeserializeObject<List<WAPI_GroupModel>>(result);
                    }
                }
            }
            catch (Exception ex)
            {


            }
            return modelList;
        }

        /// <summary>
        /// Registers a page listener that forwards each incoming message not sent by this account
        /// to the host through chrome.webview.postMessage, where the WebView2 WebMessageReceived
        /// event can pick it up.
        /// </summary>
        public static void onNewMessage(WebView2 webView21)
        {

            string exJS = "WPP.on('chat.new_message', (msg) => { if(msg.__x_id.fromMe==false) {console.log('poll selected');chrome.webview.postMessage(msg)};});";

            // Invoke runs the script call on the control's UI thread, which WebView2 requires; the
            // async lambda returns at its first await, so Invoke does not wait for the script to
            // finish.
            webView21.Invoke(new System.Windows.Forms.MethodInvoker(async () =>
            {
                await webView21.ExecuteScriptAsync(exJS);
            }));
            
        }

        /// <summary>
        /// Asks the page for a group's spam percentage and returns the first entry it pushes into
        /// window._SpamPersentageModel.
        /// </summary>
        public static async Task<Models.SpamPersentageModel> calculateSpam(string GroupId, WebView2 webView21)
        {
            CheckExecutingAssembly();
            List<Models.SpamPersentageModel> members = new List<Models.SpamPersentageModel>();

            string exJS = "window._SpamPersentageModel = [];";
            await webView21.ExecuteScriptAsync(exJS);

            exJS = "window.WAPI.GetSpamPersentage(" + JsString(GroupId) + ",window._SpamPersentageModel)";
            await webView21.ExecuteScriptAsync(exJS);

            exJS = "window._SpamPersentageModel.length";
            string totalDone = "0";
            await Task.Delay(500);
            int attempts = 0;
            // This loop has no attempt limit; it ends only once the array is non-empty, and
            // attempts is counted but never checked.
            while (Convert.ToInt32(totalDone) == 0)
            {
                totalDone = await webView21.ExecuteScriptAsync(exJS);
                if (Convert.ToInt32(totalDone) == 0)
                {
                    await Task.Delay(500);
                    attempts = attempts + 1;
                }
            }
            string result = "";
            try
            {
                 // Reads through CoreWebView2 directly; a failure leaves result empty and the list
                 // stays empty.
                 result = await webView21.CoreWebView2.ExecuteScriptAsync("window._SpamPersentageModel");
            }
            catch (Exception ex)
            {


            }
            if (result != "")
            {
                try
                {
                    members = JsonConvert.DeserializeObject<List<Models.SpamPersentageModel>>(result);
                }
                catch (Exception ex)
                {


                }

            }

            // Callers get the first entry only, so the page is expected to push exactly one result
            // per group.
            return members[0];
        }

        /// <summary>
        /// Waits until the page reports its chat list is ready, at most once per process because of
        /// isReadynesschecked, and always returns "done".
        /// </summary>
        public static async Task<string> isListReady(WebView2 webView21)
        {
            CheckExecutingAssembly();

            if (!isReadynesschecked)
            {
                string exJS = "window._isready=[]";
                try
                {
                    await webView21.ExecuteScriptAsync(exJS);
                    await Task.Delay(500);
                }
                catch (Exception ex)
                {


                }
                

                // _isready is resolved as a global, which is the same array as window._isready set
                // just above.
                exJS = "window.WAPI.isListReady(_isready);";
                await webView21.ExecuteScriptAsync(exJS);
               await Task.Delay(500);
                string totalDone = "0";
                exJS = "window._isready.length";
                // No attempt limit: each pass reads the length, waits half a second and asks
                // again, until the page pushes something.
                while (Convert.ToInt32(totalDone)== 0)
                {
                    totalDone = await webView21.ExecuteScriptAsync(exJS);
                    await Task.Delay(500);
                    exJS = "window.WAPI.isListReady(_isready);";
                    await webView21.ExecuteScriptAsync(exJS);

                    exJS = "window._isready.length";
                }

                isReadynesschecked = true;
            }
            return "done";
        }

        /// <summary>
        /// Registers a listener that posts {'type':'chatopen'} to the host whenever the active chat
        /// changes, marshalled onto the UI thread like onNewMessage.
        /// </summary>
        public static void onChatOpen(WebView2 webView21)
        {
            CheckExecutingAssembly();
            string exJS = "WPP.on('chat.active_chat', (msg) => {console.log('poll selected');chrome.webview.postMessage({'type':'chatopen'});});";

            webView21.Invoke(new System.Windows.Forms.MethodInvoker(async () =>
            {
                await webView21.ExecuteScriptAsync(exJS);
            }));
        }

        /// <summary>
        /// Leaves the group through WPP.group.leave, the same call groupExit makes; the result is
        /// true once the script call returns.
        /// </summary>
        public  static async Task<bool> leaveGroup(string GroupId, WebView2 webView21)
        {
            var exe = "WPP.group.leave(" + JsString(GroupId) + ")";
            await webView21.ExecuteScriptAsync(exe);
            return true;
        }

        public static async Task<bool> removeParticipants(string GroupId, string ParticipantNumber, WebView2 webView21)
        {
            CheckExecutingAssembly();
            string participant = ParticipantNumber.EndsWith("@lid") ? ParticipantNumber : ParticipantNumber + "@c.us";
            // The participant is wrapped in a one-element JavaScript array.
            string exJS = "WPP.group.removeParticipants(" + JsString(GroupId) + ", [" + JsString(participant) + "]);";
            await webView21.ExecuteScriptAsync(exJS);
            return true;
        }

        /// <summary>
        /// Deletes the chat for the given id through WPP.chat.delete; true only means the script
        /// call returned.
        /// </summary>
        public static async Task<bool> groupDelete(string GroupId, WebView2 webView21)
        {
            CheckExecutingAssembly();
            string exJS = " WPP.chat.delete(" + JsString(GroupId) + ")";
            await webView21.ExecuteScriptAsync(exJS);
            return true;
        }

        public static async Task<bool> groupExit(string GroupId, WebView2 webView21)
        {
            CheckExecutingAssembly();
            string exJS = " WPP.group.leave(" + JsString(GroupId) + ")";
            await webView21.ExecuteScriptAsync(exJS);
            return true;
        }

        /// <summary>
        /// Reads member ids of a group as strings into window.members, giving up after six empty
        /// polls half a second apart.
        /// </summary>
        public static async Task<List<String>> GetGroupMembers(WAPI_GroupModel groupModel, WebView2 webView21)
        {
            CheckExecutingAssembly();
            List<string> members = new List<string>();
            string exJS = "window.members = [];";
            await webView21.ExecuteScriptAsync(exJS);

            exJS = "window.WAPI.getGroupMembes(" + JsString(groupModel.GroupId) + ",window.members)";
            await webView21.ExecuteScriptAsync(exJS);

            exJS = "window.members.length";
            string totalDone = "0";
            await Task.Delay(500);
            int attempts = 0;
            while (Convert.ToInt32(totalDone) == 0)
            {
                // attempts reaches 6 after six empty polls, about three seconds, and the loop
                // breaks; an empty array then deserializes to an empty list.
                if(attempts > 5)
                {
                    break;
                }
                totalDone = await webView21.ExecuteScriptAsync(exJS);
                if (Convert.ToInt32(totalDone) == 0)
                {
                    await Task.Delay(500);
                    attempts = attempts + 1;
                }
            }
            string result = "";
            try
            {
                result = await webView21.CoreWebView2.ExecuteScriptAsync("window.members");
            }
            catch (Exception ex)
            {


            }
            if (result != "")
            {
                members = JsonConvert.DeserializeObject<List<string>>(result);
            }
            return members;
        }


        /// <summary>
        /// Loads chats tagged with the named label into window.chatByLebel and returns them, or an
        /// empty list if the JSON cannot be read.
        /// </summary>
        public static async Task<List<WAPI_ContactModel>> getAlChatsWithLabel(WebView2 webView21, string LableName)
        {
            CheckExecutingAssembly();
            List<WAPI_ContactModel> WAPI_ContactModelList = new List<WAPI_ContactModel>();
            string exJS = "window.chatByLebel = [];";
            await webView21.ExecuteScriptAsync(exJS);

            exJS = "WAPI.getAllChatsByLabelCustom(" + JsString(LableName) + ",window.chatByLebel);";
            await webView21.ExecuteScriptAsync(exJS);

            exJS = "window.chatByLebel.length";
            string totalDone = "0";
            await Task.Delay(500);
            int attempts = 0;
            while (Convert.ToInt32(totalDone) == 0)
            {
                // Up to eight polls are made, one per pass with attempts 0 to 7, before the break.
                if (attempts > 7)
                {
                    break;
                }
                totalDone = await webView21.ExecuteScriptAsync(exJS);
                await Task.Delay(500);
                attempts = attempts + 1;
            }
            string result = await webView21.CoreWebView2.ExecuteScriptAsync("window.chatByLebel");
            try
            {
                WAPI_ContactModelList = JsonConvert.DeserializeObject<List<WAPI_ContactModel>>(result);
            }
            catch (Exception)
            {
            }
            return WAPI_ContactModelList;
        }

        /// <summary>
        /// Like validateNumberInt but reads the numberExists field of the first result, and its
        /// polling never gives up.
        /// </summary>
        public static async Task<int> validateNumberThreeInt(WebView2 webView21, string number)
        {
            CheckExecutingAssembly();
            string exJS = "window.IsNumberExistModel=[];";
            await webView21.ExecuteScriptAsync(exJS);

            exJS = "window.WAPI.checkNumberStatus3(" + JsString(number) + ",window.IsNumberExistModel)";
            await webView21.ExecuteScriptAsync(exJS);


            exJS = "window.IsNumberExistModel.length";
            string totalDone = "0";
            await Task.Delay(500);
            totalDone = await webView21.ExecuteScriptAsync(exJS);
            // One-second polls with no limit; the method only returns once the page pushes a
            // status.
            while (Convert.ToInt32(totalDone) == 0)
            {
                await Task.Delay(1000);
                totalDone = await webView21.ExecuteScriptAsync(exJS);
            }

            string result = "";

            try
            {
                exJS = "window.IsNumberExistModel[0].numberExists";

                result = await webView21.ExecuteScriptAsync(exJS);
            }
            catch (Exception)
            {
                return 3;
            }

            if (result == "true")
            {
                return 1;
            }
            else
            {
                return 0;
            }



        }

        /// <summary>
        /// Returns the first value pushed by queryExistsCustom with its quotes stripped, falling
        /// back to the input number if reading fails.
        /// </summary>
        public static async Task<string> queryExists(WebView2 webView21, string number)
         {
             CheckExecutingAssembly();
             string exJS = "window.QueryExistModel=[];";
             await webView21.ExecuteScriptAsync(exJS);

             // QueryExistModel is resolved as a global, the same array as window.QueryExistModel.
             exJS = "window.WAPI.queryExistsCustom(" + JsString(number) + ",QueryExistModel)";
             await webView21.ExecuteScriptAsync(exJS);


             exJS = "window.QueryExistModel.length";
             string totalDone = "0";
             await Task.Delay(500);
             totalDone = await webView21.ExecuteScriptAsync(exJS);
             // One-second polls with no limit, as in validateNumberThreeInt.
             while (Convert.ToInt32(totalDone) == 0)
             {
                 await Task.Delay(1000);
                 totalDone = await webView21.ExecuteScriptAsync(exJS);
             }

             string result = "";

             try
             {

                 while (result == "")
                 {
                     exJS = "window.QueryExistModel[0]";

                     result = await webView21.ExecuteScriptAsync(exJS);
                 }

               
             }
             catch (Exception)
             {
                 
                 return number;
             }

             if (result == "")
             {
                 return number;
             }
             else
             {
                // Stripping quotes turns the JSON string result into plain text; for a non-string
                // value only quote characters are removed.
                result= result.Replace("\"", "");
                 return result;
             }



         }

        /// <summary>
        /// Marks the group chat read, waits half a second, then sends through
        /// SendDirectMessageAsyncGroup, passing the quote id and button holder along.
        /// </summary>
        public static async Task<bool> SendMessageFullGroup(WebView2 webView21, string number,int interval, string message, string messageId = null, ButtonHolderModel holder=null)
        {
            CheckExecutingAssembly();
            await markIsReadGroup(webView21,number);
            await Task.Delay(500);
            bool tagAll = false;

            // Only the exact spellings @everyone and @EVERYONE are detected; they are removed from
            // the text and replaced by the tagAll flag.
            if (message.Contains("@everyone") || message.Contains("@EVERYONE"))
            {
                tagAll = true;
                message = message.Replace("@everyone", "").Replace("@EVERYONE", "");
            }

            await SendDirectMessageAsyncGroup(webView21, number, message, messageId, tagAll,holder);
            return true;

        }

        /// <summary>
        /// Marks the chat read, pauses half a second, then sends the text with the optional buttons
        /// through SendDirectMessageAsync.
        /// </summary>
        public static async Task<bool> SendMessageFull(WebView2 webView21, string number, int interval, string message,List<ButtonHolderModel> buttonsModel = null)
        {
            CheckExecutingAssembly();
            await markIsRead(webView21,number);
            await Task.Delay(500);
            await SendDirectMessageAsync(webView21, number, message, buttonsModel);
            return true;

        }

        /// <summary>
        /// Shows typing in the group for interval milliseconds and waits the same time, so a send
        /// that follows starts after the typing period.
        /// </summary>
        public static async Task<bool> markIsComposingGroup(WebView2 webView21, string GroupId, int interval)
        {
            CheckExecutingAssembly();
            await webView21.ExecuteScriptAsync("WPP.chat.markIsComposing(" + JsString(GroupId) + ", " + interval + ");");
            await Task.Delay(interval);
            return true;
        }
        
        /// <summary>
        /// Deletes one message in the chat, passing the message id as a one-element array plus two
        /// true flags to WPP.chat.deleteMessage.
        /// </summary>
        public static async Task<bool> deleteMessage(WebView2 webView21, string groupId,string messageId)
        {
            CheckExecutingAssembly();
            await webView21.ExecuteScriptAsync("WPP.chat.deleteMessage(" + JsString(groupId) + ",[" + JsString(messageId) + "],true, true)");
            await Task.Delay(200);
            return true;
        }

        public static async Task<bool> removeUser(WebView2 webView21, string groupId, string number)
        {
            CheckExecutingAssembly();
            string participant = number.EndsWith("@lid", StringComparison.OrdinalIgnoreCase) ? number: number + "@c.us";
            string extjs = "WPP.group.removeParticipants(" + JsString(groupId) + ", " + JsString(participant) + ");";
            await webView21.ExecuteScriptAsync(extjs);
            await Task.Delay(200);
            return true;
        }
        
        /// <summary>
        /// Incremented on every isGroupAdmin call to give each call its own page array name.
        /// </summary>
        private static int isGroupAdminCalls = 0;

        public static async Task<bool> isGroupAdmin(WebView2 webView21, string groupId, string number)
        {
            CheckExecutingAssembly();
            // one array per call, as messages may be checked at the same time
            string array = "window._isGroupAdmin" + (++isGroupAdminCalls);
            // The array is created and filled in one script so WAPI.isGroupAdmin writes into the
            // array named for this call.
            await webView21.ExecuteScriptAsync(array + "=[];WAPI.isGroupAdmin(" + JsString(groupId) + "," + JsString(number) + "," + array + ")");
            string result = "[]";
            // Up to 20 reads a quarter second apart, about five seconds; an empty array reads back
            // as the JSON text [].
            for (int i = 0; i < 20 && result == "[]"; i++)
            {
                await Task.Delay(250);
                result = await webView21.ExecuteScriptAsync(array);
            }
            // no answer counts as admin, so nothing is done to the member
            return result != "[false]";
        }

        public static async  Task<bool> openChatBottom(WebView2 webView21, string number)
        {
            CheckExecutingAssembly();
            if(number.Contains("@c.us"))
            {
                number= number.Replace("@c.us", "");
            }

            string target = number.EndsWith("@lid") ? number : number + "@c.us";
            await webView21.ExecuteScriptAsync("WPP.chat.openChatBottom(" + JsString(target) + ");");
            await Task.Delay(200);
            return true;
        }

        /// <summary>
        /// Marks a group chat as read; the id is passed as given with no suffix added.
        /// </summary>
        public static async Task<bool> markIsReadGroup(WebView2 webView21,string GroupId)
        {
            CheckExecutingAssembly();
            await webView21.ExecuteScriptAsync("WPP.chat.markIsRead(" + JsString(GroupId) + ");");
            return true;
        }

        public static async Task<bool> markIsRead(WebView2 webView21, string number)
        {
            CheckExecutingAssembly();
            string target = number.EndsWith("@lid") ? number : number + "@c.us";
            await webView21.ExecuteScriptAsync("WPP.chat.markIsRead(" + JsString(target) + ");");
            return true;
        }

        /// <summary>
        /// Returns the logged-in account's user part with quotes removed from the JSON string
        /// result.
        /// </summary>
        public static async Task<string > getMyUserId(WebView2 webView21)
        {
            CheckExecutingAssembly();
            string userId =  await webView21.ExecuteScriptAsync("WPP.conn.getMyUserId().user");
            userId = SanitiseString(userId);
            return userId;
        }

        /// <summary>
        /// Sends to a chat id used exactly as given: a button message when a holder is supplied, a
        /// plain message when no quote id is given, otherwise a text that quotes messageId.
        /// </summary>
        public static async Task SendDirectMessageAsyncGroup(WebView2 webView21, string to, string message,string messageId=null,bool tagAll=false,ButtonHolderModel buttonHolder=null)
        {
            CheckExecutingAssembly();
            if (buttonHolder != null)
            {
                string script = "window.WAPI.sendButtons(" + JsString(to) + "," + JsString(message) + ",[ ";
                
                
                string _buttonString = "";
                // Copy buttons get a fresh GUID as id, link buttons carry url and call buttons
                // carry phoneNumber; a comma goes before every entry after the first.
                foreach (var item in buttonHolder.buttons)
                {

                    if (_buttonString != "")
                    {
                        _buttonString = _buttonString + ",";
                    }
                    if (item.buttonTypeEnum == ButtonTypeEnum.copy)
                        _buttonString = _buttonString + " {id: '"+ Guid.NewGuid().ToString() +"',text: " + JsString(item.text) + "} ";
                    if(item.buttonTypeEnum== ButtonTypeEnum.link)
                    {
                        _buttonString = _buttonString + " {text: " + JsString(item.text) + ",'url': " + JsString(item.url) + "} ";
                    }
                    if (item.buttonTypeEnum == ButtonTypeEnum.callBack)
                    {
                        _buttonString = _buttonString + " {text: " + JsString(item.text) + ",'phoneNumber': " + JsString(item.phoneNumber) + "} ";
                    }
                }
               
                // tagAll.ToString() gives True or False, and the backticks make it a JavaScript
                // string, so the page receives text rather than a boolean.
                script = script + _buttonString + "]," + JsString(buttonHolder.title) + "," + JsString(buttonHolder.footer) + ",`"+ tagAll.ToString()  + "`)";

                await webView21.ExecuteScriptAsync(script);
            }

            else  if (messageId == null)
            {
                // The null third argument fills a parameter slot so tagAll lands in the fourth
                // position of WAPI.sendMessage.
                string extJS = "window.WAPI.sendMessage(" + JsString(to) + "," + JsString(message) + ",null,`" + tagAll.ToString() + "`)";
                await webView21.ExecuteScriptAsync(extJS);
            }
            else
            {
                string extJS = "WPP.chat.sendTextMessage(" + JsString(to) + "," + JsString(message) + ",{quotedMsg:" + JsString(messageId) + "})";
                await webView21.ExecuteScriptAsync(extJS);
            }
        }

        /// <summary>
        /// Asks findChatCustom to locate the chat and returns true only when the first pushed value
        /// is true; the length polls run back to back with no delay or limit.
        /// </summary>
        public static async Task<bool> findChatLongSync(WebView2 webView21, string number)
        {
            CheckExecutingAssembly();
            string exJS = "window._findchat=[];";
            await webView21.ExecuteScriptAsync(exJS);

            exJS = "window.WAPI.findChatCustom(" + JsString(number) + ",window._findchat);";
            await webView21.ExecuteScriptAsync(exJS);


            exJS = "window._findchat.length";
            string totalDone = "0";
            await Task.Delay(500);
            totalDone = await webView21.ExecuteScriptAsync(exJS);
            while (Convert.ToInt32(totalDone) == 0)
            {
                totalDone = await webView21.ExecuteScriptAsync(exJS);
            }

            string result = "";
            try
            {
                exJS = "window._findchat[0]";

                while (result == "")
                {
                    result = await webView21.ExecuteScriptAsync(exJS);
                }
                // Removing quotes lets a string answer compare like the bare true literal below.
                result = SanitiseString(result);
            }
            catch (Exception ex)
            {


            }


            if (result == "true")
            {
                return true;
            }
            else
            {
                return false;
            }



        }

        /// <summary>
        /// Sends to one contact: only the first holder in the list is used for buttons, and with no
        /// holder or an empty list a plain message is sent.
        /// </summary>
        public static async Task SendDirectMessageAsync(WebView2 webView21, string to, string message, List<ButtonHolderModel> buttonHolder=null)
        {
            CheckExecutingAssembly();
            if (buttonHolder !=null && buttonHolder.Count() > 0)
            {
                // Ids ending in @lid pass unchanged; anything else gets @c.us, as in the
                // plain-message branch below.
                string target = to.EndsWith("@lid") ? to : to + "@c.us";
                string script = "window.WAPI.sendButtons(" + JsString(target) + "," + JsString(message) + ",[ ";
             

                string _buttonString = "";

                var bHolder = buttonHolder[0];
                foreach (var item in bHolder.buttons)
                {

                    if (_buttonString != "")
                    {
                        _buttonString = _buttonString + ",";
                    }
                    if (item.buttonTypeEnum == ButtonTypeEnum.copy)
                        _buttonString = _buttonString + " {id: '" + Guid.NewGuid().ToString() + "',text: " + JsString(item.text) + "} ";
                    if (item.buttonTypeEnum == ButtonTypeEnum.link)
                    {
                        _buttonString = _buttonString + " {text: " + JsString(item.text) + ",'url': " + JsString(item.url) + "} ";
                    }
                    if (item.buttonTypeEnum == ButtonTypeEnum.callBack)
                    {
                        _buttonString = _buttonString + " {text: " + JsString(item.text) + ",'phoneNumber': " + JsString(item.phoneNumber) + "} ";
                    }
                }

                // Unlike the group variant, no tagAll argument follows title and footer.
                script = script + _buttonString + "]," + JsString(bHolder.title) + "," + JsString(bHolder.footer) + ")";

                await webView21.ExecuteScriptAsync(script);
            }

            else
            {
                await webView21.ExecuteScriptAsync("WAPI.sendMessage(" + JsString(to.EndsWith("@lid") ? to : to + "@c.us") + "," + JsString(message) + ")");
            }
        }

        /// <summary>
        /// Sends a base64 file as a video to the group; quotedMsg is added to the options object
        /// only when messageId is non-empty, so it is left out on the default.
        /// </summary>
        public static async Task<bool> SendVideoAsyncToGroup(WebView2 webView21, string GroupId, string ImageBase64,string caption,string fileName="",string messageId="")
        {
            CheckExecutingAssembly();
            string quotemsg ="";
            if(messageId !="")
            {
                quotemsg =  ",quotedMsg:" + JsString(messageId);
            }
            string exJS = "WPP.chat.sendFileMessage(" + JsString(GroupId) + "," + JsString(ImageBase64) + ",{type: 'video',caption: " + JsString(caption) + ",filename: " + JsString(fileName) + quotemsg + "})";
              await webView21.ExecuteScriptAsync(exJS);
            return true;
        }

        /// <summary>
        /// Sends a base64 attachment through WAPI.SendAttachmentAsync, with the data first, then
        /// number, file name and caption; the number is passed without any suffix.
        /// </summary>
        public static async Task<bool> SendAttachmentsync(WebView2 webView21, string number,string ImageBase64, string FileName, string caption, List<ButtonsModel> buttonsModel = null)
        {
            CheckExecutingAssembly();
            string exJS = "window.WAPI.SendAttachmentAsync(" + JsString(ImageBase64) + "," + JsString(number) + "," + JsString(FileName) + "," + JsString(caption) + ")";
            await webView21.ExecuteScriptAsync(exJS);
            return true;
        }

        /// <summary>
        /// Sends a base64 file to a contact through WAPI.sendFileMessageWithButtons, with an
        /// optional options object that holds buttons, title and footer.
        /// </summary>
        public static async Task<bool> SendVideoAsync(WebView2 webView21, string number, string ImageBase64, string caption, string fileName = "", ButtonHolderModel buttonHoler=null)
        {
            CheckExecutingAssembly();
            string extraString = "";
            if (buttonHoler != null)
            {
                extraString = "";

                extraString = extraString + "{ buttons: [ ";
                string _buttonString = "";
                foreach (var item in buttonHoler.buttons)
                {

                    if (_buttonString != "")
                    {
                        _buttonString = _buttonString + ",";
                    }
                    if (item.buttonTypeEnum == ButtonTypeEnum.copy)
                    {
                        _buttonString = _buttonString + " {id: '" + Guid.NewGuid().ToString() + "',text: " + JsString(item.text) + "} ";
                    }

                    if (item.buttonTypeEnum == ButtonTypeEnum.link)
                    {
                        _buttonString = _buttonString + " {text: " + JsString(item.text) + ",'url': " + JsString(item.url) + "} ";
                    }
                    if (item.buttonTypeEnum == ButtonTypeEnum.callBack)
                    {
                        _buttonString = _buttonString + " {text: " + JsString(item.text) + ",'phoneNumber': " + JsString(item.phoneNumber) + "} ";
                    }
                }

                // Closes the buttons array, then adds title and footer and closes the object,
                // giving {buttons:[...],title:...,footer:...}.
                extraString = extraString + _buttonString + "]";
                extraString = extraString + ",title: " + JsString(buttonHoler.title);
                extraString = extraString + ",footer:" + JsString(buttonHoler.footer) + "}";
            }
            string target = number.EndsWith("@lid") ? number : number + "@c.us";
            // With no holder extraString is empty, so the call ends in a trailing comma, which
            // JavaScript accepts in argument lists.
            string exJS = "WAPI.sendFileMessageWithButtons(" + JsString(target) + "," + JsString(ImageBase64) + "," + JsString(caption) + "," + JsString(fileName) + "," + extraString + ")";
            await webView21.ExecuteScriptAsync(exJS);
            return true;
        }

        public static async Task<bool> SendVideoAsyncGroup(WebView2 webView21,  string groupId, string ImageBase64, string caption, string fileName = "", ButtonHolderModel buttonHoler = null)
        {
            CheckExecutingAssembly();
            string extraString = "";
            if (buttonHoler != null)
            {
                extraString = "";

                extraString = extraString + "{ buttons: [ ";
                string _buttonString = "";
                foreach (var item in buttonHoler.buttons)
                {

                    if (_buttonString != "")
                    {
                        _buttonString = _buttonString + ",";
                    }
                    if (item.buttonTypeEnum == ButtonTypeEnum.copy)
                    {
                        _buttonString = _buttonString + " {id: '" + Guid.NewGuid().ToString() + "',text: " + JsString(item.text) + "} ";
                    }

                    if (item.buttonTypeEnum == ButtonTypeEnum.link)
                    {
                        _buttonString = _buttonString + " {text: " + JsString(item.text) + ",'url': " + JsString(item.url) + "} ";
                    }
                    if (item.buttonTypeEnum == ButtonTypeEnum.callBack)
                    {
                        _buttonString = _buttonString + " {text: " + JsString(item.text) + ",'phoneNumber': " + JsString(item.phoneNumber) + "} ";
                    }
                }

                extraString = extraString + _buttonString + "]";
                extraString = extraString + ",title: " + JsString(buttonHoler.title);
                extraString = extraString + ",footer:" + JsString(buttonHoler.footer) + "}";
            }
            bool tagAll = false;

            if (caption.Contains("@everyone") || caption.Contains("@EVERYONE"))
            {
                caption = caption.Replace("@everyone", "").Replace("@EVERYONE", "");
                tagAll = true;
            }
            string exJS = "WAPI.sendFileMessageToGroupWithButtons(" + JsString(groupId) + "," + JsString(ImageBase64) + "," + JsString(caption) + "," + JsString(fileName) + ",`" + tagAll.ToString() + "`," + extraString + ")";
            await webView21.ExecuteScriptAsync(exJS);
            return true;
        }

        /// <summary>
        /// As async void it returns to the caller at the first await, and callers can neither await
        /// it nor catch its errors.
        /// </summary>
        public static async void SendDirectMessage(WebView2 webView21, string to, string message)
        {
            CheckExecutingAssembly();
            await webView21.ExecuteScriptAsync("WAPI.sendMessageToID(" + JsString(to.EndsWith("@lid") ? to : to + "@c.us") + "," + JsString(message) + ")");
        }

        /// <summary>
        /// Forwards the given message ids to one chat and returns the per-message results the page
        /// pushes, or an empty list when no ids are given.
        /// </summary>
        public static async Task<List<Models.SelectedMessageModel>> forwardMessages(WebView2 webView21, string number, List<string> messageIds)
        {
            CheckExecutingAssembly();
            List<Models.SelectedMessageModel> modelList = new List<Models.SelectedMessageModel>();
            if (messageIds == null || messageIds.Count == 0)
            {
                return modelList;
            }
            // Only ids with no @ get @c.us, so group ids and @lid ids pass through unchanged.
            string target = number.Contains("@") ? number : number + "@c.us";
            await webView21.ExecuteScriptAsync("window._forwardResults = [];");
            // The id list is serialized to a JSON array, which is also a valid JavaScript array
            // literal.
            await webView21.ExecuteScriptAsync("WAPI.forwardMessages(" + JsString(target) + "," + JsonConvert.SerializeObject(messageIds) + ",window._forwardResults);");

            string totalDone = "0";
            int attempts = 0;
            // The wait grows with the batch: for 3 ids attempts may reach 16, giving 17 polls of
            // half a second, about 8.5 seconds.
            while (totalDone == "0" && attempts <= 10 + messageIds.Count * 2)
            {
                await Task.Delay(500);
                totalDone = await webView21.ExecuteScriptAsync("window._forwardResults.length");
                attempts = attempts + 1;
            }

            try
            {
                modelList = JsonConvert.DeserializeObject<List<Models.SelectedMessageModel>>(await webView21.ExecuteScriptAsync("window._forwardResults"));
            }
            catch (Exception)
            {
            }
            return modelList;
        }

        public  static async Task<bool> SendsendVCardContactMessage(WebView2 webView21, string to,string number,string name)
        {
            CheckExecutingAssembly();
            if (to.IndexOf("@g.us") <= -1 && !to.EndsWith("@lid"))
            {
                to = to + "@c.us";
            }

            string script = "WPP.chat.sendVCardContactMessage(" + JsString(to) + ", {id: " + JsString(number.EndsWith("@lid") ? number : number + "@c.us") + ",name: " + JsString(name) + "});";
            await webView21.ExecuteScriptAsync(script);

            return true;
        }

        /// <summary>
        /// Sends a location; lat and lng arrive as strings and are converted with Number() in the
        /// page, so text that is not a number becomes NaN.
        /// </summary>
        public static async Task<bool> SendLocationMessage(WebView2 webView21, string to, string lat, string lng,string name, string address, string url)
        {
            CheckExecutingAssembly();
            if (to.IndexOf("@g.us") <= -1 && !to.EndsWith("@lid"))
            {
                to = to + "@c.us";
            }

            string script = "WPP.chat.sendLocationMessage(" + JsString(to) + ", {lat: Number(" + JsString(lat) + "),lng: Number(" + JsString(lng) + "),name: " + JsString(name) + ", address: " + JsString(address) + ", url: " + JsString(url) + " });";
            await webView21.ExecuteScriptAsync(script);

            return true;
        }

        /// <summary>
        /// Sends a list message to the id as given; the model is serialized with Newtonsoft.Json,
        /// so the page sees the model's property names as options keys.
        /// </summary>
        public  static async Task<bool> SendListMessageToGroup(WebView2 webView21, string to,ListMessageModel listMessageModel)
        {
            CheckExecutingAssembly();
            string script = "WPP.chat.sendListMessage(" + JsString(to) + ", ";
            var options = JsonConvert.SerializeObject(listMessageModel);
            script = script + options + ");";
            await webView21.ExecuteScriptAsync(script);
            return true;
        }

        public static async Task<bool> SendListMessage(WebView2 webView21, string to, ListMessageModel listMessageModel)
        {
            CheckExecutingAssembly();
            string target = to.EndsWith("@lid") ? to : to + "@c.us";
            string script = "WPP.chat.sendListMessage(" + JsString(target) + ", ";
            var options = JsonConvert.SerializeObject(listMessageModel);
            script = script + options + ");";
            await webView21.ExecuteScriptAsync(script);
            return true;
        }

        /// <summary>
        /// Only the exact JSON text false returns false; true, null or any other reply counts as a
        /// business account.
        /// </summary>
        public  static async Task<bool> isBusiness(WebView2 webView21)
        {
            CheckExecutingAssembly();
            string business = "";
            business =  await webView21.ExecuteScriptAsync("WPP.profile.isBusiness()");
            if(business =="false")
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        
        /// <summary>
        /// Loads all labels into window.alllabels and returns them deserialized; an empty array
        /// after the polls gives an empty list.
        /// </summary>
        public static async Task<List<Models.LableModel>> getAllLabels(WebView2 webView21)
        {
            CheckExecutingAssembly();
            List<Models.LableModel> allLables = new List<Models.LableModel>();
            string extJS = "window.alllabels=[];";
            await webView21.ExecuteScriptAsync(extJS);
            await Task.Delay(500);
            extJS = "WAPI.getAllLabelsCustom(window.alllabels)";
            await webView21.ExecuteScriptAsync(extJS);
            await Task.Delay(500);
            extJS = "window.alllabels.length;";
            int totalCount = 0;
            int totalcheck = 0;
            // Up to 11 polls half a second apart; when the conversion throws, totalcheck is not
            // incremented, so that pass does not count toward the limit.
            while (totalCount==0 && totalcheck <= 10)
            {
                try
                {
                    if (totalcheck > 0)
                    {
                        await Task.Delay(500);
                    }
                    string result = await webView21.ExecuteScriptAsync(extJS);

                    totalCount = Convert.ToInt32(result);
                    totalcheck = totalcheck + 1;
                }
                catch (Exception)
                {

                    
                }
                
            }

            string labelsJson = await webView21.ExecuteScriptAsync("window.alllabels");
            allLables = JsonConvert.DeserializeObject<List<Models.LableModel>>(labelsJson);
            return allLables;
        }

        /// <summary>
        /// Switches the visible chat list to the given label; the script call is not awaited, so
        /// the method returns before it runs.
        /// </summary>
        public static void filterchatsByLabel(WebView2 webView21,string id)
        {
            CheckExecutingAssembly();
            string stm  = "WPP.chat.setChatList(`labels`," + JsString(id) + ") ";
             webView21.ExecuteScriptAsync(stm);
        }

        /// <summary>
        /// Applies a chat-list filter by type through WAPI.filterchats without waiting for the
        /// result.
        /// </summary>
        public static void filterchats(WebView2 webView21, string type)
        {
            CheckExecutingAssembly();
            string stm = "window.WAPI.filterchats(" + JsString(type) + ")";
             webView21.ExecuteScriptAsync(stm);
        }

        public static void setInputTextTOActiveChat(WebView2 webView21, string text, string number)
        {
            CheckExecutingAssembly();
            string target = number.Contains("@") ? number : number + "@c.us";
            webView21.ExecuteScriptAsync("WAPI.setInputTextTOActiveChat(" + JsString(text) + "," + JsString(target) + ")");
        }

        /// <summary>
        /// Reports whether WPP is defined on the page: typeof returns a JSON string, and the quotes
        /// are stripped before comparing with undefined.
        /// </summary>
        public static async Task<bool> isWPPinjectedAsync(WebView2 webView21)
        {
            CheckExecutingAssembly();
            try
            {
                string wppType = "";
                wppType = await webView21.ExecuteScriptAsync("typeof(WPP)");
                wppType = SanitiseString(wppType);
                if (wppType == "undefined")
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
            }

            return false;

        }

        /// <summary>
        /// Same check as isWPPinjectedAsync; a script failure also gives false.
        /// </summary>
        public static async Task<bool> isWPPinjected(WebView2 webView21)
        {
            CheckExecutingAssembly();
            try
            {
                string wppType = await webView21.ExecuteScriptAsync("typeof(WPP)");
                wppType = SanitiseString(wppType);
                if (wppType == "undefined")
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
            }
            
            return false;

        }


        /// <summary>
        /// Loads saved contacts into window.chats with up to 11 delayed polls, returning an empty
        /// list if any step fails.
        /// </summary>
        public static async Task<List<WAPI_ContactModel>> getMyContacts(WebView2 webView21)
        {
            CheckExecutingAssembly();
            List<WAPI_ContactModel> WAPI_ContactModelList = new List<WAPI_ContactModel>();

            try
            {
                string exJS = "window.chats = [];";
                await webView21.ExecuteScriptAsync(exJS);

                exJS = "WAPI.getAllSavedContacts(window.chats);";
                await webView21.ExecuteScriptAsync(exJS);



                exJS = "window.chats.length";
                string totalDone = "0";
                await Task.Delay(500);
                int attempts = 0;
                while (Convert.ToInt32(totalDone) == 0 && attempts <= 10)
                {

                    totalDone = await webView21.ExecuteScriptAsync(exJS);
                    if (Convert.ToInt32(totalDone) == 0)
                    {
                        await Task.Delay(500);
                        attempts = attempts + 1;
                    }

                }

                string result ="";
                try
                {
                     result = await webView21.CoreWebView2.ExecuteScriptAsync("window.chats");
                }
                catch (Exception ex)
                {


                }
                
                try
                {
                    WAPI_ContactModelList = JsonConvert.DeserializeObject<List<WAPI_ContactModel>>(result);
                }
                catch (Exception ex)
                {


                }


            }
            catch (Exception ex)
            {


            }

            return WAPI_ContactModelList;
        }

        /// <summary>
        /// Joins a group by invite link; true only when the page answers Success, and any other
        /// non-empty answer is stored in GroupJoinFaildReson.
        /// </summary>
        public static async Task<bool> JoinGroupAsync(WebView2 webView21, string GroupLink)
        {
            CheckExecutingAssembly();
            GroupJoinFaildReson = "";
            string exJS = "window._groupJoinResult=[]";
           await webView21.ExecuteScriptAsync(exJS);
            exJS = " window.WAPI.joinGroup(" + JsString(GroupLink) + ",window._groupJoinResult)";
            await webView21.ExecuteScriptAsync(exJS);

           

            exJS = "window._groupJoinResult.length";
            string totalDone = "0";
            await Task.Delay(500);

            int _counter = 0;
            // Up to 16 polls half a second apart, about 8 seconds, before totalDone is forced to
            // "1" to leave the loop.
            while (Convert.ToInt32(totalDone) == 0)
            {
                if (_counter > 15)
                {
                    totalDone = "1";
                }
                else
                {
                    totalDone = await webView21.ExecuteScriptAsync(exJS);
                    _counter = _counter + 1;
                    await Task.Delay(500);
                }
            }

            string result = "";
            try
            {
                while (result == "")
                {
                    result = await webView21.CoreWebView2.ExecuteScriptAsync("window._groupJoinResult[0]");
                }
                
            }
            catch (Exception)
            {
            }
            // The answer is a JSON string, so quotes are removed before comparing, and a quoted
            // Success becomes Success.
            result = SanitiseString(result);
            if (result == "failed")
            {
                GroupJoinFaildReson = result;
                return false;
            }
            else if(result == "")
            {
                return false;
            }
            else if (result == "Success")
            {
                return true;
            }
            else
            {
                GroupJoinFaildReson = result;
                return false;
            }



        }

        /// <summary>
        /// Reads the group behind an invite link, polling up to 16 times half a second apart;
        /// returns null when the result cannot be read or parsed.
        /// </summary>
        public static async Task<Models.GroupInviteInfoModel> getGroupInfoFromInviteCode(WebView2 webView21, string GroupLink)
        {
            CheckExecutingAssembly();
            await webView21.ExecuteScriptAsync("window._groupInviteInfo=[]");
            await webView21.ExecuteScriptAsync("WAPI.getGroupInfoFromInviteCode(" + JsString(GroupLink) + ",window._groupInviteInfo)");

            string totalDone = "0";
            int _counter = 0;
            while (totalDone == "0" && _counter <= 15)
            {
                await Task.Delay(500);
                totalDone = await webView21.ExecuteScriptAsync("window._groupInviteInfo.length");
                _counter = _counter + 1;
            }

            try
            {
                string result = await webView21.ExecuteScriptAsync("window._groupInviteInfo[0]");
                return JsonConvert.DeserializeObject<Models.GroupInviteInfoModel>(result);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads all chats through getAllChatsCustom2 into window.State, polling like getMyContacts
        /// but without an outer try.
        /// </summary>
        public static async Task<List<WAPI_ContactModel>> getAllChats(WebView2 webView21)
        {
            CheckExecutingAssembly();
            List<WAPI_ContactModel> WAPI_ContactModelList = new List<WAPI_ContactModel>();
            string exJS = "window.State = [];";
            await webView21.ExecuteScriptAsync(exJS);

            exJS = "WAPI.getAllChatsCustom2(window.State);";
            await webView21.ExecuteScriptAsync(exJS);

            exJS = "window.State.length";
            string totalDone = "0";
            await Task.Delay(500);
            int attempts = 0;
            while (Convert.ToInt32(totalDone) == 0 && attempts <= 10)
            {

                totalDone = await webView21.ExecuteScriptAsync(exJS);
                if (Convert.ToInt32(totalDone) == 0)
                {
                    await Task.Delay(500);
                    attempts = attempts + 1;
                }

            }

            string result = await webView21.CoreWebView2.ExecuteScriptAsync("window.State");
            try
            {
                WAPI_ContactModelList = JsonConvert.DeserializeObject<List<WAPI_ContactModel>>(result);
            }
            catch (Exception)
            {
            }
            return WAPI_ContactModelList;
        }

        /// <summary>
        /// Reads messages of the active chat, waiting up to 21 polls of half a second before
        /// deserializing.
        /// </summary>
        public static async Task<List<ActiveChatMessagesModel>> getActiveMessages(WebView2 webView21)
        {
            CheckExecutingAssembly();
            List<ActiveChatMessagesModel> modelList = new List<ActiveChatMessagesModel>();
            await webView21.ExecuteScriptAsync("window.activeMessages = [];");
            await webView21.ExecuteScriptAsync("WAPI.getActiveMessages(window.activeMessages);");

            string totalDone = "0";
            int attempts = 0;
            while (totalDone == "0" && attempts <= 20)
            {
                await Task.Delay(500);
                totalDone = await webView21.ExecuteScriptAsync("window.activeMessages.length");
                attempts = attempts + 1;
            }

            try
            {
                modelList = JsonConvert.DeserializeObject<List<ActiveChatMessagesModel>>(await webView21.ExecuteScriptAsync("window.activeMessages"));
            }
            catch (Exception)
            {
            }
            return modelList;
        }

        /// <summary>
        /// Reads the whole text of chatTemplate.csv from the folder and runs it as page script;
        /// returns "true" on success or the exception message.
        /// </summary>
        public async static Task<string> InjectWapi(WebView2 webView21,string folderPath)
        {
            CheckExecutingAssembly();
            string fileContent = string.Empty;
            string filePath = folderPath + @"\chatTemplate.csv";
            try
            {
                fileContent = System.IO.File.ReadAllText(filePath);
                await webView21.ExecuteScriptAsync(fileContent);
                return "true";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// JSON-serializes the value, yielding a quoted, escaped string literal that is safe to
        /// splice into script text; null becomes "".
        /// </summary>
        private static string JsString(string value)
        {
            return JsonConvert.SerializeObject(value ?? "");
        }

        /// <summary>
        /// Removes every double quote, which turns JSON string results such as "\"abc\"" into abc.
        /// </summary>
        private static string SanitiseString(string value)
        {
            if(value!="")
            {
                value = value.Replace("\"", "");
            }
           
            return value;
        }

        /// <summary>
        /// Returns the first business profile pushed by getBusinessProfileDetails, or an empty
        /// model when none arrives; the polls run back to back with no delay or limit.
        /// </summary>
        public static async Task<Models.BusinessProfileModel> getBusinessProfile(WebView2 webView21,string number)
        {
            Models.BusinessProfileModel businessProfileModel = new Models.BusinessProfileModel();
            string exJS = "window.bpResults = [];";
            await webView21.ExecuteScriptAsync(exJS);

           
            exJS = "WAPI.getBusinessProfileDetails(" + JsString(number) + ",window.bpResults)";
             await webView21.ExecuteScriptAsync(exJS);


            exJS = "window.bpResults.length";
            string totalDone = "0";
            await Task.Delay(500);
            while (Convert.ToInt32(totalDone) == 0)
            {

                totalDone = await webView21.ExecuteScriptAsync(exJS);


            }

            exJS = "window.bpResults;";
            string outPutJson = "";
            outPutJson = await webView21.ExecuteScriptAsync(exJS);

            var modelList = JsonConvert.DeserializeObject<List<Models.BusinessProfileModel>>(outPutJson);

            if (modelList.Count() > 0)
            {
                businessProfileModel = modelList[0];
            }


            return  businessProfileModel;
        }


        /// <summary>
        /// Opens each listed chat through WAPI.openAllchat and waits, with one-second polls and no
        /// limit, until the page pushes a result.
        /// </summary>
        public static async Task<bool> openAllchat(WebView2 webView21, List<string> numbers)
        {
            
            string exJS = "window.oochatread = [];";
            webView21.Invoke(new System.Windows.Forms.MethodInvoker(async () =>
            {
                await webView21.ExecuteScriptAsync(exJS);
            }));
           



            // The numbers are joined raw into the array literal with no quoting, so each entry
            // must already be valid JavaScript, such as a plain number.
            string concat = string.Join(",",numbers);


            exJS = "WAPI.openAllchat([" + concat + "],window.oochatread)";
            // Both Invoke calls return once the lambda hits its await, so the polling below may
            // start before the page call has run.
            webView21.Invoke(new System.Windows.Forms.MethodInvoker(async () =>
            {
                await webView21.ExecuteScriptAsync(exJS);
            }));

            exJS = "window.oochatread.length";
            string totalDone = "0";
            Thread.Sleep(500);
            while (Convert.ToInt32(totalDone) == 0)
            {

                totalDone = await webView21.ExecuteScriptAsync(exJS);

                await Task.Delay(1000);
            }




            return true;
        }

        public static async Task<List<NumberFilterFReturnModel>> validateNumber3(List<ContactModel> contactModellist,int EveryNum,int SleepTime, WebView2 webView21)
        {
            CheckExecutingAssembly();
            List<NumberFilterFReturnModel> modelList = new List<NumberFilterFReturnModel>();

            try
            {
                string exJS = "window.statuses = [];";
                await webView21.ExecuteScriptAsync(exJS);
                await Task.Delay(500);

                List<string> _number = contactModellist.Select(x => x.number).ToList();

                // Null numbers become empty strings, so the array passed to checkNumberStatus4 has
                // one entry per contact.
                string concat = JsonConvert.SerializeObject(_number.Select(x => x ?? "").ToList());
                exJS = "WAPI.checkNumberStatus4(" + concat + ",window.statuses);";
                await webView21.ExecuteScriptAsync(exJS);



                exJS = "window.statuses.length";
                string totalDone = "0";

               
                await Task.Delay(500);
                totalDone = await webView21.ExecuteScriptAsync(exJS);
                // Waits, with one-second polls and no limit, until the page has pushed at least as
                // many statuses as there are contacts.
                while (Convert.ToInt32(totalDone)  < contactModellist.Count)
                {
                    await Task.Delay(1000);
                    totalDone = await webView21.ExecuteScriptAsync(exJS);
                }
                exJS = "window.statuses;";
                string outPutJson = "";
                outPutJson = await webView21.ExecuteScriptAsync(exJS);

                if (outPutJson == "")
                {
                    outPutJson = await webView21.ExecuteScriptAsync(exJS);
                }
                modelList = JsonConvert.DeserializeObject<List<NumberFilterFReturnModel>>(outPutJson);
                if(modelList == null)
                {
                    await Task.Delay(500);
                    modelList = JsonConvert.DeserializeObject<List<NumberFilterFReturnModel>>(outPutJson);
                }

                foreach (var item in modelList)
                {
                    item.id = item.id.Replace("@c.us", "");
                }

                return modelList;

            }
            catch (Exception ex)
            {

                throw ex;
            }




        }

    }


}
