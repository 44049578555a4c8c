/*
 * Sets up a run when the page is shown and applies changes made in the options dialog.
 * PrepareSession enables the buttons. If the last run was left unfinished, it asks whether to
 * restore it. Restoring rebinds the grids to the saved logs and results and reports the count to
 * the menu. Declining resets the paging and clears the lists. Either answer then starts the
 * session save timer and the driver. The options handler saves the session and rebuilds the
 * browser only when the settings were accepted and FilterUrls changed.
 */
using Microsoft.CSharp.RuntimeBinder;
using Obsalin.Shared;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Action = System.Action;

namespace Obsalin;

public partial class FrmAdpostInternational : FrmWithCallBack
{
    /// <summary>
    /// Created once and then reused. It makes a dynamic call on FrmMenu with the account and the
    /// result count as text.
    /// </summary>
    private static CallSite<Action<CallSite, object, Account, string>> menuAccountSite;

    private async void PrepareSession()
    {
        BtnProses.Enabled = true;
        BtnActions.Enabled = true;
        AddLog(CT.Current.ReadyToStart, global::Module1.SERT("觲觕觝觔", 1022790071), true);
        // The flag comes from the saved Session.IsProcessing and is cleared here, so the question
        // is asked once. When the flag is false, the driver is not started here.
        if (IsLastSessionNotCompleted)
        {
            IsLastSessionNotCompleted = false;
            bool wasOk = ShowAskDialog(global::Module1.SERT("", 1115240852), CT.Current.SessionNotCompleted.Replace(global::Module1.SERT("ٰٟ٤٤٧م٪٦ٮٶ", 97650183), ToolName), UIStyle.Orange, true);
            if (wasOk)
            {
                BtnContinue.Visible = true;
                // The grids show the session's own lists, so rows added later appear in them and
                // are saved with the session.
                Log.Datas = Session.Logs;
                Log.AdaPerubahan = true;
                Result.Datas = Session.Results;
                Result.AdaPerubahan = true;
                if (menuAccountSite == null)
                {
                    menuAccountSite = CallSite<Action<CallSite, object, Account, string>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, global::Module1.SERT("", 476015760), null, typeof(FrmAdpostInternational), new CSharpArgumentInfo[3]
                    {
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                        CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                    }));
                }
                menuAccountSite.Target(menuAccountSite, FrmMenu, Account, Result.Datas.Count.ToString());
                timerSaveSetting.Enabled = true;
                await Browser.InitDriver("");
            }
            else
            {
                BtnContinue.Visible = false;
                // Declining starts from page 1 with empty targets, logs and results, and with no
                // run in progress.
                Session.Page = 1;
                Session.ScrollKe = 1;
                Session.IsProcessing = false;
                Session.IsStopScroll = false;
                Session.Targets = new List<LeadTarget>();
                Session.Logs = new List<Log>();
                Session.Results = new List<Lead>();
                Log.Datas = Session.Logs;
                Log.AdaPerubahan = true;
                Result.Datas = Session.Results;
                Result.AdaPerubahan = true;
                Session.LastUpdate = DateTime.UtcNow;
                timerSaveSetting.Enabled = true;
                await Browser.InitDriver("");
            }
        }
    }

    private async void BtnOtherOptions_Click(object sender, EventArgs e)
    {
        // Kept so the browser is rebuilt only when the URL filter actually changes.
        string oldFilterUrls = Session.Cfg.FilterUrls;
        FrmAdpostInternationalSetting frmSetting = new FrmAdpostInternationalSetting(Session);
        frmSetting.Render();
        frmSetting.ShowDialog();
        if (frmSetting.IsOK)
        {
            SaveSession(true);
            string newFilterUrls = Session.Cfg.FilterUrls;
            if (oldFilterUrls != newFilterUrls)
            {
                Driver?.DisposeAsync();
                Browser?.DisposeBrowser();
                SetupBrowser();
                await Browser.InitBrowser();
            }
        }
        // The dialog is disposed whether it was accepted or not.
        frmSetting.Dispose();
    }
}
