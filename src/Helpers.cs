/*
 * Small helpers of the tool page: the base page, the tree walk, string cutting, the plug-in's URL and
 * the browser helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sunny.UI;
using WebView2.DevTools.Dom;
using HtmlElement = WebView2.DevTools.Dom.HtmlElement;

namespace Obsalin
{
    public class FrmWithCallBack : UIPage
    {
        /// <summary>
        /// Compiles because UIPage derives from Form; it hands out this same page, not a new form.
        /// </summary>
        public Form ThisForm => this;
    }

    public static class TreeviewHelper
    {
        /// <summary>
        /// Pre-order, depth first: each node comes before its children, and its whole subtree
        /// before the next sibling. For example, roots A (child A1) and B give A, A1, B. The walk
        /// is lazy and runs again on each enumeration.
        /// </summary>
        public static IEnumerable<TreeNode> Descendants(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Descendants(n.Nodes)));
    }

    public static class WebView2Helper
    {
        /// <summary>Clears the browser's data and returns the open site's root URL; "" when nothing is open.</summary>
        public static async Task<string> ClearCache(Microsoft.Web.WebView2.WinForms.WebView2 webView)
        {
            var source = webView?.Source;
            // Returns "" without clearing anything when there is no control, no page, a relative
            // URI or an about: page.
            if (source == null || !source.IsAbsoluteUri || source.Scheme == "about")
                return "";
            await webView.CoreWebView2.Profile.ClearBrowsingDataAsync();
            return source.GetLeftPart(UriPartial.Authority) + "/";
        }

        /// <summary>Polls until elements match or the time runs out; never throws.</summary>
        public static async Task<HtmlElement[]> WaitElementsSafe(this WebView2DevToolsContext context, string selector, bool wait, int timeoutMs)
        {
            var until = DateTime.Now.AddMilliseconds(timeoutMs);
            while (true)
            {
                try
                {
                    var found = await context.QuerySelectorAllAsync<HtmlElement>(selector);
                    if (found.Length > 0)
                        return found;
                }
                catch (Exception)
                {
                }
                // Query errors count as no match. With wait=false there is one attempt; otherwise
                // attempts repeat 200 ms apart until the deadline (timeoutMs 1000 gives about
                // six). A miss gives an empty array, never null.
                if (!wait || DateTime.Now >= until)
                    return new HtmlElement[0];
                await Task.Delay(200);
            }
        }
    }
}

namespace Obsalin.Shared
{
    public static class StringHelper
    {
        public static string GetBetween(string text, string start, string end)
        {
            // Ordinal search for the text between the first start and the next end after it:
            // ("a[b]c[d]", "[", "]") gives "b"; a missing marker gives "".
            int from = text.IndexOf(start, StringComparison.Ordinal);
            if (from < 0) return "";
            from += start.Length;
            int to = text.IndexOf(end, from, StringComparison.Ordinal);
            return to < 0 ? "" : text.Substring(from, to - from);
        }
    }
}

namespace Obsalin.Shared.URL
{
    public static class PluginUrl
    {
        public static string SearchUrl { get; set; } = "";
    }
}
