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
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Obsalin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Ui
    {
        public static readonly string BaseUrl;
        public static readonly string SessionFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sessions", "demo", "1", "664.json");
        private static Form anchor;

        static Ui()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "server.py")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = Process.Start(new ProcessStartInfo("python3", $"\"{root}/stubs/server.py\" {port}") { UseShellExecute = false });
            AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
            BaseUrl = "http://127.0.0.1:" + port;
            for (int i = 0; i < 100 && !Answers(BaseUrl); i++)
                Thread.Sleep(100);

            var ready = new ManualResetEventSlim();
            Form form = null;
            var thread = new Thread(() =>
            {
                form = new Form();
                _ = form.Handle;
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            anchor = form;
        }

        private static bool Answers(string url)
        {
            try { using (var client = new WebClient()) client.DownloadString(url); return true; }
            catch (WebException) { return false; }
        }

        public static T Do<T>(Func<T> work) => (T)anchor.Invoke(work);

        public static void Do(Action work) => anchor.Invoke(work);

        /// <summary>Runs the work without waiting, for work that opens a modal dialog.</summary>
        public static void Post(Action work) => anchor.BeginInvoke(work);

        public static void Until(Func<bool> condition, string what, int seconds = 15)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!Do(condition))
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        /// <summary>Opens the page as the host does, over the given saved session (none: a new one), and waits for the browser's first page.</summary>
        public static FrmAdpostInternational Open(AppSession saved = null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SessionFile));
            File.Delete(SessionFile);
            if (saved != null)
                File.WriteAllText(SessionFile, JsonConvert.SerializeObject(saved));
            var page = Do(() => Host.Program.Open(BaseUrl));
            if (saved == null)
                Until(() => Get<Control>(page, "WebView").Text.Contains("Ads"), "the search page");
            return page;
        }

        public static T Get<T>(Form form, string name) => (T)(object)form.Controls.Find(name, true).First();

        /// <summary>Waits for a modal dialog and answers it.</summary>
        public static void Answer(DialogResult result)
        {
            Until(() => Application.OpenForms.Cast<Form>().Any(f => f.Modal), "a dialog");
            Do(() => Application.OpenForms.Cast<Form>().Last(f => f.Modal).DialogResult = result);
        }

        public static AppSession Saved() => JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(SessionFile));
    }
}
