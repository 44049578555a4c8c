/*
 * The page's two grids: the log and the results. Each shows a list it shares with the session and
 * redraws it on a UI timer when AdaPerubahan ("has changes") is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MiniExcelLibs;
using Sunny.UI;

namespace Obsalin.Controls
{
    public class AxGrid<T> : UserControl
    {
        protected readonly DataGridView Grid = new DataGridView { Name = "Grid", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        private readonly Timer refresh = new Timer { Interval = 500 };

        public List<T> Datas { get; set; } = new List<T>();

        public bool AdaPerubahan { get; set; }

        public AxGrid()
        {
            Dock = DockStyle.Fill;
            Controls.Add(Grid);
            refresh.Tick += (s, e) =>
            {
                if (!AdaPerubahan) return;
                AdaPerubahan = false;
                Grid.DataSource = Datas.ToList();
            };
            refresh.Start();
        }

        public void ClearData()
        {
            Datas.Clear();
            AdaPerubahan = true;
        }

        public void Stop() => refresh.Stop();
    }

    public class AxLog : AxGrid<Log>
    {
    }

    public class AxScrape : AxGrid<Lead>
    {
        public event EventHandler<string> OpenUrl;

        public AxScrape()
        {
            Grid.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex >= 0) OpenUrl?.Invoke(this, ((Lead)Grid.Rows[e.RowIndex].DataBoundItem).Url);
            };
        }

        /// <summary>Writes the results to "{name}.xlsx" in the program's folder and tells its path.</summary>
        public void ExportData(string name)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".xlsx");
            MiniExcel.SaveAs(path, Datas.ToList(), overwriteFile: true);
            UIMessageTip.ShowOk(path, 3000);
        }
    }
}
