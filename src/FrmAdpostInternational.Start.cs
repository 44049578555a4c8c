/*
 * Loads the page's list tree from the API and then brings up the browser. SetDataList asks the
 * transaction-history endpoint for one page of entries, filtered by searchKy and paged by PageSize
 * and skip. It asks the statistics endpoint for the total shown in label全部 and hands each entry,
 * with a TreeNode built for it, to AddListNode. Start runs SetDataList once, waits for Browser to
 * be set, then initializes it, and logs any failure with the number of the step it had reached.
 */
using Microsoft.Web.WebView2.Core;
using Obsalin.CommonCode;
using Obsalin.Controls;
using Z.ExtensionMethods;
using Mapster;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Obsalin.ApiDefinition;
using Obsalin.sqszsb;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;
using System.Net.Sockets;
using System.Reflection.Emit;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obsalin
{
    /// <summary>
    /// 打印盖章
    /// </summary>
    public partial class FrmAdpostInternational : FrmWithCallBack
    {

        public async Task SetDataList(bool CallFromRefresh = false)
        {

            // The page number sent is PageSize.SelectedIndex + 1, so the first item gives page 1;
            // the ?. where lists is read covers a converted result that is null.
            if (RsApiHelper.CheckApiResult(RsApiNSQuery.GetList(Vars.存储_getTransactionHistoryInternational, searchKy.Text, "", "", PageSize.SelectedIndex + 1, skip.Value, Vars.token)).TryConvertAs(out RsApi<List<List>> transactionHistoryInternational))
            {
                Console.WriteLine("盖章数据:" + transactionHistoryInternational.data.Count);
            }

            List<string> list = new List<string> { "ms", "data", "total" };
            if (RsApiHelper.CheckApiResult(RsApiNSQuery.GetList(Vars.存储_getTransactionHistoryInternationalStatistics, searchKy.Text, "", "", PageSize.SelectedIndex + 1, skip.Value, Vars.token)).TryConvertAs(list))
            {
                // list[2] is read as an int; when it does not convert, the label falls back to "全部
                // : 0".
                label全部.Text = "全部 : " + (list[2].ConvertAs<int>() ?? 0);
            }
            List<List> lists = transactionHistoryInternational?.data;
           
            if (lists != null)
            {
                foreach (List entry in lists)
                {
                    TreeNode treeNode = new TreeNode(entry.openId + "|" + entry.hzath + "|" + entry.ghztxm)
                    {
                        ImageIndex = 2
                    };
                    // An entry whose date does not convert to a long gets three fields,
                    // openId|hzath|ghztxm; otherwise a fourth field from truncateDate is added.
                    if (entry.date.ConvertAs<long?>() == null)
                    {
                        treeNode.Text = entry.openId + "|" + entry.hzath + "|" + entry.ghztxm;
                    }
                    else
                    {
                        treeNode.Text = entry.openId + "|" + entry.hzath + "|" + entry.ghztxm + "|" + new ClassConvertTool().truncateDate(entry.date.ConvertAs<string>());
                    }
                    AddListNode(CallFromRefresh, entry, treeNode);
                }
            }
            // Nothing above awaits anything unfinished, so the method runs to its end
            // synchronously and the task it returns is already complete.
            await Task.CompletedTask;
        }

        /// <summary>
        /// async void: callers cannot await this or observe its exceptions, so every failure has to
        /// be caught here; the step value shows how far it got.
        /// </summary>
        public async void Start()
        {
            var step = 0;
            try
            {
                step = 1;
                await SetDataList();
                step = 2;
                var index = 0;
                // Polls at most 10000 / 100 = 100 times, 100 ms apart (about 10 s), for Browser to
                // be set; when time runs out the loop just ends and step 3 runs anyway.
                while (index < 10000 / 100 && Browser == null)
                {
                    await Task.Delay(100);
                    index++;
                }
               
                step = 3;
                await Browser.InitBrowser();
               


            }
            catch (Exception ex)
            {
                AddLog($"Error:{step},msg:{ex.Message}","请求错误", true);
            }
        }
    }
}
