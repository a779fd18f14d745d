using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanviTec.Tests
{
    /// <summary>
    /// Runs the tests from the program's output folder (the code reads its files by relative path)
    /// on one UI thread with a message loop, as the program itself runs.
    /// </summary>
    public static class TestEnv
    {
        public static readonly string ProgramDir = typeof(TestEnv).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .First(a => a.Key == "ProgramDir").Value;
        public static readonly string DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LanviTec");
        private static Form host;

        static TestEnv()
        {
            Directory.SetCurrentDirectory(ProgramDir);
            var ready = new ManualResetEventSlim();
            Form form = null;
            var thread = new Thread(() =>
            {
                form = new Form { ShowInTaskbar = false, Opacity = 0 };
                form.Load += (s, e) => ready.Set();
                Application.Run(form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            host = form;
        }

        /// <summary>
        /// Closes the windows earlier tests left open and replaces the program's working database
        /// with a fresh copy of the shipped db.db (by a rename, so nothing sees a half-written file).
        /// </summary>
        public static void FreshDb()
        {
            OnUi(() =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != host).ToList())
                {
                    f.Close();
                    f.Dispose();
                }
            });
            string db = Path.Combine(DataDir, "SysFiles", "db.db");
            if (!File.Exists(db))
            {
                Config.GetSysFolderPath();
                return;
            }
            File.Copy("db.db", db + ".new", true);
            File.Replace(db + ".new", db, null);
        }

        /// <summary>
        /// Runs body on the UI thread and waits for it (and everything it awaits) to finish.
        /// </summary>
        public static void OnUi(Func<Task> body, int timeoutSeconds = 120)
        {
            var done = new TaskCompletionSource<bool>();
            host.BeginInvoke((Action)(async () =>
            {
                try { await body(); done.SetResult(true); }
                catch (Exception ex) { done.SetException(ex); }
            }));
            if (!done.Task.Wait(TimeSpan.FromSeconds(timeoutSeconds)))
                throw new TimeoutException("UI work did not finish");
            done.Task.GetAwaiter().GetResult();
        }

        public static void OnUi(Action body) => OnUi(() => { body(); return Task.FromResult(true); });

        /// <summary>
        /// On the UI thread: runs act and closes every message box it shows; returns their texts.
        /// </summary>
        public static List<string> Messages(Action act)
        {
            var texts = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                    f.Close();
                }
            };
            timer.Start();
            try { act(); }
            finally { timer.Stop(); }
            return texts;
        }

        /// <summary>
        /// Polls condition on the UI thread, letting the message loop run between polls.
        /// </summary>
        public static async Task WaitFor(Func<bool> condition, int timeoutSeconds = 60)
        {
            var end = DateTime.Now.AddSeconds(timeoutSeconds);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException("condition not reached");
                await Task.Delay(100);
            }
        }
    }
}
