/*
 * Stand-in for WebView2.DevTools.Dom, which no registry serves: the DevTools context and its elements
 * read the page that the CoreWebView2 stand-in has loaded (an AngleSharp document).
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using AngleSharp.Dom;
using Microsoft.Web.WebView2.Core;

namespace WebView2.DevTools.Dom
{
    public static class DevToolsContextExtensions
    {
        public static Task<WebView2DevToolsContext> CreateDevToolsContextAsync(this CoreWebView2 core) =>
            Task.FromResult(new WebView2DevToolsContext(core));
    }

    public class WebView2DevToolsContext
    {
        private CoreWebView2 core;

        internal WebView2DevToolsContext(CoreWebView2 core) { this.core = core; }

        /// <summary>
        /// In this stub the selector runs over the AngleSharp copy that Navigate loaded, not over
        /// the live page as in the library.
        /// </summary>
        public Task<T[]> QuerySelectorAllAsync<T>(string selector) where T : HtmlElement
        {
            var document = core?.Document ?? throw new System.ObjectDisposedException(nameof(WebView2DevToolsContext));
            return Task.FromResult(document.QuerySelectorAll(selector).Select(e => (T)new HtmlElement(e)).ToArray());
        }

        public Task DisposeAsync()
        {
            core = null;
            return Task.CompletedTask;
        }
    }

    public class HtmlElement
    {
        private readonly IElement element;

        internal HtmlElement(IElement element) { this.element = element; }

        public Task<string> GetOuterHtmlAsync() => Task.FromResult(element.OuterHtml);

        /// <summary>
        /// This stub returns the DOM's textContent, which keeps hidden text and ignores layout; the
        /// library's GetInnerTextAsync reads the browser's innerText.
        /// </summary>
        public Task<string> GetInnerTextAsync() => Task.FromResult(element.TextContent);

        public Task<string> GetAttributeAsync(string name) => Task.FromResult(element.GetAttribute(name));

        /// <summary>Evaluates the XPath over this element as XHTML, the element being the document root.</summary>
        public Task<HtmlElement[]> XPathAsync(string expression)
        {
            var xml = new XmlDocument();
            var map = new Dictionary<XmlNode, IElement>();
            xml.AppendChild(ToXml(xml, element, map));
            var found = xml.SelectNodes(expression).Cast<XmlNode>().Where(map.ContainsKey);
            return Task.FromResult(found.Select(n => new HtmlElement(map[n])).ToArray());
        }

        private static XmlElement ToXml(XmlDocument xml, IElement source, Dictionary<XmlNode, IElement> map)
        {
            var target = xml.CreateElement(source.LocalName);
            map[target] = source;
            foreach (var attribute in source.Attributes)
                target.SetAttribute(attribute.LocalName, attribute.Value);
            foreach (var child in source.ChildNodes)
            {
                if (child is IElement childElement)
                    target.AppendChild(ToXml(xml, childElement, map));
                else if (child.NodeType == NodeType.Text)
                    target.AppendChild(xml.CreateTextNode(child.TextContent));
            }
            return target;
        }
    }
}
