/*
 * The page's controls, laid out and wired to their handlers.
 */
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmAdpostInternational
    {
        private UITextBox searchKy;
        private UIComboBox PageSize;
        private UIIntegerUpDown skip;
        private UILabel label全部;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            T Add<T>(Control parent, string name, string text, int x, int y, int width, int height = 29) where T : Control, new()
            {
                var control = new T { Name = name };
                control.Text = text;
                control.SetBounds(x, y, width, height);
                parent.Controls.Add(control);
                return control;
            }

            Name = "FrmAdpostInternational";
            Text = "Adpost International";
            ClientSize = new System.Drawing.Size(1100, 700);
            MainContainer = Add<UISplitContainer>(this, "MainContainer", "", 0, 0, 1100, 700);
            MainContainer.Dock = DockStyle.Fill;
            MainContainer.SplitterDistance = 680;
            Tab1 = Add<UITabControl>(MainContainer.Panel2, "Tab1", "", 0, 0, 400, 700);
            Tab1.Dock = DockStyle.Fill;
            TabProcess = Add<TabPage>(Tab1, "TabProcess", "Process", 0, 0, 400, 680);
            TabResult = Add<TabPage>(Tab1, "TabResult", "Results", 0, 0, 400, 680);
            TabLogs = Add<TabPage>(Tab1, "TabLogs", "Logs", 0, 0, 400, 680);

            var page = TabProcess;
            LblCategory = Add<UILabel>(page, "LblCategory", "Category", 10, 10, 95);
            Category = Add<UIComboBox>(page, "Category", "", 110, 10, 250);
            LblCountry = Add<UILabel>(page, "LblCountry", "Country", 10, 45, 95);
            Country = Add<UIComboBox>(page, "Country", "", 110, 45, 250);
            LblSaveToList = Add<UILabel>(page, "LblSaveToList", "Save to list", 10, 80, 95);
            SaveToList = Add<UIComboTreeView>(page, "SaveToList", "", 110, 80, 250, 120);
            searchKy = Add<UITextBox>(page, "searchKy", "", 110, 205, 110);
            PageSize = Add<UIComboBox>(page, "PageSize", "", 225, 205, 60);
            PageSize.Items.AddRange(new object[] { "10", "20", "30", "40", "50" });
            PageSize.SelectedIndex = 0;
            skip = Add<UIIntegerUpDown>(page, "skip", "0", 290, 205, 70);
            skip.Maximum = 100000;
            BtnRefreshList = Add<UISymbolButton>(page, "BtnRefreshList", "↻", 365, 205, 30);
            BtnAddList = Add<UISymbolButton>(page, "BtnAddList", "+", 365, 80, 30);
            label全部 = Add<UILabel>(page, "label全部", "", 110, 240, 250);
            LblLimitResults = Add<UILabel>(page, "LblLimitResults", "Limit results", 10, 270, 95);
            LimitResults = Add<UITextBox>(page, "LimitResults", "10", 110, 270, 80);
            LblOptions = Add<UILabel>(page, "LblOptions", "Options", 10, 305, 95);
            IsDebug = Add<UICheckBox>(page, "IsDebug", "Debug", 110, 305, 85);
            IsLoadImages = Add<UICheckBox>(page, "IsLoadImages", "Load images", 200, 305, 120);
            BtnProses = Add<UIButton>(page, "BtnProses", CT.Current.Start, 10, 340, 110, 35);
            BtnProses.Enabled = false;
            BtnContinue = Add<UIButton>(page, "BtnContinue", "Continue", 125, 340, 110, 35);
            BtnContinue.Visible = false;
            BtnOtherOptions = Add<UIButton>(page, "BtnOtherOptions", "Other options", 240, 340, 120, 35);
            BtnActions = Add<UIButton>(page, "BtnActions", "Actions", 10, 380, 110, 35);
            BtnActions.Enabled = false;
            BtnExportToExcel = Add<UIButton>(page, "BtnExportToExcel", "Export to Excel", 125, 380, 150, 35);
            BtnExportToExcel.Visible = false;
            Progres = Add<UIProcessBar>(page, "Progres", "", 10, 420, 350, 20);
            Progres.Visible = false;
            Waiting = Add<UIProgressIndicator>(page, "Waiting", "", 10, 445, 350, 20);
            Waiting.Visible = false;
            LblData = Add<UILabel>(page, "LblData", "", 10, 470, 350, 80);

            MnActions = new UIContextMenuStrip { Name = "MnActions" };
            MnClearCache = new ToolStripMenuItem { Name = "MnClearCache", Text = "Clear cache" };
            MnTest = new ToolStripMenuItem { Name = "MnTest", Text = "Test" };
            MnActions.Items.AddRange(new ToolStripItem[] { MnClearCache, MnTest });
            TimerWaiting = new Timer(components) { Interval = 500, Enabled = false };

            BtnProses.Click += BtnProses_Click;
            BtnContinue.Click += BtnContinue_Click;
            BtnExportToExcel.Click += BtnExportToExcel_Click;
            BtnActions.Click += BtnActions_Click;
            BtnOtherOptions.Click += BtnOtherOptions_Click;
            BtnRefreshList.Click += BtnRefreshList_Click;
            MnClearCache.Click += MnClearCache_Click;
            LimitResults.KeyDown += LimitResults_KeyDown;
            LimitResults.TextChanged += LimitResults_TextChanged;
            IsDebug.CheckedChanged += IsDebug_CheckedChanged;
            IsLoadImages.CheckedChanged += IsLoadImages_CheckedChanged;
            Category.SelectedIndexChanged += Category_SelectedIndexChanged;
            Country.SelectedIndexChanged += Country_SelectedIndexChanged;
            TimerWaiting.Tick += TimerWaiting_Tick;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) components?.Dispose();
            base.Dispose(disposing);
        }
    }
}
