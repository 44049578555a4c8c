/*
 * Each job of the page, run from its own control as a user runs it.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MiniExcelLibs;
using Obsalin;
using Obsalin.Controls;
using Obsalin.sqszsb;
using Sunny.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs each job through the page's named controls. Every lookup is by a string name, so
    /// renaming a control, its Name, or the page's Session or Browser member breaks these tests.
    /// </summary>
    public class JobTests
    {
        private static AppSession Unfinished(string list)
        {
            // A run left unfinished: IsProcessing is true and one list is chosen. The log holds
            // "before", so tests can tell whether old logs survive. Targets 101 and 102 come in
            // that order, and later tests expect them back as results and grid rows.
            var session = new AppSession("664", "", new AppSettings()) { IsProcessing = true, ListIds = { list } };
            session.Logs.Add(new Log { Message = "before" });
            session.Targets.Add(new LeadTarget("101", "+91 98765 43210", Ui.BaseUrl + "/in/cars/101/", "adpost", ""));
            session.Targets.Add(new LeadTarget("102", "+91 91234 56789", Ui.BaseUrl + "/in/cars/102/", "adpost", ""));
            return session;
        }

        /// <summary>
        /// Presses BtnContinue and hands Ui.Until the condition that IsProcessing is false, so
        /// callers work on a resumed run that has finished.
        /// </summary>
        private static FrmAdpostInternational Resumed(string list)
        {
            var page = Ui.Open(Unfinished(list), DialogResult.Yes);
            Click(page, "BtnContinue");
            Ui.Until(() => !Session(page).IsProcessing, "the end of the run");
            return page;
        }

        private static AppSession Session(Form page) => Ui.Field<AppSession>(page, "Session");

        private static string Text(Form page, string name) => Ui.Do(() => Ui.Get<Control>(page, name).Text);

        private static void Choose(Form page, string name, string item) => Ui.Do(() => Ui.Get<ComboBox>(page, name).SelectedItem = item);

        private static void Click(Form page, string name) => Ui.Do(() => Ui.Get<Button>(page, name).PerformClick());

        private static string[] Logs(Form page) => Ui.Do(() => Ui.Get<AxLog>(page, "Log").Datas.Select(l => l.Message).ToArray());

        [Fact]
        public void StartFillsTheListsAndOpensTheSearchPage()
        {
            var page = Ui.Open();
            // After opening, SaveToList should hold four root nodes, and the browser text should
            // contain "SUV, low mileage".
            Assert.Equal(4, Ui.Do(() => Ui.Get<UIComboTreeView>(page, "SaveToList").Nodes.Count));
            Assert.Contains("SUV, low mileage", Text(page, "WebView"));
            Ui.Do(page.Close);
        }

        [Fact]
        public void UnfinishedRunIsRestoredOnYesAndEmptiedOnNo()
        {
            var page = Ui.Open(Unfinished("L1"), DialogResult.Yes);
            // With Yes, the Continue button shows, the old "before" log is back, and the host menu
            // has recorded a call with the account and 0. With No, the targets and that log are
            // gone and Continue stays hidden.
            Assert.True(Ui.Do(() => Ui.Get<Button>(page, "BtnContinue").Visible));
            Assert.Contains("before", Logs(page));
            Assert.Contains("(Obsalin.Account, 0)", ((Host.Menu)page.FrmMenu).Calls);
            Ui.Do(page.Close);

            page = Ui.Open(Unfinished("L1"), DialogResult.No);
            Assert.Empty(Session(page).Targets);
            Assert.False(Ui.Do(() => Ui.Get<Button>(page, "BtnContinue").Visible));
            Assert.DoesNotContain("before", Logs(page));
            Ui.Do(page.Close);
        }

        [Fact]
        public void RefreshSendsKeywordAndSkip()
        {
            var page = Ui.Open();
            var tree = Ui.Get<UIComboTreeView>(page, "SaveToList");
            Ui.Do(() =>
            {
                tree.Nodes.Clear();
                // Keyword "Cars" with skip 1 should leave only L3 in the tree and a total of 2 in
                // label全部, from SetDataList's two requests.
                Ui.Get<UITextBox>(page, "searchKy").Text = "Cars";
                Ui.Get<UIIntegerUpDown>(page, "skip").Value = 1;
            });
            Click(page, "BtnRefreshList");
            Ui.Until(() => tree.Nodes.Count == 1 && tree.Nodes[0].Name == "L3", "the list after the skipped one");
            Assert.Equal("全部 : 2", Text(page, "label全部"));

            // With an empty token no node is added; Vars.token is static, so the empty value stays
            // for later code in the same process unless it is set again.
            Vars.token = "";
            Ui.Do(() => tree.Nodes.Clear());
            Click(page, "BtnRefreshList");
            Assert.Empty(Ui.Do(() => tree.Nodes.Cast<TreeNode>().ToList()));
            Ui.Do(page.Close);
        }

        [Fact]
        public void CountryAndCategoryOpenTheirPage()
        {
            var page = Ui.Open();
            // Choosing Pakistan then Cars should load the cars page for Pakistan and set the phone
            // settings to "+92 ### #######" and "+92".
            Choose(page, "Country", "Pakistan");
            Choose(page, "Category", "Cars");
            Ui.Until(() => Text(page, "WebView").Contains("Ads pk cars"), "the chosen page");
            Assert.Contains("SUV", Text(page, "WebView"));
            var cfg = Session(page).Cfg;
            Assert.Equal(("+92 ### #######", "+92"), (cfg.PhoneFormat, cfg.FilterPhoneInitial));
            Ui.Do(page.Close);
        }

        [Fact]
        public void StartNeedsAListThenReadsThePageAndCompletes()
        {
            var page = Ui.Open();
            // Starting with no list checked hits StartScrape's early return: the warning is
            // answered with OK and IsProcessing stays false.
            Ui.Post(() => Ui.Get<Button>(page, "BtnProses").PerformClick());
            Ui.Answer(DialogResult.OK);
            Assert.False(Session(page).IsProcessing);

            Ui.Do(() => Ui.Get<UIComboTreeView>(page, "SaveToList").Nodes["L2"].Checked = true);
            // The Property page has no results, so the run should log CT.Current.NoResultStop and
            // CT.Current.Completed.
            Choose(page, "Category", "Property");
            Ui.Until(() => Text(page, "WebView").Contains("property"), "the empty category");
            Click(page, "BtnProses");
            Assert.Contains("ExecLq(Obsalin.Account, select top 1 * from session where account=?id)", ((Host.Menu)page.FrmMenu).Calls);
            Ui.Until(() => Logs(page).Contains(CT.Current.Completed), "the end of the run");
            Assert.Contains(CT.Current.NoResultStop, Logs(page));
            var saved = Ui.Saved();
            // The saved session should hold the checked list, the category and IsProcessing false,
            // and Category should be enabled again.
            Assert.Equal(new[] { "L2" }, saved.ListIds);
            Assert.Equal("Property", saved.Category);
            Assert.False(saved.IsProcessing);
            Assert.True(Ui.Do(() => Ui.Get<Control>(page, "Category").Enabled));
            // An empty limit makes Convert.ToInt32 throw at step 3 of StartScrape, whose catch
            // re-enables BtnProses.
            Ui.Do(() => Ui.Get<UITextBox>(page, "LimitResults").Text = "");
            Click(page, "BtnProses");
            Assert.True(Ui.Do(() => Ui.Get<Button>(page, "BtnProses").Enabled));
            Ui.Do(page.Close);
        }

        [Fact]
        public void StopEndsTheRun()
        {
            var page = Ui.Open();
            Ui.Do(() => Ui.Get<UIComboTreeView>(page, "SaveToList").Nodes["L2"].Checked = true);
            Choose(page, "Category", "Property");
            Ui.Until(() => Text(page, "WebView").Contains("property"), "the empty category");
            Click(page, "BtnProses");
            // A second press on the running page should stop it: StopByUser is logged, the button
            // reads Start again and IsProcessing is false.
            Ui.Until(() => Session(page).IsProcessing && Ui.Get<Button>(page, "BtnProses").Enabled, "the running page");
            Click(page, "BtnProses");
            Assert.Contains(CT.Current.StopByUser, Logs(page));
            Assert.Equal(CT.Current.Start, Text(page, "BtnProses"));
            Assert.False(Session(page).IsProcessing);
            Ui.Do(page.Close);
        }

        [Fact]
        public void ContinueResumesOnTheRestoredTargets()
        {
            var page = Resumed("L5");
            // The resumed targets become results in their original order, and BtnContinue's text
            // is emptied.
            Assert.Equal(new[] { "101", "102" }, Ui.Do(() => Ui.Get<AxScrape>(page, "Result").Datas.Select(r => r.ExtId).ToArray()));
            Assert.Equal("", Text(page, "BtnContinue"));
            Assert.Contains(CT.Current.Completed, Logs(page));
            Ui.Do(page.Close);
        }

        [Fact]
        public void ResultsAreSavedOnceAndCountedIgnoredTheSecondTime()
        {
            Ui.Do(Resumed("L6").Close);
            // The first resume of L6 inserts both targets and marks each one saved; a second
            // resume on the same list and ids should insert nothing and count both as ignored.
            Assert.Equal((2, 0, 0), (Ui.Saved().JmlInsert, Ui.Saved().JmlUpdate, Ui.Saved().JmlIgnored));
            Assert.True(Ui.Saved().Results.All(r => r.IsSaved));
            Ui.Do(Resumed("L6").Close);
            Assert.Equal((0, 0, 2), (Ui.Saved().JmlInsert, Ui.Saved().JmlUpdate, Ui.Saved().JmlIgnored));
        }

        [Fact]
        public void ExportWritesOneRowAResult()
        {
            var page = Resumed("L7");
            Click(page, "BtnExportToExcel");
            // MiniExcel.Query without a header flag also returns the header row, so two results
            // give 3 rows.
            var rows = MiniExcel.Query(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Excel Osmek.xlsx")).ToList();
            Assert.Equal(3, rows.Count);
            Ui.Do(page.Close);
        }

        [Fact]
        public void OtherOptionsSaveTheSettingsAndRebuildTheBrowser()
        {
            var page = Ui.Open();
            var browser = Ui.Get<Control>(page, "WebView");
            Ui.Post(() => Ui.Get<Button>(page, "BtnOtherOptions").PerformClick());
            Ui.Until(() => Application.OpenForms.OfType<FrmAdpostInternationalSetting>().Any(), "the settings");
            Ui.Do(() =>
            {
                var settings = Application.OpenForms.OfType<FrmAdpostInternationalSetting>().First();
                // Setting FilterUrls to "/api" and pressing OK should save it and replace the
                // WebView control with a new one that shows the page again.
                Ui.Get<TextBox>(settings, "FilterUrls").Text = "/api";
                Ui.Get<Button>(settings, "BtnOK").PerformClick();
            });
            Ui.Until(() => Ui.Saved().Cfg.FilterUrls == "/api", "the saved settings");
            Ui.Until(() => Ui.Get<Control>(page, "WebView") != browser && Text(page, "WebView").Contains("Ads"), "the new browser");
            Ui.Do(page.Close);
        }

        [Fact]
        public void ClearCacheReopensTheSiteRoot()
        {
            var page = Ui.Open();
            Choose(page, "Country", "India");
            Ui.Until(() => Text(page, "WebView").Contains("Ads in"), "the country page");
            Ui.Post(() => Ui.Field<ToolStripMenuItem>(page, "MnClearCache").PerformClick());
            Ui.Answer(DialogResult.Yes);
            // Clear cache, confirmed with Yes, should leave the browser at the site root,
            // Ui.BaseUrl + "/".
            Ui.Until(() => Ui.Field<AxBrowser>(page, "Browser").CoreWebView2.Source == Ui.BaseUrl + "/", "the site root");
            Ui.Do(page.Close);
        }

        [Fact]
        public void LimitDebugAndImagesSetTheSession()
        {
            var page = Ui.Open();
            Ui.Do(() => Ui.Get<UITextBox>(page, "LimitResults").Text = "25");
            // The invalid "25x" must not replace the 25 already taken; the debug and image boxes
            // should also reach the browser's Cfg.
            Ui.Do(() => Ui.Get<UITextBox>(page, "LimitResults").Text = "25x");
            Ui.Do(() => Ui.Get<UICheckBox>(page, "IsDebug").Checked = true);
            Ui.Do(() => Ui.Get<UICheckBox>(page, "IsLoadImages").Checked = true);
            Assert.Equal(25, Session(page).TargetLimit);
            Assert.True(Session(page).IsDebug);
            Assert.True(Ui.Field<AxBrowser>(page, "Browser").Cfg.IsDebug);
            Assert.True(Ui.Field<AxBrowser>(page, "Browser").Cfg.IsAllowImages);
            Ui.Do(page.Close);
        }

        [Fact]
        public void DoubleClickOnAResultOpensItsUrl()
        {
            var page = Resumed("L8");
            var grid = Ui.Get<DataGridView>(page, "Grid");
            Ui.Until(() => grid.Rows.Count == 2, "the result rows");
            // OnCellDoubleClick is protected, so it is called by reflection;
            // DataGridViewCellEventArgs(0, 1) is column 0 of row 1, the second result, target 102.
            Ui.Do(() => typeof(DataGridView).GetMethod("OnCellDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 1) }));
            Ui.Until(() => Ui.Field<AxBrowser>(page, "Browser").CoreWebView2.Source == Ui.BaseUrl + "/in/cars/102/", "the result's page");
            Ui.Do(page.Close);
        }

        [Fact]
        public void HostCallsStopAndResetCount()
        {
            var page = Ui.Open();
            // ResetCount should take CountNewMessage from 3 back to 0, and Stop should dispose the
            // browser's WebView control.
            page.CountNewMessage = 3;
            Ui.Do(page.ResetCount);
            Assert.Equal(0, page.CountNewMessage);
            Ui.Do(page.Stop);
            Assert.True(Ui.Do(() => Ui.Field<AxBrowser>(page, "Browser").WebView.IsDisposed));
            Ui.Do(page.Close);
        }
    }
}
