/*
 * Test helpers: the server stand-in on a free port, and one UI thread on which the page is opened as
 * the host opens it and driven as a user drives it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Obsalin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The static constructor runs once per test run, so all tests share one local server and one
    /// UI thread, and the assembly attribute keeps them from running in parallel.
    /// </summary>
    public static class Ui
    {
        public static readonly string BaseUrl;
        public static readonly string SessionFile = AppDomain.CurrentDomain.BaseDirectory + "Sessions/demo/1/664.json";
        private static Form anchor;

        static Ui()
        {
            // Port 0 lets the system pick a free port; the listener is stopped so the script can
            // bind that number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = Process.Start("python3", $"\"{AppDomain.CurrentDomain.BaseDirectory}../../../../stubs/server.py\" {BaseUrl.Split(':')[2]}");
            AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
            // Polls up to 100 times, 100 ms apart; a WebException means the server is not
            // listening yet.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                try { new WebClient().DownloadString(BaseUrl); break; } catch (WebException) { }
            Form form = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                form = new Form();
                // Reading Handle creates the window so Invoke works, and only then is the waiting
                // thread released.
                _ = form.Handle;
                ready.Set();
                // A message loop with no main form runs as long as the process does, and the
                // background flag keeps it from holding the process open.
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            anchor = form;
        }

        public static T Do<T>(Func<T> work) => (T)anchor.Invoke(work);

        public static void Do(Action work) => anchor.Invoke(work);

        /// <summary>
        /// Post does not wait, which Open needs because opening the page may show a modal dialog.
        /// </summary>
        public static void Post(Action work) => anchor.BeginInvoke(work);

        public static void Until(Func<bool> condition, string what)
        {
            // The condition runs on the UI thread every 100 ms, and the test fails after 15
            // seconds.
            for (var end = DateTime.Now.AddSeconds(15); !Do(condition); Thread.Sleep(100))
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
        }

        public static FrmAdpostInternational Open(AppSession saved = null, DialogResult answer = DialogResult.None)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SessionFile));
            File.WriteAllText(SessionFile, JsonConvert.SerializeObject(saved ?? new AppSession("664", "", new AppSettings())));
            FrmAdpostInternational page = null;
            Post(() => page = Host.Program.Open(BaseUrl));
            if (answer != DialogResult.None)
                Answer(answer);
            // The page counts as open once the control named WebView has text containing "Ads".
            Until(() => page != null && Get<Control>(page, "WebView").Text.Contains("Ads"), "the search page");
            return page;
        }

        public static T Get<T>(Form form, string name) => (T)(object)form.Controls.Find(name, true).First();

        public static void Answer(DialogResult result)
        {
            Until(() => Application.OpenForms.Cast<Form>().Any(f => f.Modal), "a dialog");
            // Setting DialogResult on the last modal form closes it with the chosen answer.
            Do(() => Application.OpenForms.Cast<Form>().Last(f => f.Modal).DialogResult = result);
        }

        public static T Field<T>(object page, string name) =>
            Do(() => (T)typeof(FrmAdpostInternational).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page));

        public static AppSession Saved() => JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(SessionFile));
    }
}
