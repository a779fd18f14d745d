/*
 * Centralises where the application keeps its data and how it checks activation. Most methods
 * build a path under the machine-wide common application data directory, creating the base folder
 * and the requested subfolder when missing, so callers never create directories themselves.
 * Several also seed files from the current working directory into SysFiles, refreshing a copy when
 * the source is newer. The activation readers read the activation file, base64-decode and decrypt
 * it through Level1, deserialize a SecurityModel and test its activation code against bbList,
 * clearing WPPHelper.isProductActivated when they reject it. isWPPReady ties the two together by
 * injecting from the SysFiles folder into a WebView2 page.
 */
using MSBSecurity;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Text;
using LanviTec;
using LanviTec.Models;
using System.Security.Principal;
using System.Diagnostics;
using WASender.Models;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.WinForms;
using System.Windows.Forms;

namespace LanviTec
{
    public class Config
    {
        /// <summary>
        /// Mutable global flag, unlike the readonly names below; no method in this class reads it.
        /// </summary>
        public static bool IsDemoMode = false;

        /// <summary>
        /// These are bare names, not paths; the Get* methods below join each one to the common
        /// application data directory.
        /// </summary>
        public static readonly string WaSenderFolderName = "LanviTec";
        public static readonly string KeyMarkersFile = "KeyMarkers.txt";
        public static readonly string GeneralSettingsFile = "GeneralSettings.txt";
        public static readonly string ChromeProfileFolder = "ChromeProfile";
        public static readonly string ChromeProfileBotFolder = "ChromeProfileBot";
        public static readonly string ChromeProfileGMAPFolder = "ChromeProfileGMAP";
        public static readonly string ActivationFile = "Activation.txt";
        public static readonly string ProcessLoggerFolderName = "ProcessLogger";
        public static readonly string ErrorLoggerFolderName = "ErrorLogger";
        public static readonly string TempFolderName = "temp";
        public static readonly string MasterKeyName = "masterkey";
        public static readonly string SysFilesFolder = "SysFiles";
        public static readonly string ProfilesFolder = "Profiles";

        /// <summary>
        /// Both aliases equal SysFilesFolder, so chromedriver.exe, the injected script folder,
        /// db.db and chatTemplate.csv share one directory. GetChromeDriverFolder, WAPIFolderFolder
        /// and GetSysFolderPath therefore all return the same path.
        /// </summary>
        public static readonly string ChromeDriverFolder = SysFilesFolder;

        public static readonly string WAPIFolder = SysFilesFolder;
        /// <summary>
        /// While this is false, IsProductActive still writes its log lines but skips
        /// logger.Complete on every exit path.
        /// </summary>
        public static readonly bool isLoggingEnable = false;
        /// <summary>
        /// Filled once, when Config is first touched, from statics.getBlocklist. Both
        /// ValidatePurhaseCode variants reject a stored activation code that appears here. An
        /// exception inside getBlocklist surfaces as a TypeInitializationException on the first
        /// access to any Config member.
        /// </summary>
        static System.Collections.Generic.List<string> bbList = statics.getBlocklist();

        /// <summary>
        /// Fixed at 1; no method in this class reads it.
        /// </summary>
        public static readonly int SendingType = 1;
       
        /// <summary>
        /// Throws FormatException for input that isn't valid base64. For example, "SGk=" decodes to
        /// bytes 72 and 105 and returns "Hi".
        /// </summary>
        public static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

        /// <summary>
        /// Searches the selected tab's whole control tree (Find with searchAllChildren true) and
        /// returns the first control named webView21, cast with as. With no tab selected,
        /// SelectedIndex is -1 and the TabPages indexer throws. Find returns an empty array when
        /// nothing matches, so [0] throws IndexOutOfRangeException. A match of another type yields
        /// null.
        /// </summary>
        public static WebView2 GetActiveWebView(TabControl tabControl1)
        {
            int idx = tabControl1.SelectedIndex;
            string name = tabControl1.TabPages[idx].Name;
            TabPage currentPage = tabControl1.SelectedTab;
            WebView2 control = currentPage.Controls.Find("webView21", true)[0] as WebView2;
            return control;
        }

