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
        public static string appenFoolterMainArea = @"(function(){var f=document.querySelector('#main footer');if(!f||f.querySelector('.LanviTec_weard_1'))return;
var d=document.createElement('div');d.className='LanviTec_weard_1';window.LanviTec_strip=d;
d.innerHTML='<button type=""button"" class=""_CRM_CHATGPT"">ChatGPT</button><button type=""button"" class=""LanviTec_fwd"">Forward to CRM</button>';f.appendChild(d);
d.querySelector('._CRM_CHATGPT').addEventListener('click',function(){chrome.webview.postMessage({type:'chatGPTClicked'})});
d.querySelector('.LanviTec_fwd').addEventListener('click',function(){var l=document.querySelectorAll('#main [data-id]'),ids=[];
for(var i=0;i<l.length;i++){var c=l[i].querySelector('.msg-select');if(c&&c.checked){ids.push(l[i].getAttribute('data-id'));c.checked=false}}
chrome.webview.postMessage({type:'FWDtoCRM',selectedIds:ids})})})()";

        // Puts the strip (with its buttons and listeners) back when the client redraws the conversation pane.
        public static string keepFooterStrip = @"(function(){if(window.LanviTec_keep||!window.WPP)return;window.LanviTec_keep=1;
var k=function(){var s=window.LanviTec_strip,f=document.querySelector('#main footer');if(s&&f&&!f.querySelector('.LanviTec_weard_1'))f.appendChild(s)};
WPP.on('chat.new_message',k);WPP.on('chat.active_chat',k)})()";

        public static string getButtonString(string title, string id)
        {
            return "(function(){var s=document.querySelector('.LanviTec_weard_1');if(!s)return;var b=document.createElement('button');b.setAttribute('type','button');b.className='LanviTec_qr';b.id="
                + JsonConvert.SerializeObject("reply_btn_" + id) + ";b.textContent=" + JsonConvert.SerializeObject(title) + ";s.appendChild(b)})()";
        }
    }
}
