/*
 * Runs a browser-driven scraping form: an embedded WebView2 browser (AxBrowser) sits in the left
 * panel of a split container, and its opening URL is built from the chosen country and category.
 * The process button starts or stops scraping depending on Session.IsProcessing, and the option
 * controls write straight into Session and into Browser.Cfg. Two timers drive background saving,
 * and Stop tears down log, results, driver and browser in turn. Browser events are wired in
 * SetupBrowser, and OnBrowserInitiated hands the DevTools driver to the browser on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

using Sunny.UI;

using Z.ExtensionMethods;
using Newtonsoft.Json;
using AngleSharp.Html.Parser;

using Microsoft.Web.WebView2.Core;
using Obsalin.Controls;

using WebView2.DevTools.Dom;

using Mapster;
using AngleSharp;

namespace Obsalin
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System
    .Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public partial class FrmAdpostInternational : FrmWithCallBack
    {
        public Account Account = null;

        public dynamic FrmMenu; // must dynamic
        public int ToolId = 664;
        public string ToolCode = "";
        public string ToolName = "";
        public string UrlUtama = "";
        public int CountNewMessage = 0;

        /// <summary>
        /// Country code segment used as the second path part of the opening URL; SetupBrowser fills
        /// it.
        /// </summary>
        string IdCountry = "";

        private AxLog Log;
        private AxScrape Result;
        private AxBrowser Browser;

        // this automation
        private AppSession Session;
        private WebView2DevToolsContext Driver;
        private bool IsLastSessionNotCompleted = false;
        private DateTime LastUpdateSession = DateTime.Now;
        private List<string> ListItemsHtml = new List<string>();
        private readonly HtmlParser Parser = new HtmlParser();
        /// <summary>
        /// Starts disabled with a 30-second interval; nothing here enables it.
        /// </summary>
        private readonly System.Timers.Timer timerSaveSetting = new System.Timers.Timer()
        {
            Enabled = false,
            Interval = 30000
        };
        /// <summary>
        /// Starts disabled with a 3-second interval; its elapsed handler is OnTimerSaveToDb.
        /// </summary>
        private readonly System.Timers.Timer timerSaveToDb = new System.Timers.Timer()
        {
            Enabled = false,
            Interval = 3000
        };

        #region Auto Generated

        private IContainer components = null;
        private Sunny.UI.UISplitContainer MainContainer;
        private Sunny.UI.UITabControl Tab1;
        private System.Windows.Forms.TabPage TabProcess;
        private System.Windows.Forms.TabPage TabResult;
        private System.Windows.Forms.TabPage TabLogs;
        private Sunny.UI.UIButton BtnProses;
        private Sunny.UI.UICheckBox IsLoadImages;
        private Sunny.UI.UIButton BtnExportToExcel;
        private Sunny.UI.UILabel LblOptions;
        private Sunny.UI.UILabel LblLimitResults;
        private Sunny.UI.UITextBox LimitResults;
        private Sunny.UI.UILabel LblData;
        private Sunny.UI.UICheckBox IsDebug;
        private Sunny.UI.UIButton BtnActions;
        private Sunny.UI.UIProcessBar Progres;
        private Sunny.UI.UIButton BtnOtherOptions;
        private Sunny.UI.UIProgressIndicator Waiting;
        private System.Windows.Forms.Timer TimerWaiting;
        private Sunny.UI.UIComboBox Category;
        private Sunny.UI.UILabel LblCategory;
        private Sunny.UI.UIButton BtnContinue;
        private Sunny.UI.UILabel LblSaveToList;
        private Sunny.UI.UIComboTreeView SaveToList;
        private Sunny.UI.UISymbolButton BtnAddList;
        private Sunny.UI.UISymbolButton BtnRefreshList;
        private Sunny.UI.UIContextMenuStrip MnActions;
        private System.Windows.Forms.ToolStripMenuItem MnClearCache;
        private System.Windows.Forms.ToolStripMenuItem MnTest;
        private UIComboBox Country;
        private UILabel LblCountry;
        #endregion


        /// <summary>
        /// InitializeComponent must run before InitForm so the designer controls exist when the
        /// form is set up with the account and menu.
        /// </summary>
        public FrmAdpostInternational(Account account, dynamic frmMenu)
        {
            InitializeComponent();

            InitForm(account, frmMenu);
        }

        /// <summary>
        /// One button serves as both start and stop: if no session is processing it starts
        /// scraping, otherwise it stops and logs the user cancel.
        /// </summary>
        private void BtnProses_Click(object sender, EventArgs e)
        {
            if (Session.IsProcessing == false)
            {
                // configs just in case the attributes was change 
                StartScrape();
            }
            else
            {
                StopScrape();
                AddLog(CT.Current.StopByUser, "sedang menerima perintah Batal oleh pengguna", true);
            }
        }

        /// <summary>
        /// Runs on the UI thread: it hides the continue button, reloads the current page, then
        /// checks for a page change using the button as the state holder.
        /// </summary>
        private void BtnContinue_Click(object sender, EventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                if (BtnContinue != null)
                {
                    BtnContinue.Text = "Sedang menjalankan...";
                    BtnContinue.Visible = false;
                    Browser.CoreWebView2.Reload();
                    // sedang menunggu perubahan page
                    WaitingForChangePage(BtnContinue);
                }
            }));

        }

        private void BtnExportToExcel_Click(object sender, EventArgs e)
        {
            Result.ExportData("Excel Osmek");
        }

        /// <summary>
        /// Opens the actions menu directly under the button by using its height as the vertical
        /// offset.
        /// </summary>
        private void BtnActions_Click(object sender, EventArgs e)
        {
            BtnActions.ShowContextMenuStrip(MnActions, 0, BtnActions.Height);
        }

        private void MnTest_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Goes through the same handler as the process button, so the key starts a run when idle
        /// and stops one that is already processing.
        /// </summary>
        private void LimitResults_KeyDown(object sender, KeyEventArgs e)
        {
            // detect enter key
            if (e.KeyCode == (Keys.Enter | Keys.Tab))
            {
                // stop sounding for ding
                e.Handled = true;
                // trigger proses
                BtnProses_Click(this, e);
            }
        }

        /// <summary>
        /// Empty or non-numeric text leaves Session.TargetLimit unchanged; typing "50" sets the
        /// limit to 50.
        /// </summary>
        private void LimitResults_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(LimitResults.Text) == false)
            {
                if (StringHelper.IsNumber(LimitResults.Text))
                    Session.TargetLimit = Convert.ToInt32(LimitResults.Text);
            }
        }

        /// <summary>
        /// Browser is checked for null because the checkbox can change before SetupBrowser has
        /// created it; Session is written unconditionally.
        /// </summary>
        private void IsDebug_CheckedChanged(object sender, EventArgs e)
        {
            Session.IsDebug = IsDebug.Checked;
            // update real debugging for criterias globally
            if (Browser != null) Browser.Cfg.IsDebug = IsDebug.Checked;
        }
        private void IsLoadImages_CheckedChanged(object sender, EventArgs e)
        {
            if (Browser != null) Browser.Cfg.IsAllowImages = IsLoadImages.Checked;
        }

        /// <summary>
        /// Keeps checking for a page change on each tick for as long as the continue button still
        /// has text.
        /// </summary>
        private void TimerWaiting_Tick(object sender, EventArgs e)
        {
            this.Invoke(new Action(() =>
            {
                if (string.IsNullOrEmpty(BtnContinue.Text) == false)
                {
                    WaitingForChangePage(BtnContinue);
                }
            }));
        }


        /// <summary>
        /// Runs the assignment through Invoke so the driver is attached on the UI thread; any
        /// exception raised there is swallowed.
        /// </summary>
        private void OnBrowserInitiated()
        {
            try
            {
                this.Invoke(new Action(() =>
                {
                    Browser._Driver = Driver;
                }));
            }
            catch { }
        }
        private void OnResponseFiltered(object sender, ObsalinEventArgs e)
        {
        }

        /// <summary>
        /// The string must be an absolute URI, since the Uri constructor throws on malformed input.
        /// </summary>
        private void OnResultOpenUrl(object sender, string e)
        {
            Browser.WebView.Source = new Uri(e);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on pool threads, so the timer is stopped while
        /// SaveToMyObsaLin runs to keep saves from overlapping; finally restarts it even when the
        /// save throws.
        /// </summary>
        private void OnTimerSaveToDb(object source, EventArgs e)
        {
            try
            {
                timerSaveToDb.Stop();
                SaveToMyObsaLin();
            }
            catch { }
            finally
            {
                timerSaveToDb.Start();
            }
        }

        /// <summary>
        /// The step counter records how far setup got, so a failure is logged as
        /// "SetupBrowser(2Error) message" when it happens after construction and before the WebView
        /// is added. For URL base U, country segment C and category K, the opening URL is U/C/K.
        /// </summary>
        private void SetupBrowser()
        {
            int step = 0;
            try
            {
                step = 1;
                string DefaultSessionFolder = SessionFolder;
                string CategoryId = GetCategoryId(Session.Category);
                string CountryId = GetCountryId(Session.Country);
                // IdCountry comes from StringEx.SplitFirst applied to the country id with "_" as
                // the separator.
                IdCountry = StringEx.SplitFirst(CountryId, "_", false);
                string DefaultOpenUrl = string.Concat(UrlUtama, "/", IdCountry, "/", CategoryId);

                // Auto-init flags are off, so constructing AxBrowser does not start the browser or
                // driver here; image and debug settings copy the current checkbox states.
                var browserConfig = new ObsalinBrowserConfig()
                {
                    IsDefaultImageDetection = true,
                    SessionFolder = DefaultSessionFolder,
                    OpeningUrl = DefaultOpenUrl,
                    AutoInitBrowser = false,
                    AutoInitDriver = false,
                    AutoOpenDevTools = false,
                    IsAllowImages = IsLoadImages.Checked,
                    DeleteFolderBeforeStart = false, // can pass account folder name fro cleaning.
                    IsDebug = IsDebug.Checked
                };
                this.Browser = new AxBrowser(browserConfig);
                step = 2;

                // Handlers are attached before the WebView is added to the panel, so they are
                // already in place before the control is placed.
                Browser.BrowserInitiated += OnBrowserInitiated;
                Browser.BrowserReady += OnBrowserReady;
                Browser.DriverInitiated += OnDriverInitiated;
                Browser.ResponseFiltered += OnResponseFiltered;

                step = 3;
                // it should be placed within here
                MainContainer.Panel1.Controls.Add(Browser.WebView);
            }
            catch (Exception e)
            {
                AddLog(string.Format("SetupBrowser({0}Error) {1}", step, e.Message), "Error", true);
            }
        }

        /// <summary>
        /// Marshals to the UI thread and records the run as completed with the stop-by-user
        /// message.
        /// </summary>
        private void StopScrape()
        {
            this.Invoke(new Action(() =>
            {
                this.AddCompleteScrape(CT.Current.StopByUser, CT.Current.StopByUser, "Okay");
            }));
        }

        /// <summary>
        /// IsProcessing is cleared first so processing checks see the stop before log, results,
        /// driver and browser are shut down; each null-conditional call skips a component that was
        /// never created.
        /// </summary>
        public void Stop()
        {
            Session.IsProcessing = false;
            this.Log?.Stop();
            this.Result?.Stop();
            this.Driver?.DisposeAsync();
            this.Browser?.DisposeBrowser();
        }

        /// <summary>
        /// Clears the new-message counter kept in CountNewMessage.
        /// </summary>
        public void ResetCount()
        {
            this.CountNewMessage = 0;
        }
    }
}
