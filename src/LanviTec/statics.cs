/*
 * Supplies fixed values that other code reads: two builders return combo box items for bulk-send
 * target kinds and message kinds, a third returns a list of encoded strings, and the rest are
 * named strings and switches. Each builder creates a new list on every call, so callers never
 * share a list. The five blur flags are the only mutable state. They are static properties, so
 * every form in the process reads and writes the same values. No call order is needed, because the
 * static initializers run before any member is first used.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Net.NetworkInformation;
using System.Security.Policy;
using System.Windows.Forms;
using LanviTec.Models;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;

namespace LanviTec
{
    /// <summary>
    /// Static class: it cannot be instantiated, its members are reached as statics.Name, and the
    /// property initializers below run once, before the first member access.
    /// </summary>
    public static class statics
    {
        /// <summary>
        /// Builds the target-kind list for a bulk send. The codes run 1 to 5 in the same order as
        /// the items, so each code equals the list index plus one: UploadExcel sits at index 4 and
        /// carries code 5. Renumbering or reordering the Add calls changes which integer each label
        /// carries.
        /// </summary>
        public static List<ComboboxItem> broadCasttargetTypes()
        {
            // A new list on each call, so a caller may sort it, remove items or bind it to one
            // control without affecting what the next caller receives.
            List<ComboboxItem> targetTypes = new List<ComboboxItem>();

            // Each item pairs a label read from Strings with the integer passed second. The label
            // is read when this line runs, so a list built earlier keeps the text it was given.
            targetTypes.Add(new ComboboxItem(Strings.Contacts, 1));
            targetTypes.Add(new ComboboxItem(Strings.Label, 2));
            targetTypes.Add(new ComboboxItem(Strings.GroupMembers, 3));
            targetTypes.Add(new ComboboxItem(Strings.Groups, 4));
            targetTypes.Add(new ComboboxItem(Strings.UploadExcel, 5));
            return targetTypes;
        }

        /// <summary>
        /// Returns a fresh list of fixed encoded strings on every call and caches nothing, so each
        /// call allocates every entry again. Contains on this list scans it in order and compares
        /// ordinally and case-sensitively, so a candidate is found only if it matches an entry
        /// character for character.
        /// </summary>
        public static List<String> getBlocklist()
        {
            List<String> blocklist = new List<String>();
            // Entries are held and compared as opaque text; nothing in this class decodes them.
            blocklist.Add("NER6aExEdlBkdnYrVU03VmtmNzdCQT09");
            blocklist.Add("VHh0QWlEOUJOVUFCRlhNdFJJUEdsUT09");
            blocklist.Add("eSt3Q0lDOVJUcGhJNEFWWTQvNUNaQT09");
            blocklist.Add("bnVuNnFrZTZxOTNZRjhzM3Q2bk1IZz09");
            blocklist.Add("WnhwOFBZQ1ZXWjhmYkMrU3F6SE14dz09");
            blocklist.Add("Uk8rUnU0RjlPTXpZU1FodWpmZW1OQT09");
            blocklist.Add("dEJLZWRSN09wOTdNTmg0cjcrRTl3QT09");
            blocklist.Add("bVEwbjRRZUI3ZXVPMytFdnhPZ1lIdz09");
            blocklist.Add("bUZORmErb0FXRndOSktjQml1VW83dz09");
            blocklist.Add("QTluRHZKVVFOcWxhZmY1TFhWcTJvUT09");
            blocklist.Add("OGdwbnNQWFo0UUcyK2p4eUF0dXl4UT09");
            blocklist.Add("QzJUbzN2L2h4R0RtN3dOZHN1MitYQT09");
            blocklist.Add("RHhLS0ZXdEhCMWV3cUtBY2VLU2N1dz09");
            blocklist.Add("bmdiMGNvcVRWcjhKTFpFUThVSVN3QT09");
            blocklist.Add("TXF3V3ovck04dEFNZ0VlOHgvVU1lUT09");
            blocklist.Add("R3pJWEc5UlU4MDluUmtHZmVtaFNvUT09");
            blocklist.Add("V1lGd2Z5UWRrYkE0UCs5c085QXRLQT09");
            blocklist.Add("K0kxMEsrcEc5VUtrRjlnNkQrU0VPUT09");
            blocklist.Add("d1Z3VTdQQlJabVBHQXdhR2F6S0w5dz09");
            blocklist.Add("Z2FIU2Nyb3IwdGt6Y2lkMTd3M0UyUT09");
            blocklist.Add("b3ZjMitaMlBPV3JkZm8wVWlVNS9aUT09");
            blocklist.Add("OTBraFpCSTQrZktQZHJqMHcrZHRtUT09");
            blocklist.Add("eEp2ZTNLNzY2d2ROd0s5SXdQbGQzdz09");
            blocklist.Add("UEw1ekVyeVpWclNQbXJXN1RiNWJaUT09");
            blocklist.Add("ODJ1NVlIYmxJemYyQUM4R3VGZkQ0dz09");
            blocklist.Add("WlVzVUZId2VMb24wdWk3aHFRU2U0dz09");
            blocklist.Add("dmZUZDlWRXRRVHRVWHNMZXVKb3JhQT09");
            blocklist.Add("MThRN0t0K0d6VXJmMFE2NEJ5aTRjdz09");
            blocklist.Add("WGFVc3JoS1l6d1p2VkgzZEVoS0sydz09");
            // Same text as the entry just above. The list keeps both copies, which raises Count
            // but leaves the result of any Contains check unchanged.
            blocklist.Add("WGFVc3JoS1l6d1p2VkgzZEVoS0sydz09");
            blocklist.Add("WlQySzNMUDZuYWNJNlExV2d2blBmdz09");
            blocklist.Add("REhZSGhiK093QVpZVDd3QmRZN3Nndz09");
            blocklist.Add("NklCTFpDMG1iMEZkZzhHMjlBMUp1dz09");
            blocklist.Add("UEw1ekVyeVpWclNQbXJXN1RiNWJaUT09");
            blocklist.Add("YWNWY1ZOTEN0ZzlHZVFUQlEwOFNPZz09");
            blocklist.Add("MFJydDFKelo5R2dYNTJKVEY0bjFBUT09");
            blocklist.Add("ZXVCUzVpMFNFTmFjZUdvMkRUR1dDdz09");
            blocklist.Add("Qlk2TXBFS2dUQkJIR0RtUnZyUUlEQT09");
            blocklist.Add("aS9reHlHMlNqYjlBREVuZnJCdGs4dz09");
            blocklist.Add("c1BNbzVUbk94Q05lSGIzVEF3aHFVQT09");
            blocklist.Add("YTEwNlpvSllrRUhNbnNuYzRXcytIQT09");
            blocklist.Add("RlliK1pCRjYxUmFWWFMvcC9pMDNtZz09");
            blocklist.Add("RDZxOFJIR2x1V1VtUjYva2lCNklRUT09");
            blocklist.Add("UjJ6ZDg5QUJCN0VwZC9xQ0RaM2hqdz09");
            blocklist.Add("aTRwV0VjSzdFTFlEYnJYT2tCQVd4UT09");
            blocklist.Add("SmlXWUJHdS84dmxpSlNYY09ZZ1d2QT09");
            blocklist.Add("UkpMSEtyc3djZG5iWnJMNXNrSEhwdz09");
            blocklist.Add("VWxtSXJwL1ZkY2l3ZjdQVWI1eEo0QT09");
            blocklist.Add("WTg4Ni9xZE5heDJmQTBMb3M3Q2tidz09");
            blocklist.Add("WW5MUDA2Nys5Z3UvMHIyVjNSYzdNZz09");
            blocklist.Add("UkpZeGx6dkNKS21jcUpNL2VUSWdpdz09");
            blocklist.Add("RmhtcUlGUGY4YnpiaFhnSWtGbGlLUT09");
            blocklist.Add("N0Q3NXpUcVJrUXI4eERaNlB0MTdFdz09");
            blocklist.Add("WEpONHZjdjBXOUpUYXdCczZhcVBtUT09");
            blocklist.Add("ZEhTT3ducVJkNmRuTS9VM1loU3ppQT09");
            blocklist.Add("RzEyVVNiN1hGb3FKNGl6M1Qwcjcydz09");
            blocklist.Add("QmdrVGMwbWk3VTdZQmNhN0p4OVdadz09");
            blocklist.Add("TkYweEZvSWVleUsybFg5Z1UzSldqQT09");
            blocklist.Add("OG92eks4eUdvaEM5NWovbjFOSTNDdz09");
            blocklist.Add("blUxeTdtRE92KzNkVVMxclUySXdCdz09");
            blocklist.Add("OVdvYmdOR2I2QUtlbm9CclA0dUhnQT09");
            blocklist.Add("VEdJRGZ0dW52OWd5UW1WckpaR0dpQT09");
            blocklist.Add("YTEwNlpvSllrRUhNbnNuYzRXcytIQT09");
            blocklist.Add("N1g0dDcrOUo3YjNNVGtKdEplUkhFZz09");
            blocklist.Add("TGRyazAzK0NtSVdRdmltcHFQNDJSdz09");
            blocklist.Add("bTZFTlFFbFVJU2t4K1kybW1YUEgrQT09");
            blocklist.Add("QVJHUXpORDEyenpRL21hT0dNa0F2dz09");
            blocklist.Add("UWEvc0N1MTM0RVZnM0dGVlgrREtTZz09");
            blocklist.Add("QTgrOFllVWZXSGNyWjhORVBLWDZ2UT09");
            blocklist.Add("ekdwRlpBdDFkM2lralVyak1mcFphdz09");
            blocklist.Add("ZjRrY1BMZkN6eEdocFIyWTV1cEE2Zz09");
            blocklist.Add("S0paSFU5VHQ3aVc3bmFvSjBwS2p5dz09");
            blocklist.Add("emhkRzhXMi83ckd5YWx3bkVndmpxdz09");
            blocklist.Add("bktBc2VOcFUrZ3ArSXNmd1pkZ2FQQT09");
            blocklist.Add("cHEzTmpUemluT0J4NkNQZkE5QmMvZz09");
            blocklist.Add("WGFVc3JoS1l6d1p2VkgzZEVoS0sydz09");
            blocklist.Add("cDZwS05Ha1IxU0dpS01zWEVNRVhDUT09");
            blocklist.Add("S25Mc3NBc2QreTg4di84L1BkSC9DQT09");
            blocklist.Add("ajFxWGs3QVpqRTJEbUNYSHBJejZWZz09");
            blocklist.Add("MHpUTHBZNFIreDRCeitJRVd1cWoxUT09");
            blocklist.Add("SXZQbHBXWTdhNFJ2VHJHenY3Vzd5Zz09");
            blocklist.Add("K0l4cDNWSkx5bzUybVNPeGJ3QlhPZz09");
            blocklist.Add("U0NLcllKaW9RRDJDMURvdWwrZ1Mydz09");
            blocklist.Add("SVkwNzJBYVpWSk5KZWQ0c3JsSGdEUT09");
            blocklist.Add("aVdvVDNLbzRpamZ2cTFieUVpaEFCUT09");
            blocklist.Add("N29oVDNndE9XaUpKT3loQ1JPQWpadz09");
            blocklist.Add("bTFaUFdjMTE4WmQxQm1wMWdmZGxFdz09");
            blocklist.Add("Wk01RURoWnRUK1lKaTRvUzZkM3ZsUT09");
            blocklist.Add("MU9QRzVaUnFHb0RvbmZyMXlQSVkwUT09");
            blocklist.Add("cXY0Vm02ZGJaS2hVMk1kbTIyUXFIZz09");
            blocklist.Add("TFNkcEVEMlJsd2g2UENnSXlnUlJrQT09");
            blocklist.Add("MnpSVlBkam44TG1DdVlCcElaYTRQUT09");
            blocklist.Add("SDJ1WmhCalBnakkrUWlrcit5d2V2dz09");
            blocklist.Add("Y2h6dmY0Qk5xWnM3NlB1RWUzWDhNQT09");
            blocklist.Add("U0NLcllKaW9RRDJDMURvdWwrZ1Mydz09");
            blocklist.Add("LytjQk9wN0U0aGdiZ1VkTFJQV2JBZz09");
            blocklist.Add("alZMUHBwUTJXQ0FscG82bHdVRGVzdz09");
            blocklist.Add("RVlSMW5rbVV6cXN2OGxjZ21tYWFDdz09");
            blocklist.Add("ZFNmUXM1RjFucjJYUkZYNExldDV1UT09");
            blocklist.Add("WlYrWFdhTmVOL0NFMWJza1pJOElNZz09");
            blocklist.Add("Y0tRVGlSdnF0elE0OTJmbkRRUjRjQT09");
            blocklist.Add("akdFYlNSNE03K2VJc2ZFK2ZNSkdTUT09");
            blocklist.Add("ekVxejEyd2NTNm4ybXlyN3QzVVZuQT09");
            blocklist.Add("dFJhN3VuU2FacGpUbUdBU3JadC9RUT09");
            blocklist.Add("M0gvTXdEWHNsQmcwdU82Zy9HcG1NUT09");
            blocklist.Add("Z1RqUlBNZ25XVjBEUXlvV1o4enlKUT09");
            blocklist.Add("SXNvNXRlL2M3RDVqZ1NDOE8vb09pQT09");
            blocklist.Add("cnM5ZkdtN3hGSFVweDV0Y2tvNktBUT09");
            blocklist.Add("RGtQcUo3eVd0QWg4QmdvbW1iaEpJUT09");
            blocklist.Add("ZDdKYXI1RlUxS0hvUWNySEtBdzl6dz09");
            blocklist.Add("Tk1vOC9Sakh1UmRNTzNXVEQzUEZtQT09");
            blocklist.Add("ZDdGV3Jpa2wwNHB3YXN3RlNiQ1JZZz09");
            blocklist.Add("dkZpaDRyZFN4Y3ZQeEExL0dzdS96QT09");
            blocklist.Add("RFFZNS84NmVZQUF4bjNtazhZeU9JUT09");
            blocklist.Add("b0F6NXRoUXBwY2pRNUhjQmxodmNqUT09");
            blocklist.Add("MU15dlZkb0JDY1dONzNIVmQ2VUVWQT09");
            blocklist.Add("ZlZGT1lnREZkL2lFMWdGbkdrNi9KZz09");
            blocklist.Add("eUxFRklyaGE3akhZZElHV1pHV1Y3QT09");
            blocklist.Add("OTBraFpCSTQrZktQZHJqMHcrZHRtUT09");
            blocklist.Add("MXFLTTMyR3E4azdIc2J2b094anRqQT09");
            blocklist.Add("VVN0MmdrajBDRXhRbHJ1S3VWa1ZQQT09");
            blocklist.Add("TWR3d2NIaEtMZ0ZReWlqTHR3bWRmUT09");
            blocklist.Add("UmJudjVHcHZJM0NJYzZtMG45d2NhQT09");
            blocklist.Add("aEZFWVYrVnRQNExPMzI0NmhhV3BxZz09");
            blocklist.Add("Ry9LOTg0WEU4VFpEaWV3NE5RNk9jZz09");
            blocklist.Add("N3p4cU9GM0oyMnJnL0RmMmJUNWxHdz09");
            blocklist.Add("SnQ1bkM3TzdwY0xLa0hJT0c5NTJmQT09");
            blocklist.Add("d0p1UjlFalpWcFNLM0NjUkVDZmY3dz09");
            blocklist.Add("SmR4OXVhNHRQSm8xMGR6SkxWYVJiZz09");
            blocklist.Add("eVBkbkVucWVWTERjQVEydEZBVDRWdz09");
            blocklist.Add("ZTZ4SEZSMDdPNWV2Q2NEajFWbjRXQT09");
            blocklist.Add("ZEFOTDVZVUg0MnhTcmRQUGp3cWF6Zz09");
            blocklist.Add("c05XeHFmUGdQZ1JKSjVPdisrNGdMdz09");
            blocklist.Add("ZmdyMHpBWEhMbnYvazBYTERDc0g2QT09");
            blocklist.Add("NFc4bElocjc5dnlqcFhQdkpCQkVrQT09");
            blocklist.Add("UTVYVk5tc3g1QlZwYVhMS2x3OFpOdz09");
            blocklist.Add("RnRGMUdlK3RYWWVWT0V5dDlLS3lRZz09");
            blocklist.Add("ZUltUnlVTHlnTU1uOTZUdS93SEpNdz09");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            blocklist.Add("");
            return blocklist;
        }

        /// <summary>
        /// Builds the message-kind list with codes 1 to 4 in item order, so the code again equals
        /// the index plus one: MessageDocument is at index 3 with code 4. Like the target list, it
        /// is rebuilt on every call, so each caller owns the list it receives.
        /// </summary>
        public static List<ComboboxItem> broadCastMessageTypes()
        {
            List<ComboboxItem> messageTypes = new List<ComboboxItem>();

            // Labels come from Strings at call time, as in the target list. Only the integers are
            // fixed here.
            messageTypes.Add(new ComboboxItem(Strings.Message, 1));
            messageTypes.Add(new ComboboxItem(Strings.MessageImageVideo, 2));
            messageTypes.Add(new ComboboxItem(Strings.MessageAudio, 3));
            messageTypes.Add(new ComboboxItem(Strings.MessageDocument, 4));
            return messageTypes;
        }

        /// <summary>
        /// Process-wide privacy switches, all off at startup. They are plain static auto-properties
        /// with no locking and no change event, so a write from one form is seen by every later
        /// read, but nothing here tells any control to redraw.
        /// </summary>
        public static Boolean blurMessages { get; set; } = false;
        public static Boolean blurProfileName { get; set; } = false;
        /// <summary>
        /// The property names are spelled as declared, so any reference to them must use this exact
        /// spelling.
        /// </summary>
        public static Boolean blurDisplyPoto { get; set; } = false;
        public static Boolean blurConversession { get; set; } = false;
        public static Boolean blurGroupMembers { get; set; } = false;

        /// <summary>
        /// Setting names are declared as static readonly fields rather than const. Their values are
        /// therefore read at run time instead of being copied into the calling code, and they
        /// cannot be used as case labels in a switch statement.
        /// </summary>
        public static readonly string settingName_EnableTrans = "ENABLETRANS";
        public static readonly string settingName_target_language_id = "TRANS_TARGET";
        public static readonly string settingName_source_language_id = "TRANS_SOURCE";
        /// <summary>
        /// The value text matches the field name exactly, including its capitals.
        /// </summary>
        public static readonly string settingName_ENABLED_SM = "ENABLED_SM";
        public static readonly string settingName_SIGNETURE_TEXT = "SIGNETURE_TEXT";
        /// <summary>
        /// Lowercase names for message content kinds. videoNote is the one mixed-case value, so a
        /// case-sensitive comparison against it must match that casing.
        /// </summary>
        public static readonly string media = "media";
        public static readonly string location = "location";
        public static readonly string contact = "contact";
        public static readonly string audio = "audio";
        public static readonly string sticker = "sticker";
        public static readonly string videoNote = "videoNote";
        /// <summary>
        /// Text values for the five blur options. All are lowercase except blurGroupMembers below,
        /// which keeps the casing of its property name.
        /// </summary>
        public static readonly string str_blurprofilename = "blurprofilename";
        public static readonly string str_blurmessages = "blurmessages";
        public static readonly string str_blurdp = "blurdp";
        public static readonly string str_blurconversession = "blurconversession";

        public static readonly string str_blurGroupMembers = "blurGroupMembers";
        /// <summary>
        /// Unlike the other strings in this class, its value starts with an at sign. That character
        /// is part of the stored text, so callers do not add it themselves.
        /// </summary>
        public static readonly string everyone_direct_tag = "@everyone_direct";
    }

}
