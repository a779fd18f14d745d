/*
 * Round-trip tests against a freshly created SQLite database and static helpers. They cover a
 * per-profile general setting, campaign report HTML, key-marker substitution, the activation file,
 * the fixed target and message type lists, and the key filter of the integer text box. Each test
 * gets its own empty database because xUnit runs the constructor before every test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanviTec.CustomInputs;
using LanviTec.Models;
using WASender.Models;
using Xunit;

namespace LanviTec.Tests
{
    public class BuildTests
    {
        private readonly SqLiteBaseRepository repo;

        public BuildTests()
        {
            // The database is reset before the repository is built, so no rows from an earlier
            // test are visible.
            TestEnv.FreshDb();
            repo = new SqLiteBaseRepository();
        }

        [Fact]
        public void General_setting_round_trips_and_updates_in_place()
        {
            repo.setGeneralSettingBYName(statics.settingName_EnableTrans, "YES", "p1");
            // The second write to the same name and profile replaces the first; the row-count
            // check below shows no second row is added.
            repo.setGeneralSettingBYName(statics.settingName_EnableTrans, "NO", "p1");
            Assert.Equal("NO", repo.getGeneralSettingBYNameString(statics.settingName_EnableTrans, "p1"));
            Assert.Equal(1, repo.getGeneralSettingBYName(statics.settingName_EnableTrans, "p1").Rows.Count);
            // A profile with no stored value may come back as null or empty, and the null-coalesce
            // accepts either.
            Assert.Equal("", repo.getGeneralSettingBYNameString(statics.settingName_EnableTrans, "p2") ?? "");

            // A table a query returned stays filled when the same repository runs the next query.
            repo.AddSession("Kept");
            var sessions = repo.ReadData();
            // This query runs after `sessions` was read; the session row is still read from
            // `sessions` afterwards.
            repo.getGeneralSettingBYName(statics.settingName_EnableTrans, "p1");
            Assert.Equal("Kept", sessions.Rows[0]["sessionName"]);
        }

        [Fact]
        public void Report_counts_success_and_failure_and_encodes_values()
        {
            var model = new BroadcastTransactionModel
            {
                message = "<b>Sale</b>",
                numbers = new List<NumberStatusModel>
                {
                    new NumberStatusModel { number = "1", isSent = true, status = "Sent" },
                    new NumberStatusModel { number = "2", isSent = false, status = "<i>bad</i>" },
                },
                groups = new List<WAPI_GroupModel> { new WAPI_GroupModel { GroupName = "G&G", isSent = true, status = "Sent" } },
            };
            string html = Utils.GenerateReport(model);
            // Number 1 and group G&G count as sent (2) and number 2 as failed (1), so groups count
            // toward the totals along with numbers.
            Assert.Contains(Strings.TotalSuccess + " = 2", html);
            Assert.Contains(Strings.TotalFail + " = 1", html);
            // The message, each status and each group name are HTML-encoded; the raw `<i>bad</i>`
            // must not appear anywhere.
            Assert.Contains("&lt;b&gt;Sale&lt;/b&gt;", html);
            Assert.Contains("&lt;i&gt;bad&lt;/i&gt;", html);
            Assert.Contains("G&amp;G", html);
            Assert.DoesNotContain("<i>bad</i>", html);
        }

        [Fact]
        public void Key_markers_are_replaced()
        {
            var parameters = new List<ParameterModel> { new ParameterModel { ParameterName = "Name", ParameterValue = "Ann" } };
            // The first line gets {{Name}} from the parameters and loses the backticks. On the
            // second line `KEY :a|a` offers only "a" as a choice, and RANDOM becomes a five-digit
            // number from 10000 to 49999.
            string text = Utils.ReplaceKeyMarker("Hi {{Name}} `x`\n{{ KEY :a|a}} {{ RANDOM }}", parameters);
            var lines = text.Split('\n');
            Assert.Equal("Hi Ann x", lines[0]);
            Assert.Matches("^a [1-4][0-9]{4}$", lines[1]);
            // Marker matching is case-sensitive: {{name}} does not match the parameter "Name" and
            // is left as it is.
            Assert.Equal("{{name}}", Utils.ReplaceKeyMarker("{{name}}", parameters));
        }

        [Fact]
        public void Activation_is_always_refused()
        {
            string file = Path.Combine(TestEnv.DataDir, Config.ActivationFile);
            string log = Path.Combine(Config.GetProcessLoggerFolderPath(), "CheckingForActivation.log");
            File.Delete(log);
            // The activation key is Base64 JSON holding a purchase code; writing it creates the
            // activation file, but the product still reports as inactive.
            Config.ActivateProduct(Config.Base64Encode("{\"PurchaseCode\":\"x\"}"));
            Assert.True(File.Exists(file));
            Assert.False(Config.IsProductActive());
            Assert.False(File.Exists(log)); // logging is off
            Assert.False(Config.ValidatePurhaseCode());
            Assert.Null(Config.getEndDate());
            // A key that isn't Base64 is also accepted without an exception, and deactivating
            // deletes the activation file.
            Config.ActivateProduct("key");
            Config.deActivateProduct();
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void Static_lists_carry_their_codes()
        {
            // Target types have ids 1 to 5, and index 4 (id 5) is the Excel upload entry.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, statics.broadCasttargetTypes().Select(i => i.Id));
            Assert.Equal(Strings.UploadExcel, statics.broadCasttargetTypes()[4].Name);
            Assert.Equal(new[] { 1, 2, 3, 4 }, statics.broadCastMessageTypes().Select(i => i.Id));
        }

        /// <summary>
        /// Subclass that exposes the protected OnKeyPress, so a test can see whether a key press is
        /// marked Handled, which means rejected.
        /// </summary>
        private class KeyBox : Int32TextBox
        {
            public bool Swallows(char c) { var e = new KeyPressEventArgs(c); OnKeyPress(e); return e.Handled; }
        }

        [Fact]
        public void Int32_box_accepts_digits_leading_minus_and_backspace_only()
        {
            TestEnv.OnUi(() =>
            {
                var box = new KeyBox();
                Assert.False(box.Swallows('7'));
                Assert.False(box.Swallows('\b'));
                Assert.False(box.Swallows('-'));
                Assert.True(box.Swallows('a'));
                // With the caret at the end of "12", a minus is rejected; the minus is allowed
                // only where it can lead the number.
                box.Text = "12";
                box.SelectionStart = 2;
                Assert.True(box.Swallows('-'));
            });
        }
    }
}
