/*
 * Blur switches for the web client: each adds or removes one style element (by id), so calling it
 * again with the same value changes nothing.
 */
using Microsoft.Web.WebView2.WinForms;

namespace LanviTec.Ibjected
{
    /// <summary>
    /// Builds a short script for each switch and runs it in the WebView2 page without awaiting it.
    /// Each public method only supplies a fixed style id and a CSSStore selector to the shared
    /// helper.
    /// </summary>
    public static class BlurSettingIject
    {
        public static void blurProfileName(WebView2 webView21, bool enable)
        {
            blur(webView21, "LanviTec_blur_profilename", CSSStore.profileName, enable);
        }

        public static void blurConversession(WebView2 webView21, bool enable)
        {
            blur(webView21, "LanviTec_blur_conversession", CSSStore.chatList, enable);
        }

        public static void blurDP(WebView2 webView21, bool enable)
        {
            blur(webView21, "LanviTec_blur_dp", CSSStore.displayPicture, enable);
        }

        public static void blurMessages(WebView2 webView21, bool enable)
        {
            blur(webView21, "LanviTec_blur_messages", CSSStore.messages, enable);
        }

        public static void blurGroupMembers(WebView2 webView21, bool enable)
        {
            blur(webView21, "LanviTec_blur_groupmembers", CSSStore.groupMembers, enable);
        }

        private static void blur(WebView2 webView21, string id, string selector, bool enable)
        {
            // Removing any earlier element with this id keeps at most one such style in the head.
            // When enable is false, this removal is the whole script. Example: blurDP(wv, true)
            // removes #LanviTec_blur_dp if it is present, then appends a style that blurs
            // img.avatar by 5px.
            string js = "if(document.getElementById('" + id + "'))document.getElementById('" + id + "').remove();";
            if (enable)
            {
                js += "document.head.insertAdjacentHTML('beforeend','<style id=\"" + id + "\">" + selector + "{filter:blur(5px) !important}</style>')";
            }
            // The returned task is not awaited, so errors in the script never reach the caller.
            webView21.ExecuteScriptAsync(js);
        }
    }
}
