/*
 * Stand-in for Microsoft.Web.WebView2: the real control needs Windows' loader and the Edge runtime.
 * CoreWebView2 loads pages with AngleSharp (its default loader and cookies) and the control shows the
 * loaded page's text. Member names are WebView2's, for the members this tool calls.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AngleSharp;
using AngleSharp.Dom;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.Core
{
    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public bool IsSuccess { get; internal set; }
    }

    public class CoreWebView2Profile
    {
        private readonly CoreWebView2 owner;
        internal CoreWebView2Profile(CoreWebView2 owner) { this.owner = owner; }

        public Task ClearBrowsingDataAsync()
        {
            owner.Context = CoreWebView2.NewContext();
            return Task.CompletedTask;
        }
    }

    public class CoreWebView2
    {
        internal IBrowsingContext Context = NewContext();
        private CancellationTokenSource loading;
        private readonly Action<string> show;

        internal CoreWebView2(Action<string> show)
        {
            this.show = show;
            Profile = new CoreWebView2Profile(this);
        }

        internal static IBrowsingContext NewContext() =>
            BrowsingContext.New(Configuration.Default.WithDefaultLoader().WithDefaultCookies());

        public event EventHandler<EventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        public CoreWebView2Profile Profile { get; }
        public string Source { get; private set; } = "about:blank";
        internal IDocument Document { get; private set; }

        /// <summary>Starts loading the page; NavigationCompleted follows on the caller's context.</summary>
        public async void Navigate(string uri)
        {
            Stop();
            var cancel = loading = new CancellationTokenSource();
            Source = uri;
            // Handlers get EventArgs.Empty in this stub, so they cannot read the URI or cancel, as
            // they can with WebView2's CoreWebView2NavigationStartingEventArgs.
            NavigationStarting?.Invoke(this, EventArgs.Empty);
            IDocument document = null;
            try
            {
                document = await Context.OpenAsync(new Url(uri), cancel.Token);
            }
            catch (Exception e)
            {
                if (!cancel.IsCancellationRequested) show(e.Message);
            }
            if (cancel.IsCancellationRequested) return;
            Document = document;
            if (document != null) show(document.Body?.TextContent ?? "");
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs { IsSuccess = document?.StatusCode == System.Net.HttpStatusCode.OK });
        }

        public void Reload() => Navigate(Source);

        public void Stop() => loading?.Cancel();
    }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : TextBox
    {
        public WebView2()
        {
            Multiline = true;
            ReadOnly = true;
            ScrollBars = ScrollBars.Vertical;
        }

        public CoreWebView2 CoreWebView2 { get; private set; }

        public Uri Source
        {
            get => CoreWebView2 == null ? null : new Uri(CoreWebView2.Source);
            // Before EnsureCoreWebView2Async this setter does nothing in this stub, whereas
            // WebView2 starts initialization itself when Source is set.
            set => CoreWebView2?.Navigate(value.ToString());
        }

        public Task EnsureCoreWebView2Async()
        {
            if (CoreWebView2 == null)
                CoreWebView2 = new CoreWebView2(text => Text = text.Replace("\n", Environment.NewLine));
            return Task.CompletedTask;
        }

        public void Stop() => CoreWebView2?.Stop();
    }
}
