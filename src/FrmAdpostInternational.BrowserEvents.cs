/*
 * Handles browser and menu events for the page and carries a run from the loaded page to its end.
 * When the browser is ready, it opens the search page. When the driver is initiated, it picks up
 * the driver, reads the page's items through GetList, turns any targets not already in Results
 * into Leads, and ends the run with AddCompleteScrape. Session, Browser and Driver are the state
 * shared with the other parts of the form. Failures are logged rather than thrown.
 */
using AngleSharp.Dom;
using Mapster;
using Microsoft.Web.WebView2.WinForms;
using Obsalin.Shared;
using Obsalin.Shared.URL;
using Sunny.UI;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Z.ExtensionMethods;

namespace Obsalin
{
    public partial class FrmAdpostInternational : FrmWithCallBack
    {
        /// <summary>
        /// Clears cache only after confirmation. When ClearCache returns an empty site, nothing is
        /// reopened.
        /// </summary>
        private async void MnClearCache_Click(object sender, EventArgs e)
        {
            if (ShowAskDialog("⚠Are you sure to clear the Cache of the current platform (the entire browser data will be removed and require a new login).",
                "Are you sure?", UIStyle.Green, false))
            {
                var webSite = await WebView2Helper.ClearCache(Browser.WebView);
                if (!string.IsNullOrEmpty(webSite))
                {
                    UIMessageTip.ShowOk(CT.Current.Successfully, -1, null, null, false);
                    await Browser.NavigateToAsync(webSite);
                }
            }
        }

        private async void OnBrowserReady()
        {
            try
            {
                // Invoke runs the lambda on the UI thread and returns its Task, which is cast and
                // awaited so that navigation errors reach the catch.
                await (Task)this.Invoke(new Func<Task>(async () =>
                {
                    await Browser.NavigateToAsync(PluginUrl.SearchUrl);
                }));
            }
            catch (Exception ex)
            {
                AddLog(Module1.SERT("厌只句厔参叿収", 268272342) + ex.Message, Module1.SERT("፣ፔፔፉፔ", 1694962470), true);
            }
        }

        private async void OnDriverInitiated()
        {
            // Records how far the handler got, and the error log reports this value.
            var step = 0;
            try
            {
                this.Invoke(new Action(() =>
                {
                    Driver = Browser._Driver;
                }));
                // Continues only while a run is active and the button shows Stop, which
                // WaitingForChangePage sets. Otherwise it only takes the driver.
                if (!Session.IsProcessing || BtnProses.Text != CT.Current.Stop)
                    return;
                step = 1;
                BtnProses.Enabled = true;
                await GetList();
                if (!Session.IsProcessing)
                    return;
                step = 2;
                // A target becomes a Lead only if no result has the same ExtId, so repeated passes
                // add no duplicates.
                foreach (var target in Session.Targets)
                {
                    if (!Session.Results.Exists(r => r.ExtId == target.ExtId))
                        Session.Results.Add(target.Adapt<Lead>());
                }
                Result.AdaPerubahan = true;
                step = 3;
                AddCompleteScrape(CT.Current.Completed, CT.Current.Completed, "Okay");
            }
            catch (Exception err)
            {
                AddLog(string.Format(Module1.SERT("厌双又句厔参厝厮又叿厏厰厑厏", 1692222740), step, err.Message), Module1.SERT("厌双句厔参厉厕厏厒厠厓厏", 885866459), true);
            }
        }
    }
}
