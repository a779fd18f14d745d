/*
 * Tests for the settings tool windows opened against a running Session. Each window is built with
 * the account's MainUC, its controls are set directly and its handlers are called, then the test
 * checks both the stored general setting and the effect on the page or the outbox. Stored settings
 * are read back through one repository by name and account id. ChatServer starts a helper process
 * on a loopback port and writes the general settings file so that translation requests go to it,
 * and it removes that file on Dispose. The refusal tests collect message box texts with
 * TestEnv.Messages and then check that nothing was stored or sent.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MaterialSkin.Controls;
using Xunit;

namespace LanviTec.Tests
{
    public class SettingsToolsTests
    {
        /// <summary>
        /// One repository, made after the database reset, used to read settings back.
        /// </summary>
        private readonly SqLiteBaseRepository repo;

        public SettingsToolsTests()
        {
            TestEnv.FreshDb();
            repo = new SqLiteBaseRepository();
        }

        /// <summary>
        /// Selects the languages by the position of their codes among the keys of
        /// bindLanguaheCodes, so it relies on the combos listing them in that order. A successful
        /// save closes the window, which lets callers check IsDisposed.
        /// </summary>
        private static MessageTranslation SaveTranslation(Session s, bool enable, string source, string target)
        {
            var w = new MessageTranslation(s.UC);
            w.Show();
            w.chkEnable.Checked = enable;
            w.cboSource.SelectedIndex = Utils.bindLanguaheCodes().Keys.ToList().IndexOf(source);
            w.cboTarget.SelectedIndex = Utils.bindLanguaheCodes().Keys.ToList().IndexOf(target);
            // The save handler is called directly with a null sender and null event args.
            w.btnSave_Click(null, null);
            return w;
        }

        /// <summary>
        /// Gives null when the setting was never stored.
        /// </summary>
        private string Setting(string name, string profileId) => repo.getGeneralSettingBYNameString(name, profileId);

        [Fact]
        public void Translation_settings_are_stored_and_toggle_the_translate_links()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                // Counts the marker element: "1" while translation is off, "0" once it is on.
                const string hidden = "document.querySelectorAll('#message_translation_disabled').length";
                await TestEnv.WaitFor(() => s.Js(hidden) == "1");
                Assert.True(SaveTranslation(s, true, "en", "pt-BR").IsDisposed);
                Assert.Equal(new[] { "YES", "en", "pt-BR" }, new[] { "ENABLETRANS", "TRANS_SOURCE", "TRANS_TARGET" }.Select(n => Setting(n, s.Id)));
                await TestEnv.WaitFor(() => s.Js(hidden) == "0");
                // A new window must load the stored values, with the target shown by its language
                // name.
                var again = new MessageTranslation(s.UC);
                Assert.True(again.chkEnable.Checked);
                Assert.Equal("Portuguese (Brazil)", again.cboTarget.Text);
                again.Close();
                SaveTranslation(s, false, "en", "pt-BR");
                // Saving "off" a second time, when translation is already off, must still leave
                // "NO" and the marker in place.
                SaveTranslation(s, false, "en", "pt-BR");
                Assert.Equal("NO", Setting("ENABLETRANS", s.Id));
                await TestEnv.WaitFor(() => s.Js(hidden) == "1");
                SaveTranslation(s, true, "en", "pt-BR");
                await TestEnv.WaitFor(() => s.Js(hidden) == "0");
                s.Close();
            });
        }

        [Fact]
        public void A_translate_click_opens_the_translation_from_the_service()
        {
            // The using block disposes the server after the UI work finishes, removing its
            // settings file and stopping its process.
            using (var server = new ChatServer())
            {
                TestEnv.OnUi(async () =>
                {
                    var s = await Session.Start();
                    SaveTranslation(s, true, "", "pt-BR");
                    s.Js("__openChat('15550000002@c.us')");
                    // One translate link appears for the open chat's message inside #main.
                    await TestEnv.WaitFor(() => s.Js("document.querySelectorAll('#main .translateMsg').length") == "1");
                    s.Js("document.querySelector('#main .translateMsg').click()");
                    await TestEnv.WaitFor(() => Application.OpenForms.OfType<Translation>().Any());
                    var t = Application.OpenForms.OfType<Translation>().Single();
                    Assert.Equal("Hello", t.txtMessage.Text);
                    await TestEnv.WaitFor(() => t.txtTranslation.Text != "");
                    Assert.Equal("[pt-BR] Hello", t.txtTranslation.Text);
                    t.Close();
                    s.Close();
                });
            }
        }

        [Fact]
        public void A_blur_switch_is_stored_and_applied()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var w = new BlurSettings(s.UC);
                w.Show();
                Assert.False(w.swMessages.Checked);
                // Toggling the switch stores the value at once, without a save button, and also
                // updates the static blurMessages flag.
                w.swMessages.Checked = true;
                Assert.Equal("True", Setting(statics.str_blurmessages, s.Id));
                Assert.True(statics.blurMessages);
                await TestEnv.WaitFor(() => s.Js("document.querySelectorAll('#LanviTec_blur_messages').length") == "1");
                w.Close();
                var again = new BlurSettings(s.UC);
                Assert.True(again.swMessages.Checked);
                // The picture switch stays off because nothing was stored for it.
                Assert.False(again.swDP.Checked);
                again.swMessages.Checked = false;
                Assert.Equal("False", Setting(statics.str_blurmessages, s.Id));
                Assert.False(statics.blurMessages);
                await TestEnv.WaitFor(() => s.Js("document.querySelectorAll('#LanviTec_blur_messages').length") == "0");
                again.Close();
                s.Close();
            });
        }

        [Fact]
        public void The_link_is_built_from_country_code_number_and_text()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var w = new WhatsAppLinkGenerator(s.UC);
                w.Show();
                w.cboCountry.SelectedIndex = Utils.bindCountryCodes().Keys.ToList().IndexOf("44");
                w.txtNumber.Text = " 7700-900 123";
                w.txtMessage.Text = "Hi there & more?";
                w.btnGenerate_Click(null, null);
                // Spaces and dashes are stripped and the country code goes first, so "44" +
                // "7700900123" gives 447700900123. The text is percent-encoded: a space becomes
                // %20, "&" becomes %26 and "?" becomes %3F.
                Assert.Equal("https://wa.me/447700900123?text=Hi%20there%20%26%20more%3F", w.txtLink.Text);
                // Generating also copies the link to the clipboard.
                Assert.Equal(w.txtLink.Text, Clipboard.GetText());
                w.cboCountry.SelectedIndex = 0;
                w.txtNumber.Text = "+1 555 000 0002";
                w.txtMessage.Text = "";
                w.btnGenerate_Click(null, null);
                // With the first country entry and a number that carries its own +1, the link
                // keeps only the digits and has no text parameter when the message is empty.
                Assert.Equal("https://wa.me/15550000002", w.txtLink.Text);
                w.Close();
                s.Close();
            });
        }

        [Fact]
        public void A_direct_message_reaches_a_number_that_is_not_a_saved_contact()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var w = new SendDirectMessage(s.UC);
                w.Show();
                w.cboCountry.SelectedIndex = Utils.bindCountryCodes().Keys.ToList().IndexOf("1");
                w.txtNumber.Text = "555 000 0004";
                w.txtMessage.Text = "Hello Carol";
                await w.send();
                await TestEnv.WaitFor(() => Session.Outbox().Any(l => (string)l["kind"] == "send"));
                var sent = Session.Outbox().Single(l => (string)l["kind"] == "send");
                Assert.Equal("15550000004@c.us", (string)sent["to"]);
                Assert.Equal("Hello Carol", (string)sent["body"]);
                w.Close();
                s.Close();
            });
        }

        [Fact]
        public void Choosing_a_label_filters_the_chat_list()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var w = new FilterLabel(s.UC);
                w.Show();
                // The labels load asynchronously, so the test waits for the combo to fill.
                await TestEnv.WaitFor(() => w.cboLabels.Items.Count > 0);
                Assert.Equal(new[] { "New customer", "Paid" }, w.cboLabels.Items.Cast<object>().Select(o => o.ToString()));
                w.cboLabels.SelectedIndex = 1;
                // Choosing "Paid" narrows the filter to its single chat.
                await TestEnv.WaitFor(() => s.Js("__chatFilter") == "[\"15550000003@c.us\"]");
                w.Close();
                s.Close();
            });
        }

        [Fact]
        public void An_enabled_signature_is_appended_to_sent_texts()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var w = new MessageSignature(s.UC);
                w.Show();
                // The designer fields are private, so they are reached by name through reflection.
                var box = Session.Field<MaterialMultiLineTextBox2>(w, "materialMultiLineTextBox21");
                var check = Session.Field<MaterialCheckbox>(w, "materialCheckbox1");
                box.Text = "-- Sent by Me";
                check.Checked = true;
                // The saving logic lives in the click handler, which Click invokes by name after
                // the controls are set.
                Click(w);
                Assert.Equal("YES", Setting(statics.settingName_ENABLED_SM, s.Id));
                Assert.Equal("-- Sent by Me", Setting(statics.settingName_SIGNETURE_TEXT, s.Id));
                // Gives the changed setting time to take effect before the message goes out.
                await Task.Delay(1500);
                await s.UC.sendMessage("15550000002", "Ping", 0);
                await TestEnv.WaitFor(() => Session.Outbox().Any(l => (string)l["kind"] == "send"));
                Assert.Equal("Ping\n\n-- Sent by Me", (string)Session.Outbox().Last()["body"]);

                check.Checked = false;
                Click(w);
                Assert.Equal("NO", Setting(statics.settingName_ENABLED_SM, s.Id));
                await Task.Delay(1000);
                await s.UC.sendMessage("15550000002", "Pong", 0);
                // Count 2 because the first send is still in the outbox file.
                await TestEnv.WaitFor(() => Session.Outbox().Count == 2);
                Assert.Equal("Pong", (string)Session.Outbox().Last()["body"]);
                w.Close();
                s.Close();
            });
        }

        /// <summary>
        /// Invokes the private handler with null as both sender and event args.
        /// </summary>
        private static void Click(MessageSignature w) =>
            Session.Call(w, "materialCheckbox1_Click", null, null);

        [Fact]
        public void Exported_settings_are_restored_by_import()
        {
            TestEnv.OnUi(() =>
            {
                string from = repo.AddSession("From"), to = repo.AddSession("To"), file = Path.GetTempFileName();
                repo.setGeneralSettingBYName(statics.settingName_EnableTrans, "YES", from);
                repo.setGeneralSettingBYName(statics.str_blurdp, "True", from);
                // A value with a newline and quotes checks that both survive the export and import
                // round trip.
                repo.setGeneralSettingBYName(statics.settingName_SIGNETURE_TEXT, "Line 1\n\"Line 2\"", from);
                // The target account's own value must be overwritten by the imported one.
                repo.setGeneralSettingBYName(statics.str_blurdp, "False", to);
                new ExportSettings("From", from).export(file);
                Assert.True(new ImportSettings("To", to).import(file));
                Assert.Equal("YES", Setting(statics.settingName_EnableTrans, to));
                Assert.Equal("True", Setting(statics.str_blurdp, to));
                Assert.Equal("Line 1\n\"Line 2\"", repo.getGeneralSettingBYName(statics.settingName_SIGNETURE_TEXT, to).Rows[0]["settingValue"]);
                // Three rows: the three exported settings, with blurdp replaced rather than added
                // twice.
                Assert.Equal(3, repo.getGeneralSettings(to).Rows.Count);
                File.Delete(file);
            });
        }

        [Fact]
        public void A_file_that_is_not_exported_settings_is_refused()
        {
            TestEnv.OnUi(() =>
            {
                string to = repo.AddSession("To"), file = Path.GetTempFileName();
                // Text that isn't JSON, an array, an object without the expected shape, and the
                // JSON null literal must each raise one message and return false.
                foreach (var text in new[] { "not json", "[1,2]", "{\"a\":{\"b\":1}}", "null" })
                {
                    File.WriteAllText(file, text);
                    bool imported = true;
                    Assert.Equal(new[] { Strings.NotASettingsFile }, TestEnv.Messages(() => imported = new ImportSettings("To", to).import(file)));
                    Assert.False(imported);
                }
                // None of the refused files may store anything.
                Assert.Equal(0, repo.getGeneralSettings(to).Rows.Count);
                File.Delete(file);
            });
        }

        [Fact]
        public void Missing_number_message_target_language_or_signature_text_is_refused()
        {
            TestEnv.OnUi(async () =>
            {
                var s = await Session.Start();
                var link = new WhatsAppLinkGenerator(s.UC);
                // A number of only a space and a dash counts as no number.
                link.txtNumber.Text = " - ";
                Assert.Equal(new[] { Strings.PleaseEnterNumber }, TestEnv.Messages(() => link.btnGenerate_Click(null, null)));
                Assert.Equal("", link.txtLink.Text);

                var direct = new SendDirectMessage(s.UC);
                direct.txtMessage.Text = "Hi";
                // send is called without awaiting it. The missing number is reported first, then
                // the blank message.
                Assert.Equal(new[] { Strings.PleaseEnterNumber }, TestEnv.Messages(() => direct.send()));
                direct.txtNumber.Text = "15550000004";
                direct.txtMessage.Text = "  ";
                Assert.Equal(new[] { Strings.PleaseEnterMessage }, TestEnv.Messages(() => direct.send()));

                var translation = new MessageTranslation(s.UC);
                translation.chkEnable.Checked = true;
                Assert.Equal(new[] { Strings.PleaseSelectTargetLanguage }, TestEnv.Messages(() => translation.btnSave_Click(null, null)));
                // A refused save stores nothing.
                Assert.Null(Setting("ENABLETRANS", s.Id));

                var signature = new MessageSignature(s.UC);
                signature.Show();
                Session.Field<MaterialCheckbox>(signature, "materialCheckbox1").Checked = true;
                Click(signature);
                // A refused signature, here one with no text, unchecks the box and stores nothing.
                Assert.False(Session.Field<MaterialCheckbox>(signature, "materialCheckbox1").Checked);
                Assert.Null(Setting(statics.settingName_ENABLED_SM, s.Id));
                foreach (Form f in new Form[] { link, direct, translation, signature }) f.Close();
                await Task.Delay(500);
                // None of the refused actions may have sent anything.
                Assert.Empty(Session.Outbox());
                s.Close();
            });
        }

        /// <summary>
        /// The web-service stand-in on a free port, with the general settings pointing the
        /// translation service at it.
        /// </summary>
        private class ChatServer : IDisposable
        {
            /// <summary>
            /// The child server process, killed on Dispose.
            /// </summary>
            private readonly Process process;

            public ChatServer()
            {
                // Binding to port 0 lets the system choose a free port, which is read and then
                // released for the child process to use.
                var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                listener.Start();
                int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                // Runs ChatServer.exe under mono from the test assembly's folder, passing the port
                // as its argument.
                process = Process.Start(new ProcessStartInfo("mono", "ChatServer.exe " + port)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    WorkingDirectory = Path.GetDirectoryName(typeof(ChatServer).Assembly.Location)
                });
                // Blocks until the server writes its first output line, which is taken as the sign
                // that it is ready.
                process.StandardOutput.ReadLine();
                // Points TranslationBaseUrl at the local server.
                File.WriteAllText(Config.GetGeneralSettingsFilePath(), "{\"TranslationBaseUrl\":\"http://127.0.0.1:" + port + "/\"}");
            }

            public void Dispose()
            {
                // Deletes the settings file first, then kills the server and waits for it to exit.
                File.Delete(Config.GetGeneralSettingsFilePath());
                process.Kill();
                process.WaitForExit();
            }
        }
    }
}
