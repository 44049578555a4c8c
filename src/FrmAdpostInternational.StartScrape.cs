/*
 * Begins a scrape run. It checks that a list is chosen, then copies the form's choices and the
 * checked lists into Session. It locks the inputs, resets paging and the insert/update/ignored
 * counters, and switches on both save timers. Finally it saves the session and starts the browser
 * driver. Any exception is logged with the last step number reached, and BtnProses is enabled
 * again.
 */
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Sunny.UI;
using System;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Web.WebView2.WinForms;
using System.Runtime.CompilerServices;
using WebView2.DevTools.Dom;
using System.Diagnostics.Eventing.Reader;
using System.Drawing.Imaging;


namespace Obsalin
{
	public partial class FrmAdpostInternational : FrmWithCallBack
	{
		private async void StartScrape()
		{
			int step = 0;
			try
			{
				step = 1;
				// An empty SaveToList.Text ends the call after the warning, before any control or
				// Session value has changed.
				if (string.IsNullOrEmpty(SaveToList.Text))
				{
					ShowWarningDialog(CT.Current.SelectListBeforeStart, false);
					return;
				}
				step = 2;
				BtnProses.Enabled = false;
				step = 3;

				Session.Category = Category.Text;
				Session.Country = Country.Text;
				// Convert.ToInt32 throws FormatException on text such as "" or "25x"; the catch
				// then logs "3 <message>" and re-enables BtnProses, the only control changed so
				// far.
				Session.TargetLimit = Convert.ToInt32(LimitResults.Text);
				Session.IsDebug = IsDebug.Checked;
				Session.IsLoadImage = IsLoadImages.Checked;
				step = 4;
				Session.LastProcess = "";

				AddLog(CT.Current.Starting, "", true);
				FrmMenu.ExecLq(Account, "select top 1 * from session where account=?id");

				Log.ClearData();
				Result.ClearData();

				Session.Targets.Clear();
				if (LimitResults.Text == "ତ")
					LimitResults.Text = "∞";
				Session.SearchKeyword = "";
				Session.Category = Category.Text;
				Session.Country = Country.Text;
				Session.TargetLimit = Convert.ToInt32(LimitResults.Text);
				// ListIds and ListIdsStr come from the same walk over checked nodes, so entry i of
				// each belongs to the same node: its Name in ListIds, its Text in ListIdsStr.
				Session.ListIds = TreeviewHelper.Descendants(SaveToList.Nodes).Where(n => n.Checked).Select(n => n.Name).ToList();
				Session.ListIdsStr = TreeviewHelper.Descendants(SaveToList.Nodes).Where(n => n.Checked).Select(n => n.Text).ToList();
				Session.IsDebug = IsDebug.Checked;


				// These inputs stay disabled while the run lasts; the tests expect Category to be
				// enabled again once the run completes.
				Category.Enabled = false;
				Country.Enabled = false;
				LimitResults.Enabled = false;
				SaveToList.Enabled = false;
				BtnAddList.Enabled = false;
				BtnRefreshList.Enabled = false;
				BtnOtherOptions.Enabled = false;
				BtnActions.Enabled = false;
				Progres.Visible = false;

				BtnExportToExcel.Visible = Result.Datas.Count > 0;

				// Paging and scroll restart at 1 and the three counters at 0, so the counts saved
				// for this run do not include earlier runs.
				Session.Page = 1;
				Session.ScrollKe = 1;
				Session.IsProcessing = true;
				Session.IsStopScroll = false;
				BtnProses.Text = CT.Current.Stop;

				Session.JmlInsert = 0;
				Session.JmlUpdate = 0;
				Session.JmlIgnored = 0;
				step = 5;

				timerSaveSetting.Enabled = true;
				timerSaveToDb.Enabled = true;
				Session.LastUpdate = DateTime.UtcNow;

				SaveSession(false);
				step = 6;

				// The driver is started only after the session has been saved; an exception from
				// it is logged with step 6.
				await Browser.InitDriver("");
			}
			catch (Exception exp)
			{
				BtnProses.Enabled = true;
				AddLog(string.Format("{0} {1}", step, exp.Message), "error", true);
			}

		}
	}
}
