/*
 * Shows a message and its translation, fetched from the translation service (a LibreTranslate
 * API) at the base URL of the general settings. No source language means the service detects it.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using MaterialSkin.Controls;
using Newtonsoft.Json.Linq;

namespace LanviTec
{
    public class Translation : MyMaterialPopOp
    {
        public MaterialMultiLineTextBox2 txtMessage, txtTranslation;

        public Translation(string message, string sourceCode, string targetCode)
        {
            Text = Strings.Translation;
            ClientSize = new Size(480, 330);
            txtMessage = new MaterialMultiLineTextBox2 { Text = message, ReadOnly = true, Location = new Point(12, 12), Size = new Size(456, 150) };
            txtTranslation = new MaterialMultiLineTextBox2 { ReadOnly = true, Location = new Point(12, 170), Size = new Size(456, 150) };
            Controls.Add(txtMessage);
            Controls.Add(txtTranslation);
            Load += async (s, e) =>
            {
                try
                {
                    txtTranslation.Text = await translate(message, sourceCode == "" ? "auto" : sourceCode, targetCode);
                }
                catch (Exception ex)
                {
                    Utils.showError(ex.Message);
                }
            };
        }

        private static async Task<string> translate(string text, string source, string target)
        {
            var values = new NameValueCollection { { "q", text }, { "source", source }, { "target", target }, { "format", "text" } };
            using (var client = new WebClient())
            {
                byte[] answer = await client.UploadValuesTaskAsync(Config.GetSettings().TranslationBaseUrl + "translate", values);
                return (string)JObject.Parse(Encoding.UTF8.GetString(answer))["translatedText"];
            }
        }
    }
}
