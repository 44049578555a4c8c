/*
 * The page's set-up, its log and session file, the list tree, and the end and saving of a run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Obsalin.ApiDefinition;
using Obsalin.Controls;
using Obsalin.sqszsb;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmAdpostInternational
    {
        /// <summary>
        /// Maps each category shown to the id put into the page URL.
        /// </summary>
        private static readonly Dictionary<string, string> Categories = new Dictionary<string, string>
        {
            { "Cars", "cars" }, { "Jobs", "jobs" }, { "Property", "property" }
        };

        /// <summary>Country ids read {code}_({phone format})_{phone prefix}.</summary>
        private static readonly Dictionary<string, string> Countries = new Dictionary<string, string>
        {
            { "India", "in_(+91 ##### #####)_+91" }, { "Pakistan", "pk_(+92 ### #######)_+92" }, { "Philippines", "ph_(+63 ### ### ####)_+63" }
        };

        /// <summary>
        /// Joins the parts with no separator before Account.Code, so PathSessions must end with
        /// one. For example, "C:\S\", code "A" and id "7" give "C:\S\A\7\".
        /// </summary>
        private string SessionFolder => string.Concat(App.PathSessions, Account.Code, "\\", Account.Id, "\\");

        /// <summary>
        /// Each tool keeps one session file per account.
        /// </summary>
        private string SessionFile => SessionFolder + ToolId + ".json";

        /// <summary>
        /// The grids are created before the session is loaded so they can be bound to its lists. A
        /// saved file restores the session, including whether a run was still in progress. The
        /// timers get this form as SynchronizingObject, so their Elapsed handlers run on the UI
        /// thread. The browser and session are set up only once the form has been shown.
        /// </summary>
        private void InitForm(Account account, dynamic frmMenu)
        {
            Account = account;
            FrmMenu = frmMenu;
            Log = new AxLog { Name = "Log" };
            TabLogs.Controls.Add(Log);
            Result = new AxScrape { Name = "Result" };
            TabResult.Controls.Add(Result);

            Session = File.Exists(SessionFile)
                ? JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(SessionFile))
                : new AppSession(ToolId.ToString(), ToolName, new AppSettings());
            IsLastSessionNotCompleted = Session.IsProcessing;
            Log.Datas = Session.Logs;
            Result.Datas = Session.Results;

            Category.Items.AddRange(Categories.Keys.ToArray());
            Country.Items.AddRange(Countries.Keys.ToArray());
            timerSaveSetting.SynchronizingObject = this;
            timerSaveSetting.Elapsed += (s, e) => SaveSession(false);
            timerSaveToDb.SynchronizingObject = this;
            timerSaveToDb.Elapsed += OnTimerSaveToDb;
            Result.OpenUrl += OnResultOpenUrl;
            Shown += (s, e) =>
            {
                SetupBrowser();
                PrepareSession();
            };
        }

        /// <summary>
        /// A null or unknown name gives "" instead of throwing.
        /// </summary>
        private string GetCategoryId(string name) => Categories.TryGetValue(name ?? "", out var id) ? id : "";

        private string GetCountryId(string name) => Countries.TryGetValue(name ?? "", out var id) ? id : "";

        /// <summary>Adds a line to the log; show also puts the message under the buttons. Safe from any thread.</summary>
        public void AddLog(string message, string title, bool show = false)
        {
            // Calls from other threads are handed to the UI thread with the same arguments.
            if (InvokeRequired)
            {
                Invoke(new Action(() => AddLog(message, title, show)));
                return;
            }
            // While bound, Log.Datas is Session.Logs, so each entry is also saved with the
            // session.
            Log.Datas.Add(new Obsalin.Log { Title = title, Message = message });
            Log.AdaPerubahan = true;
            if (show)
                LblData.Text = message;
        }

        public void SaveSession(bool showMessage)
        {
            // The folder is created if needed, and the whole file is rewritten on each save.
            Directory.CreateDirectory(SessionFolder);
            File.WriteAllText(SessionFile, JsonConvert.SerializeObject(Session));
            LastUpdateSession = DateTime.Now;
            if (showMessage)
                UIMessageTip.ShowOk(CT.Current.Successfully);
        }

        /// <summary>
        /// fromRefresh is not read.
        /// </summary>
        private void AddListNode(bool fromRefresh, List list, TreeNode node)
        {
            node.Name = list.openId;
            if (!SaveToList.Nodes.ContainsKey(node.Name))
                SaveToList.Nodes.Add(node);
        }

        /// <summary>While the reloaded page loads, shows Waiting and lets TimerWaiting call again; then resumes the run.</summary>
        private async void WaitingForChangePage(UIButton button)
        {
            // While a page is loading, it returns and relies on TimerWaiting to call again.
            if (Browser.IsLoading)
            {
                Waiting.Visible = true;
                TimerWaiting.Enabled = true;
                return;
            }
            TimerWaiting.Enabled = false;
            Waiting.Visible = false;
            button.Text = "";
            // Setting IsProcessing and the Stop text before InitDriver lets OnDriverInitiated
            // carry on with the run.
            Session.IsProcessing = true;
            BtnProses.Text = CT.Current.Stop;
            timerSaveToDb.Enabled = true;
            await Browser.InitDriver("");
        }

        public void AddCompleteScrape(string title, string message, string buttonText)
        {
            // Marks the run finished first, so the saved session no longer counts as unfinished.
            // Leads are sent to the API before the timers stop, then the inputs are re-enabled.
            // Export is offered only when there are results.
            Session.IsProcessing = false;
            SaveToMyObsaLin();
            timerSaveToDb.Enabled = false;
            timerSaveSetting.Enabled = false;
            foreach (var input in new Control[] { Category, Country, LimitResults, SaveToList, BtnAddList, BtnRefreshList, BtnOtherOptions, BtnActions, BtnProses })
                input.Enabled = true;
            BtnProses.Text = CT.Current.Start;
            BtnExportToExcel.Visible = Result.Datas.Count > 0;
            SaveSession(false);
            AddLog(message, title, true);
            UIMessageTip.ShowOk(message);
        }

        public void SaveToMyObsaLin()
        {
            // Only results not yet saved are sent. With none of these, or with no list selected,
            // nothing is posted.
            var unsaved = Session.Results.Where(r => !r.IsSaved).ToList();
            if (unsaved.Count == 0 || Session.ListIds.Count == 0)
                return;
            try
            {
                var counts = new List<string> { "insert", "update", "ignored" };
                // The counts list is overwritten with the answer's values. For example,
                // {"ms":"ok","insert":3,"update":1} leaves {"3","1",null}, adding 3, 1 and 0 to
                // the totals.
                RsApiHelper.CheckApiResult(RsApiNSQuery.Save(Vars.存储_saveLeadInternational, string.Join(",", Session.ListIds), JsonConvert.SerializeObject(unsaved), Vars.token)).TryConvertAs(counts);
                Session.JmlInsert += counts[0].ConvertAs<int>() ?? 0;
                Session.JmlUpdate += counts[1].ConvertAs<int>() ?? 0;
                Session.JmlIgnored += counts[2].ConvertAs<int>() ?? 0;
                // Results are marked saved only after an "ok" answer. On a failure they stay
                // unsaved and are sent again on the next call.
                unsaved.ForEach(r => r.IsSaved = true);
                Result.AdaPerubahan = true;
                AddLog(string.Format(CT.Current.Saved, counts[0], counts[1], counts[2]), "Save", true);
            }
            catch (Exception ex)
            {
                AddLog(ex.Message, "Save", true);
            }
        }
    }
}
