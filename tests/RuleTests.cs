/*
 * The rules the jobs rest on: API answers, the opening page, and reading the ad list of a served page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obsalin;
using Obsalin.ApiDefinition;
using Obsalin.Controls;
using Obsalin.sqszsb;
using WebView2.DevTools.Dom;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        [Fact]
        public void ApiAnswersAreCheckedAndTheirKeysFilled()
        {
            // An answer whose "ms" is "token required" must throw with that text as its message,
            // while an "ok" answer is returned for further conversion.
            Assert.Equal("token required", Assert.Throws<Exception>(() => RsApiHelper.CheckApiResult("{\"ms\":\"token required\"}")).Message);
            var keys = new List<string> { "ms", "total", "none" };
            // TryConvertAs replaces each key in the list with its value as text, so 7 becomes "7"
            // and the absent "none" becomes null, and it still returns true.
            Assert.True(RsApiHelper.CheckApiResult("{\"ms\":\"ok\",\"total\":7}").TryConvertAs(keys));
            Assert.Equal(new[] { "ok", "7", null }, keys);
            // Text that is not JSON makes TryConvertAs return false instead of throwing.
            Assert.False("<html>".TryConvertAs(out RsApi<List<List>> _));
            Assert.Null("7 lists".ConvertAs<int>());
        }

        [Fact]
        public void TheSavedCountryAndCategoryGiveTheOpeningPage()
        {
            // Ui.Open saves this session before the page opens, so Pakistan and Jobs must yield
            // the "/pk/jobs" path on the local server.
            var page = Ui.Open(new AppSession("664", "", new AppSettings()) { Country = "Pakistan", Category = "Jobs" });
            Assert.Equal(Ui.BaseUrl + "/pk/jobs", Ui.Field<AxBrowser>(page, "Browser").Cfg.OpeningUrl);
            Ui.Do(page.Close);
        }

        [Fact]
        public async Task TheDriverReadsTheAdListOfAServedPage()
        {
            var page = Ui.Open();
            var driver = await Ui.Field<AxBrowser>(page, "Browser").CoreWebView2.CreateDevToolsContextAsync();
            // Ads are list items not marked active; the served page must have four, and the fourth
            // one's link carries a path and a phone number.
            var ads = await driver.WaitElementsSafe("ul.list > li.clearfix:not(.active)", true, 1000);
            Assert.Equal(4, ads.Length);
            var link = (await ads[3].XPathAsync("li/a"))[0];
            Assert.Equal(("/pk/cars/201/", "+92 300 1234567"), (await link.GetAttributeAsync("href"), await link.GetInnerTextAsync()));
            // WaitElementsSafe returns an empty array both when nothing matches and after the
            // context is disposed.
            Assert.Empty(await driver.WaitElementsSafe("table", false, 1000));
            await driver.DisposeAsync();
            Assert.Empty(await driver.WaitElementsSafe("li", true, 300));
            Ui.Do(page.Close);
        }
    }
}
