/*
 * Stand-in for the host program, the maker's menu, which is not rebuilt: it opens the tool page for
 * a signed-in account as the menu does. Sign-in is a stand-in too: the token is any non-empty text.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Windows.Forms;
using Obsalin;
using Obsalin.Shared.URL;
using Obsalin.sqszsb;

namespace Host
{
    /// <summary>The menu: answers every member the page invokes on it by printing its name and arguments.</summary>
    public class Menu : DynamicObject
    {
        public readonly List<string> Calls = new List<string>();

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            var call = binder.Name + "(" + string.Join(", ", args) + ")";
            Calls.Add(call);
            Console.WriteLine(call);
            result = null;
            return true;
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(Open(args.Length > 0 ? args[0] : "http://127.0.0.1:8765"));
        }

        public static FrmAdpostInternational Open(string baseUrl)
        {
            Vars.ApiUrl = baseUrl + "/api";
            Vars.token = "signed-in";
            PluginUrl.SearchUrl = baseUrl + "/";
            var page = new FrmAdpostInternational(new Account { Id = 1, Code = "demo" }, new Menu())
            {
                ToolCode = "adpost",
                ToolName = "Adpost International",
                UrlUtama = baseUrl
            };
            page.FormClosed += (s, e) => page.Stop();
            page.Show();
            page.Start();
            return page;
        }
    }
}
