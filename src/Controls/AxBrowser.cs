/*
 * The page's browser: wraps the WebView2 control, opens the configured page once it is initiated,
 * and makes the DevTools context (the driver) that reads the loaded page.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using WebView2.DevTools.Dom;

namespace Obsalin.Controls
{
    /// <summary>
    /// Of these settings, the page code shown reads OpeningUrl and DefaultTimeout.
    /// </summary>
    public class ObsalinBrowserConfig
    {
        public bool IsDefaultImageDetection { get; set; }

        public string SessionFolder { get; set; }

        public string OpeningUrl { get; set; }

        public bool AutoInitBrowser { get; set; }

        public bool AutoInitDriver { get; set; }

        public bool AutoOpenDevTools { get; set; }

        public bool IsAllowImages { get; set; }

        public bool DeleteFolderBeforeStart { get; set; }

        public bool IsDebug { get; set; }

        /// <summary>How long the driver waits for elements, in milliseconds.</summary>
        public int DefaultTimeout { get; set; } = 5000;
    }

    public class ObsalinEventArgs : EventArgs
    {
    }

    public class AxBrowser
    {
        /// <summary>
        /// Caches the first initiation, so every caller of InitBrowser awaits the same task. A call
        /// made after a failure gets the same failed task back.
        /// </summary>
        private Task initiating;
        /// <summary>
        /// Lets BrowserReady fire for the first completed navigation only, not for later page
        /// loads.
        /// </summary>
        private bool ready;

        public Microsoft.Web.WebView2.WinForms.WebView2 WebView { get; } = new Microsoft.Web.WebView2.WinForms.WebView2 { Name = "WebView", Dock = DockStyle.Fill };

        public CoreWebView2 CoreWebView2 => WebView.CoreWebView2;

        public ObsalinBrowserConfig Cfg { get; }

        /// <summary>
        /// Null until InitDriver runs, and replaced by a new context on each call to it.
        /// </summary>
        public WebView2DevToolsContext _Driver;

        /// <summary>
        /// Set true on NavigationStarting and false on NavigationCompleted. WaitingForChangePage
        /// polls this value.
        /// </summary>
        public bool IsLoading { get; private set; }

        public event Action BrowserInitiated;
        public event Action BrowserReady;
        public event Action DriverInitiated;
        public event EventHandler<ObsalinEventArgs> ResponseFiltered;

        public AxBrowser(ObsalinBrowserConfig config)
        {
            Cfg = config;
        }

        /// <summary>Initiates the browser once and opens the configured page; BrowserReady follows its load.</summary>
        public Task InitBrowser() => initiating ?? (initiating = Initiate());

        /// <summary>
        /// The navigation handlers are attached before Navigate, so the first page load is seen and
        /// raises BrowserReady. BrowserInitiated fires before that load starts.
        /// </summary>
        private async Task Initiate()
        {
            await WebView.EnsureCoreWebView2Async();
            CoreWebView2.NavigationStarting += (s, e) => IsLoading = true;
            CoreWebView2.NavigationCompleted += (s, e) =>
            {
                IsLoading = false;
                if (ready) return;
                ready = true;
                BrowserReady?.Invoke();
            };
            BrowserInitiated?.Invoke();
            CoreWebView2.Navigate(Cfg.OpeningUrl);
        }

        /// <summary>
        /// Awaits InitBrowser first, so CoreWebView2 exists before the context is made. An empty or
        /// null url skips navigation; the page code shown always passes "".
        /// </summary>
        public async Task InitDriver(string url)
        {
            await InitBrowser();
            _Driver = await CoreWebView2.CreateDevToolsContextAsync();
            if (!string.IsNullOrEmpty(url))
                await NavigateAndWaitAsync(url);
            DriverInitiated?.Invoke();
        }

        /// <summary>
        /// Starts the navigation and returns at once, without waiting for the page to load.
        /// </summary>
        public Task NavigateToAsync(string url)
        {
            CoreWebView2.Navigate(url);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The handler is attached before Navigate and detaches itself. The task resolves with
        /// IsSuccess of the first NavigationCompleted raised after subscribing.
        /// </summary>
        public Task NavigateAndWaitAsync(string url)
        {
            var loaded = new TaskCompletionSource<bool>();
            EventHandler<CoreWebView2NavigationCompletedEventArgs> done = null;
            done = (s, e) =>
            {
                CoreWebView2.NavigationCompleted -= done;
                loaded.TrySetResult(e.IsSuccess);
            };
            CoreWebView2.NavigationCompleted += done;
            CoreWebView2.Navigate(url);
            return loaded.Task;
        }

        public void DisposeBrowser()
        {
            // The driver's disposal is started but not awaited before the WebView is disposed.
            _Driver?.DisposeAsync();
            WebView.Dispose();
        }
    }
}