        /// <summary>
        /// Returns false when WPPHelper.isWaInited reports the page is not ready. It returns true
        /// when the page is ready and the script is already present. Otherwise it injects from
        /// WAPIFolderFolder() and returns true only if InjectWapi answers exactly "true", so "True"
        /// or "1" counts as failure.
        /// </summary>
        public static async Task<bool> isWPPReady(WebView2 webView21)
        {
            var isReady = await WPPHelper.isWaInited(webView21);
            if (isReady)
            {
                var isInject = await WPPHelper.isWPPinjected(webView21);
                // Already injected: nothing to do, so control falls through to the return true
                // below.
                if (isInject)
                {
                    
                }
                else
                {
                    // WAPIFolderFolder also seeds or refreshes chatTemplate.csv as a side effect,
                    // so each injection attempt may copy that file.
                    var text = await WPPHelper.InjectWapi(webView21, WAPIFolderFolder());

                    if (text == "true")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;

        }

        /// <summary>
        /// Removes the activation file from two places: the machine-wide common folder and the
        /// per-user roaming folder. Either folder is created first if missing, and a file that is
        /// already absent is simply skipped. The other methods here that build the activation path
        /// themselves read only the common copy.
        /// </summary>
        public static void deActivateProduct()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }

            string activationFile = Path.Combine(WaSenderFolder, ActivationFile);
            if (File.Exists(activationFile))
            {
                File.Delete(activationFile);
            }

            string folderPath2 = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            WaSenderFolder = Path.Combine(folderPath2, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }
            activationFile = Path.Combine(WaSenderFolder, ActivationFile);
            if (File.Exists(activationFile))
            {
                File.Delete(activationFile);
            }
        }

        /// <summary>
        /// Always returns a non-null model. It returns defaults when the file is missing, when
        /// reading or parsing throws, or when the content deserializes to null. Deserialization
        /// gives null for an empty file or the JSON literal null. Errors are swallowed, so a
        /// corrupt settings file silently behaves like a fresh install.
        /// </summary>
        public static GeneralSettingsModel GetSettings()
        {
            string filePath = GetGeneralSettingsFilePath();
            try
            {
                if (File.Exists(filePath))
                {
                    var json = File.ReadAllText(filePath);
                    GeneralSettingsModel settings = JsonConvert.DeserializeObject<GeneralSettingsModel>(json);
                    if (settings == null)
                        settings = new GeneralSettingsModel();

                    return settings;
                }
                else
                {
                    return new GeneralSettingsModel();
                }
            }
            catch (Exception)
            {
                return new GeneralSettingsModel();
            }

        }


        /// <summary>
        /// Returns false when the common activation file doesn't exist. Otherwise it decodes and
        /// decrypts the file, deserializes a SecurityModel and awaits Level1.ValidatePurchaseStrong
        /// on the stored purchase code. It then returns false and clears
        /// WPPHelper.isProductActivated if the stored activationCode is in bbList, and true if it
        /// isn't.
        /// </summary>
        public async static Task<bool> ValidatePurhaseCodeAsync()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }

