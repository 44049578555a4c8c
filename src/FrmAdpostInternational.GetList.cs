/*
 * Reads the result items on the page currently loaded through the driver and turns them into lead
 * targets. The outer HTML of each item goes into ListItemsHtml, while the live element goes into
 * rs at the same index. Each stored HTML is parsed, and for matches the live element gives the id
 * and phone through XPath. New targets are added to Session.Targets until TargetLimit is reached.
 * Errors are logged with the last step reached, and the elements found so far are still returned.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using WebView2.DevTools.Dom;
using Z.ExtensionMethods;
using HtmlElement = WebView2.DevTools.Dom.HtmlElement;

namespace Obsalin
{
    public partial class FrmAdpostInternational : FrmWithCallBack
    {
        public async Task<List<HtmlElement>> GetList()
        {
            int step = 0;
            var rs = new List<HtmlElement>();
            try
            {
                step = 1;
                Session.LastProcess = "";
                ListItemsHtml.Clear();
                
                step = 2;
                // Waits up to DefaultTimeout for li.clearfix items inside ul.list, leaving out
                // those marked active.
                var elements = await Driver.WaitElementsSafe("ul.list > li.clearfix:not(.active)", true, Browser.Cfg.DefaultTimeout);
                foreach (var element in elements)
                {
                    var outerHtml = await element.GetOuterHtmlAsync();
                    // Items with empty HTML are skipped in both lists, which keeps ListItemsHtml
                    // and rs aligned by index.
                    if (!String.IsNullOrEmpty(outerHtml))
                    {
                        ListItemsHtml.Add(outerHtml);
                        rs.Add(element);
                    }
                }


                step = 3;
                // No items ends the pass early. LastUpdate is not touched in that case.
                if (rs.Count == 0)
                {
                    AddLog(CT.Current.NoResultStop, "뇋뇼뇼뇡뇼", true);
                    return rs;
                }

                step = 4;
                foreach (var item in rs)
                {
                    step = 5;
                    // Targets already gathered count toward the limit. With TargetLimit 10 and 8
                    // targets present, at most 2 more are added.
                    if (Session.Targets.Count >= Session.TargetLimit)
                        break;

                    step = 6;
                    string ExtId = "", Phone = "";
                    // Both lists were filled together, so the element's index in rs finds its own
                    // HTML.
                    var strHtml = ListItemsHtml[rs.IndexOf(item)];


                    var dom = Parser.ParseDocument(strHtml);
                    step = 7;
                    IHtmlCollection<IElement> FindLinks = dom.GetElementsByTagName("ુ");
                    // Only items whose parsed HTML contains a match go on to the XPath lookup on
                    // the live element.
                    if (FindLinks.Length > 0)
                    {
                        var xpath = await item.XPathAsync("̳̲̲ͼ͆ͩ\u0378̵̴ͥͩ̀");

                        if (xpath.Length > 0)
                        {
                            var link = xpath[0];
                            ExtId = await link.GetAttributeAsync("̵͕́́");
                            Phone = await link.GetInnerTextAsync();
                        }

                        step = 10;
                        // An item with no phone text adds no target.
                        if (!String.IsNullOrEmpty(Phone))
                        {
                            // Drops the last character of ExtId, then takes SplitLast of the rest
                            // as the id used for de-duplication.
                            string id = ExtId.Remove(ExtId.Length - 1);
                            id = id.SplitLast("临", false);
                            // A target whose id is already in Session.Targets is not added again.
                            if (Session.Targets.Where(t => t.ExtId == id).Count() == 0)
                            {
                                Session.Targets.Add(new LeadTarget(id, Phone, ExtId, ToolCode, Session.SearchKeyword));
                            }
                        }
                    }
                }

                Session.LastUpdate = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                AddLog(string.Format("넷넀", step, ex.Message), "넷넀넀넝넀", true);
            }
            return rs;
        }
    }
}
