/*
 * Scripts run in the web client when a chat opens: the footer strip under the conversation (quick
 * replies, the ChatGPT suggestion and the forward-to-CRM buttons), keeping that strip when the
 * client redraws the conversation, and one quick-reply button.
 */
using Newtonsoft.Json;

namespace LanviTec
{
    public static class StaticScriptStore
    {
        // Adds the strip to the conversation footer. Forward posts the ids of the messages whose selection box is ticked.
        public static string appenFoolterMainArea = @"(function(){var footer=document.querySelector('#main footer');if(!footer||footer.querySelector('.LanviTec_weard_1'))return;
var strip=document.createElement('div');strip.className='LanviTec_weard_1';window.LanviTec_strip=strip;
strip.innerHTML='<button type=""button"" class=""_CRM_CHATGPT"">ChatGPT</button><button type=""button"" class=""LanviTec_fwd"">Forward to CRM</button>';footer.appendChild(strip);
strip.querySelector('._CRM_CHATGPT').addEventListener('click',function(){chrome.webview.postMessage({type:'chatGPTClicked'})});
strip.querySelector('.LanviTec_fwd').addEventListener('click',function(){var messages=document.querySelectorAll('#main [data-id]'),ids=[];
for(var i=0;i<messages.length;i++){var box=messages[i].querySelector('.msg-select');if(box&&box.checked){ids.push(messages[i].getAttribute('data-id'));box.checked=false}}
chrome.webview.postMessage({type:'FWDtoCRM',selectedIds:ids})})})()";

        // Puts the strip (with its buttons and listeners) back when the client redraws the conversation pane.
        public static string keepFooterStrip = @"(function(){if(window.LanviTec_keep||!window.WPP)return;window.LanviTec_keep=1;
var keep=function(){var strip=window.LanviTec_strip,footer=document.querySelector('#main footer');if(strip&&footer&&!footer.querySelector('.LanviTec_weard_1'))footer.appendChild(strip)};
WPP.on('chat.new_message',keep);WPP.on('chat.active_chat',keep)})()";

        public static string getButtonString(string title, string id)
        {
            return "(function(){var strip=document.querySelector('.LanviTec_weard_1');if(!strip)return;var button=document.createElement('button');button.setAttribute('type','button');button.className='LanviTec_qr';button.id="
                + JsonConvert.SerializeObject("reply_btn_" + id) + ";button.textContent=" + JsonConvert.SerializeObject(title) + ";strip.appendChild(button)})()";
        }
    }
}