            string activationFile = Path.Combine(WaSenderFolder, ActivationFile);
            if (File.Exists(activationFile))
            {
                try
                {
                    var settings = File.ReadAllText(activationFile);
                    var decodeSettings = Level1.Base64Decode(settings);
                    var plainSettings = Level1.DecryptString(decodeSettings);
                    SecurityModel securityModel = Newtonsoft.Json.JsonConvert.DeserializeObject<SecurityModel>(plainSettings);
                    
                    PurchaseCodeModel validatePurchase = await Level1.ValidatePurchaseStrong(securityModel.PurchaseCode);

                    if (bbList.Where(x => x == securityModel.activationCode).Count() > 0)
                    {
                        WPPHelper.isProductActivated = false;
                        return false;
                    }
                    else
                    {
                        return true;
                    }

                }
                catch (Exception ex)
                {
                    // Any exception whose message mentions the purchase-check host counts as a
                    // pass. Every other failure clears the activation flag and propagates to the
                    // caller, unlike the synchronous variant, which returns false. A null
                    // SecurityModel also lands here as a NullReferenceException.
                    if (ex.Message.Contains("api.envato.com"))
                    {
                        return true;
                    }
                    WPPHelper.isProductActivated = false;

                    throw ex;
                }
            }
            return false;
        }
        /// <summary>
        /// Same steps as ValidatePurhaseCodeAsync but calls the blocking Level1.ValidatePurchase.
        /// Apart from the host-message case, every exception becomes a false return instead of
        /// propagating.
        /// </summary>
        public static bool ValidatePurhaseCode()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }

            string activationFile = Path.Combine(WaSenderFolder, ActivationFile);
            if (File.Exists(activationFile))
            {
                try
                {
                    var settings = File.ReadAllText(activationFile);
                    var decodeSettings = Level1.Base64Decode(settings);
                    var plainSettings = Level1.DecryptString(decodeSettings);
                    SecurityModel securityModel = Newtonsoft.Json.JsonConvert.DeserializeObject<SecurityModel>(plainSettings);

                    PurchaseCodeModel validatePurchase = Level1.ValidatePurchase(securityModel.PurchaseCode);

                    if (bbList.Where(x => x == securityModel.activationCode).Count() > 0)
                    {
                        WPPHelper.isProductActivated = false;
                        return false;
                    }
                    else
                    {
                        return true;
                    }

                }
                catch (Exception ex)
                {
                    if (ex.Message.Contains("api.envato.com"))
                    {
                        return true;
                    }
                    WPPHelper.isProductActivated = false;

                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the current process token carries the built-in Administrators role. Under
        /// UAC, an administrator's non-elevated process reports false.
        /// </summary>
        public static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Leaves the decision to Level1.IsProductActive, which receives only the folder and file
        /// names, and logs each step. Exception handling then decides between exiting the process
        /// and deleting the activation file.
        /// </summary>
        public static bool IsProductActive()
        {
            Logger logger = new Logger("CheckingForActivation");

            String folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            logger.WriteLog("FolderPath= " + folderPath);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            logger.WriteLog("WaSenderFolderpath= " + WaSenderFolder);
            if (!Directory.Exists(WaSenderFolder))
            {
                logger.WriteLog("WaSenderFolderpath= Not Exists");
                Directory.CreateDirectory(WaSenderFolder);
                logger.WriteLog("WaSenderFolderpath= Created");


            }

            // Built here because the catch block below deletes this exact file.
            string activationFile = Path.Combine(WaSenderFolder, ActivationFile);
            try
            {
                logger.WriteLog("Checking Is ProductActive");
                bool isProductActive = Level1.IsProductActive(WaSenderFolderName, ActivationFile);

               

                logger.WriteLog("isProductActive= " + isProductActive);
                if (isLoggingEnable == true)
                    logger.Complete();
                return isProductActive;
            }
            catch (System.Exception ex)
            {


                logger.WriteLog("isProductActive= error - " + ex.Message);


                logger.WriteLog("isProductActive= error - " + ex.StackTrace);


                // A message containing "internet" is treated as being offline: the user sees the
                // offline message and Environment.Exit(1) ends the process at this point.
                if (ex.Message.Contains("internet"))
                {

                    Utils.showError(Strings.YouareOffline, Strings.AppName);
                    Environment.Exit(1);
                    if (isLoggingEnable == true)
                        logger.Complete();
                    return false;
                }
                logger.WriteLog("Deleting the file");
                // Every other failure deletes the common activation file, so the user has to
                // activate again; File.Delete does nothing if the file is already gone.
                File.Delete(activationFile);
                if (isLoggingEnable == true)
                    logger.Complete();
                return false;
            }
        }

        /// <summary>
        /// Returns the stored EndDate only when the file's activationCode equals the base64 of
        /// Level1.getKey(). A missing file or a mismatched code returns null.
        /// </summary>
        public static DateTime? getEndDate()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }

            string activationFile = Path.Combine(WaSenderFolder, ActivationFile);
            if (File.Exists(activationFile))
            {
                try
                {

                    var settings = File.ReadAllText(activationFile);
                    var decodeSettings = Level1.Base64Decode(settings);
                    var plainSettings = Level1.DecryptString(decodeSettings);
                    SecurityModel securityModel = JsonConvert.DeserializeObject<SecurityModel>(plainSettings);

                    // The stored code is compared against a base64 string, so the value written at
                    // activation must use the same encoding of the same key.
                    string key = Level1.Base64Encode(Level1.getKey());

                    // This inner catch covers the comparison, so a null SecurityModel (for
                    // example, empty decrypted text) returns null at the end without deleting the
                    // file.
                    try
                    {
                        if (key == securityModel.activationCode)
                        {
                            return securityModel.EndDate;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception ex)
                {
                    // Failure to read, decode, decrypt or deserialize removes the activation file
                    // and returns null.
                    File.Delete(activationFile);
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the SysFiles folder after seeding it from the current working directory. db.db
        /// is copied only when absent, so an existing database is never overwritten.
        /// chatTemplate.csv is copied when absent or when the source has a newer last-write time.
        /// The sources are relative paths, so the result depends on the current directory.
        /// </summary>
        public static string GetSysFolderPath()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }

            string SysFiles = Path.Combine(WaSenderFolder, SysFilesFolder);
            if (!Directory.Exists(SysFiles))
            {
                Directory.CreateDirectory(SysFiles);
            }
            // The "\\" joins hard-code the Windows separator, unlike the Path.Combine calls above.
            // File.Copy throws FileNotFoundException when the source is missing from the working
            // directory.
            if (!File.Exists(SysFiles + "\\db.db"))
            {
                File.Copy("db.db", SysFiles + "\\db.db");
            }
            if (!File.Exists(SysFiles + "\\chatTemplate.csv"))
            {
                File.Copy("chatTemplate.csv", SysFiles + "\\chatTemplate.csv",true);
            }
            else
            {
                var dbDateDestination = File.GetLastWriteTime(SysFiles + "\\chatTemplate.csv");
                var dbDateSource = File.GetLastWriteTime("chatTemplate.csv");

                
                // Example: a destination last written on the 1st and a source on the 3rd compares
                // older, so the template is overwritten. A missing source reports the year 1601
                // from GetLastWriteTime, so it never triggers a copy.
                if (dbDateDestination < dbDateSource)
                {
                    File.Copy("chatTemplate.csv", SysFiles + "\\chatTemplate.csv", true);
                }
            }

          
            return SysFiles;
        }


        /// <summary>
        /// Create-on-demand path for the Profiles subfolder; repeated calls return the same path
        /// and do nothing once it exists.
        /// </summary>
        public static string GetProfilesFolderPath()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }
            string profilesFolder = Path.Combine(WaSenderFolder, ProfilesFolder);
            if (!Directory.Exists(profilesFolder))
            {
                Directory.CreateDirectory(profilesFolder);
            }

            return profilesFolder;
        }

        /// <summary>
        /// Keeps only ASCII digits, ASCII letters, '.' and '_'. For example, "My File-1.txt"
        /// becomes "MyFile1.txt". Accented letters such as 'é' are dropped, an empty string returns
        /// empty, and null throws NullReferenceException in the foreach.
        /// </summary>
        public static string RemoveSpecialCharacters(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '.' || c == '_')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Inverse of Base64Decode through UTF-8: "Hi" becomes "SGk=". Null input throws
        /// ArgumentNullException from GetBytes.
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Create-on-demand path for the temp subfolder under the common base folder.
        /// </summary>
        public static string GetTempFolderPath()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }
            string tempFolder = Path.Combine(WaSenderFolder, TempFolderName);
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }

            return tempFolder;
        }

        /// <summary>
        /// The local named ChromeProfileFolder hides the static field of that name; here it holds
        /// the ProcessLogger folder path.
        /// </summary>
        public static string GetProcessLoggerFolderPath()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }
            string ChromeProfileFolder = Path.Combine(WaSenderFolder, ProcessLoggerFolderName);
            if (!Directory.Exists(ChromeProfileFolder))
            {
                Directory.CreateDirectory(ChromeProfileFolder);
            }

            return ChromeProfileFolder;
        }

        /// <summary>
        /// Writes the given string verbatim to the common activation file, replacing any existing
        /// file. The readers above base64-decode, decrypt and parse it as SecurityModel JSON, so
        /// the caller must pass text already in that form, or later checks will fail or delete the
        /// file.
        /// </summary>
        public static void ActivateProduct(string ActivationKey)
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }
            string activationFile = Path.Combine(WaSenderFolder, ActivationFile);
            if (!File.Exists(activationFile))
            {
                File.WriteAllText(activationFile, ActivationKey);
            }
            else
            {
                File.Delete(activationFile);
                File.WriteAllText(activationFile, ActivationKey);
            }
        }





        /// <summary>
        /// Returns only the path; the KeyMarkers file itself is not created.
        /// </summary>
        public static string GetKeyMarkersFilePath()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }
            return Path.Combine(WaSenderFolder, KeyMarkersFile);

        }

        /// <summary>
        /// Returns only the path. GetSettings treats a missing file here as default settings.
        /// </summary>
        public static string GetGeneralSettingsFilePath()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }
            return Path.Combine(WaSenderFolder, GeneralSettingsFile);

        }



        /// <summary>
        /// Create-on-demand path for the ChromeProfile subfolder.
        /// </summary>
        public static string GetChromeProfileFolder()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }
            string chromeProfileFolder = Path.Combine(WaSenderFolder, ChromeProfileFolder);
            if (!Directory.Exists(chromeProfileFolder))
            {
                Directory.CreateDirectory(chromeProfileFolder);
            }

            return chromeProfileFolder;
        }

        /// <summary>
        /// Returns the SysFiles folder after making sure chromedriver.exe is present. The driver is
        /// copied from the working directory when absent, or overwritten when the source's
        /// last-write time is newer, using the same rule as chatTemplate.csv in GetSysFolderPath.
        /// </summary>
        public static string GetChromeDriverFolder()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }

            string ChromeDriverFolders = Path.Combine(WaSenderFolder, ChromeDriverFolder);
            if (!Directory.Exists(ChromeDriverFolders))
            {
                Directory.CreateDirectory(ChromeDriverFolders);
            }
            if (!File.Exists(ChromeDriverFolders + "\\chromedriver.exe"))
            {
                // No overwrite flag is needed because this branch runs only when the destination
                // is absent; a missing source throws FileNotFoundException.
                File.Copy("chromedriver.exe", ChromeDriverFolders + "\\chromedriver.exe");
            }
            else
            {
                var dbDateDestination = File.GetLastWriteTime(ChromeDriverFolders + "\\chromedriver.exe");
                var dbDateSource = File.GetLastWriteTime("chromedriver.exe");


                if (dbDateDestination < dbDateSource)
                {
                    File.Copy("chromedriver.exe", ChromeDriverFolders + "\\chromedriver.exe",true);
                }
            }

            return ChromeDriverFolders;
        }



        /// <summary>
        /// Returns the same SysFiles path that isWPPReady passes to WPPHelper.InjectWapi. On the
        /// way it seeds or refreshes chatTemplate.csv there with the newer-source rule, so any call
        /// can copy that file.
        /// </summary>
        public static string WAPIFolderFolder()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }

            string ChromeDriverFolders = Path.Combine(WaSenderFolder, ChromeDriverFolder);
            if (!Directory.Exists(ChromeDriverFolders))
            {
                Directory.CreateDirectory(ChromeDriverFolders);
            }
            if (!File.Exists(ChromeDriverFolders + "\\chatTemplate.csv"))
            {
                    File.Copy("chatTemplate.csv", ChromeDriverFolders + "\\chatTemplate.csv", true);
            }
            else
            {
                var dbDateDestination = File.GetLastWriteTime(ChromeDriverFolders + "\\chatTemplate.csv");
                var dbDateSource = File.GetLastWriteTime("chatTemplate.csv");


                if (dbDateDestination < dbDateSource)
                {
                    File.Copy("chatTemplate.csv", ChromeDriverFolders + "\\chatTemplate.csv",true);
                }
            }

            return ChromeDriverFolders;
        }
        /// <summary>
        /// Create-on-demand path for the ChromeProfileBot subfolder; this is a separate directory
        /// from the one GetChromeProfileFolder returns.
        /// </summary>
        public static string GetChromeProfileFolderBot()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }
            string ChromeProfileFolder = Path.Combine(WaSenderFolder, ChromeProfileBotFolder);
            if (!Directory.Exists(ChromeProfileFolder))
            {
                Directory.CreateDirectory(ChromeProfileFolder);
            }

            return ChromeProfileFolder;
        }


        /// <summary>
        /// Create-on-demand path for the ChromeProfileGMAP subfolder, following the same pattern as
        /// the other profile folders.
        /// </summary>
        public static string GetChromeProfileFolderGMAP()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string WaSenderFolder = Path.Combine(folderPath, WaSenderFolderName);
            if (!Directory.Exists(WaSenderFolder))
            {
                Directory.CreateDirectory(WaSenderFolder);
            }
            string ChromeProfileFolder = Path.Combine(WaSenderFolder, ChromeProfileGMAPFolder);
            if (!Directory.Exists(ChromeProfileFolder))
            {
                Directory.CreateDirectory(ChromeProfileFolder);
            }

            return ChromeProfileFolder;
        }

    }
}
