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
            T Add<T>(Control parent, T control, string name, string text, int x, int y, int width, int height = 29) where T : Control
            {
                control.Name = name;
                control.Text = text;
                control.SetBounds(x, y, width, height);
                parent.Controls.Add(control);
                return control;
            }

            Name = "FrmAdpostInternational";
            Text = "Adpost International";
            ClientSize = new System.Drawing.Size(1100, 700);
            MainContainer = Add(this, new UISplitContainer(), "MainContainer", "", 0, 0, 1100, 700);
            MainContainer.Dock = DockStyle.Fill;
            MainContainer.SplitterDistance = 680;
            Tab1 = Add(MainContainer.Panel2, new UITabControl(), "Tab1", "", 0, 0, 400, 700);
            Tab1.Dock = DockStyle.Fill;
            TabProcess = Add(Tab1, new TabPage(), "TabProcess", "Process", 0, 0, 400, 680);
            TabResult = Add(Tab1, new TabPage(), "TabResult", "Results", 0, 0, 400, 680);
            TabLogs = Add(Tab1, new TabPage(), "TabLogs", "Logs", 0, 0, 400, 680);

            var page = TabProcess;
            LblCategory = Add(page, new UILabel(), "LblCategory", "Category", 10, 10, 95);
            Category = Add(page, new UIComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, "Category", "", 110, 10, 250);
            LblCountry = Add(page, new UILabel(), "LblCountry", "Country", 10, 45, 95);
            Country = Add(page, new UIComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, "Country", "", 110, 45, 250);
            LblSaveToList = Add(page, new UILabel(), "LblSaveToList", "Save to list", 10, 80, 95);
            SaveToList = Add(page, new UIComboTreeView(), "SaveToList", "", 110, 80, 250, 120);
            searchKy = Add(page, new UITextBox(), "searchKy", "", 110, 205, 110);
            PageSize = Add(page, new UIComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, "PageSize", "", 225, 205, 60);
            PageSize.Items.AddRange(new object[] { "10", "20", "30", "40", "50" });
            PageSize.SelectedIndex = 0;
            skip = Add(page, new UIIntegerUpDown { Maximum = 100000 }, "skip", "0", 290, 205, 70);
            BtnRefreshList = Add(page, new UISymbolButton(), "BtnRefreshList", "↻", 365, 205, 30);
            BtnAddList = Add(page, new UISymbolButton(), "BtnAddList", "+", 365, 80, 30);
            label全部 = Add(page, new UILabel(), "label全部", "", 110, 240, 250);
            LblLimitResults = Add(page, new UILabel(), "LblLimitResults", "Limit results", 10, 270, 95);
            LimitResults = Add(page, new UITextBox(), "LimitResults", "10", 110, 270, 80);
            LblOptions = Add(page, new UILabel(), "LblOptions", "Options", 10, 305, 95);
            IsDebug = Add(page, new UICheckBox(), "IsDebug", "Debug", 110, 305, 85);
            IsLoadImages = Add(page, new UICheckBox(), "IsLoadImages", "Load images", 200, 305, 120);
            BtnProses = Add(page, new UIButton { Enabled = false }, "BtnProses", CT.Current.Start, 10, 340, 110, 35);
            BtnContinue = Add(page, new UIButton { Visible = false }, "BtnContinue", "Continue", 125, 340, 110, 35);
            BtnOtherOptions = Add(page, new UIButton(), "BtnOtherOptions", "Other options", 240, 340, 120, 35);
            BtnActions = Add(page, new UIButton { Enabled = false }, "BtnActions", "Actions", 10, 380, 110, 35);
            BtnExportToExcel = Add(page, new UIButton { Visible = false }, "BtnExportToExcel", "Export to Excel", 125, 380, 150, 35);
            Progres = Add(page, new UIProcessBar { Visible = false }, "Progres", "", 10, 420, 350, 20);
            Waiting = Add(page, new UIProgressIndicator { Visible = false }, "Waiting", "", 10, 445, 350, 20);
            LblData = Add(page, new UILabel(), "LblData", "", 10, 470, 350, 80);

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
