/*
 * Selectors of the web client's page used by the layout changes and the blur switches. None may
 * contain a single quote: they are put into single-quoted JavaScript strings.
 */
namespace LanviTec
{
    public static class CSSStore
    {
        public static string MainWaBoxCss = ".app";
        public static string leftBar = ".pane";
        public static string leftBarArchinve = ".pane-archived";

        public static string profileName = "#side .chat .name, #main header .name";
        public static string chatList = "#side .chat";
        public static string displayPicture = "img.avatar";
        public static string messages = "#main .message .text";
        public static string groupMembers = "#main header .participants";
    }
}
