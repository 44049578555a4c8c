/*
 * The account the host opens the page for, the program's folders, the page's settings, and the
 * records of a run: lead targets read from the site, the leads kept as results, and log lines.
 */
using System;
using System.IO;

namespace Obsalin
{
    public class Account
    {
        public int Id { get; set; }

        public string Code { get; set; }
    }

    public static class App
    {
        /// <summary>Ends with a backslash: callers append to it.</summary>
        public static string PathSessions => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sessions") + "\\";
    }

    public class AppSettings
    {
        public string FilterUrls { get; set; } = "";

        public string PhoneFormat { get; set; } = "";

        public string FilterPhoneInitial { get; set; } = "";
    }

    public class LeadTarget
    {
        public string ExtId { get; set; }

        public string Phone { get; set; }

        public string Url { get; set; }

        public string ToolCode { get; set; }

        public string Keyword { get; set; }

        protected LeadTarget()
        {
        }

        public LeadTarget(string extId, string phone, string url, string toolCode, string keyword)
        {
            ExtId = extId;
            Phone = phone;
            Url = url;
            ToolCode = toolCode;
            Keyword = keyword;
        }
    }

    public class Lead : LeadTarget
    {
        public bool IsSaved { get; set; }
    }

    public class Log
    {
        public DateTime Time { get; set; } = DateTime.Now;

        public string Title { get; set; }

        public string Message { get; set; }
    }
}
