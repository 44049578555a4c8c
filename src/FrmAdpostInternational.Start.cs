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

            if (RsApiHelper.CheckApiResult(RsApiNSQuery.GetList(Vars.存储_getTransactionHistoryInternational, searchKy.Text, "", "", PageSize.SelectedIndex + 1, skip.Value, Vars.token)).TryConvertAs(out RsApi<List<List>> transactionHistoryInternational))
            {
                Console.WriteLine("盖章数据:" + transactionHistoryInternational.data.Count);
            }

            List<string> list = new List<string> { "ms", "data", "total" };
            bool flag = RsApiHelper.CheckApiResult(RsApiNSQuery.GetList(Vars.存储_getTransactionHistoryInternationalStatistics, searchKy.Text, "", "", PageSize.SelectedIndex + 1, skip.Value, Vars.token)).TryConvertAs(list);
            if (flag)
            {
                label全部.Text = "全部 : " + (list[2].ConvertAs<int>() ?? 0);
            }
            List<List> dra = transactionHistoryInternational?.data;
           
            if (dra != null)
            {
                using (List<List>.Enumerator enumerator = dra.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        List dr = enumerator.Current;
                        TreeNode treeNode = new TreeNode(dr.openId + "|" + dr.hzath + "|" + dr.ghztxm)
                        {
                            ImageIndex = 2
                        };
                        long? num = dr.date.ConvertAs<long?>();
                        if (num == null)
                        {
                            treeNode.Text = dr.openId + "|" + dr.hzath + "|" + dr.ghztxm;
                        }
                        else
                        {
                            ClassConvertTool cct = new ClassConvertTool();
                            treeNode.Text = dr.openId + "|" + dr.hzath + "|" + dr.ghztxm + "|" + cct.truncateDate(dr.date.ConvertAs<string>());
                        }
                        checkgoto2(CallFromRefresh, dr, treeNode);
                    }
                }
            }
            await Task.CompletedTask;
        }

        public async void Start()
        {
            var step = 0;
            try
            {
                step = 1;
                await SetDataList();
                step = 2;
                var index = 0;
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
