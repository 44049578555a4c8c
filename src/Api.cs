/*
 * The Obsalin API client: its procedure names and token, the posting calls, the answer checks and
 * conversions, and the list record that the list procedures answer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obsalin.sqszsb
{
    /// <summary>
    /// Shared, writable settings for the API calls. ApiUrl is the address that every Post sends to.
    /// token is passed by callers as the "token" form field. The procedure names go out as the
    /// "proc" field.
    /// </summary>
    public static class Vars
    {
        public static string 存储_getTransactionHistoryInternational = "getTransactionHistoryInternational";
        public static string 存储_getTransactionHistoryInternationalStatistics = "getTransactionHistoryInternationalStatistics";
        /// <summary>
        /// SaveToMyObsaLin passes this name to RsApiNSQuery.Save.
        /// </summary>
        public static string 存储_saveLeadInternational = "saveLeadInternational";
        public static string token = "";
        public static string ApiUrl = "";
    }

    /// <summary>One lead list: its id, name, owner and creation time in epoch milliseconds.</summary>
    public class List
    {
        /// <summary>
        /// AddListNode uses openId as the tree node's Name, so two lists with the same openId show
        /// only once in the list tree.
        /// </summary>
        public string openId { get; set; }

        public string hzath { get; set; }

        public string ghztxm { get; set; }

        public object date { get; set; }
    }
}

namespace Obsalin.CommonCode
{
    public class ClassConvertTool
    {
        /// <summary>
        /// Parses the text as a long count of milliseconds since 1970 UTC and formats it in local
        /// time to the minute. For example, "0" gives 1970-01-01 00:00 shifted to the local zone.
        /// Text that is not a whole number throws rather than returning a default.
        /// </summary>
        public string truncateDate(string epochMs) =>
            DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(epochMs)).LocalDateTime.ToString("yyyy-MM-dd HH:mm");
    }
}

namespace Obsalin.ApiDefinition
{
    using Obsalin.sqszsb;

    /// <summary>
    /// The answer envelope: ms carries the status, which CheckApiResult treats as success only when
    /// it is "ok"; data is the typed payload; total is a count.
    /// </summary>
    public class RsApi<T>
    {
        public string ms { get; set; }

        public T data { get; set; }

        public int total { get; set; }
    }

    public static class RsApiNSQuery
    {
        /// <summary>
        /// Every argument goes out as a form field, with page and skip turned into text. The raw
        /// answer is returned unchecked, so callers pass it through CheckApiResult.
        /// </summary>
        public static string GetList(string proc, string keyword, string from, string to, int page, int skip, string token) =>
            Post(new NameValueCollection { { "proc", proc }, { "keyword", keyword }, { "from", from }, { "to", to }, { "page", page.ToString() }, { "skip", skip.ToString() }, { "token", token } });

        /// <summary>Saves the leads (JSON) into each of the lists (ids joined by commas).</summary>
        public static string Save(string proc, string lists, string data, string token) =>
            Post(new NameValueCollection { { "proc", proc }, { "lists", lists }, { "data", data }, { "token", token } });

        /// <summary>
        /// UploadValues sends a form-encoded POST and blocks until the whole answer arrives, which
        /// is decoded as UTF-8. A new WebClient is made and disposed on each call, and network
        /// errors propagate to the caller.
        /// </summary>
        private static string Post(NameValueCollection form)
        {
            using (var client = new WebClient())
                return Encoding.UTF8.GetString(client.UploadValues(Vars.ApiUrl, form));
        }
    }

    public static class RsApiHelper
    {
        /// <summary>The answer itself when its ms is "ok"; otherwise throws with ms.</summary>
        public static string CheckApiResult(string json)
        {
            // If the answer is not a JSON object, parsing throws. A missing ms gives null, which
            // is not "ok", so that case throws too.
            var ms = (string)JObject.Parse(json)["ms"];
            if (ms != "ok")
                throw new Exception(ms);
            return json;
        }

        /// <summary>
        /// Returns false on malformed JSON or when the result deserialises to null, as for the text
        /// "null". Only JsonException is caught.
        /// </summary>
        public static bool TryConvertAs<T>(this string json, out T result)
        {
            try
            {
                result = JsonConvert.DeserializeObject<T>(json);
                return result != null;
            }
            catch (JsonException)
            {
                result = default;
                return false;
            }
        }

        /// <summary>Replaces each key in the list by its value in the JSON object.</summary>
        public static bool TryConvertAs(this string json, List<string> keys)
        {
            // Rewrites the caller's list in place, and keys that are missing become null. For
            // example, keys {"insert","update","ignored"} against {"insert":3,"update":1} become
            // {"3","1",null}. On unparsable text it returns false and leaves the keys untouched.
            try
            {
                var answer = JObject.Parse(json);
                for (int i = 0; i < keys.Count; i++)
                    keys[i] = answer[keys[i]]?.ToString();
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null instead of throwing on any failure. For example, "12" gives 12, while "abc"
        /// or null gives null for int.
        /// </summary>
        public static T? ConvertAs<T>(this string value) where T : struct
        {
            try
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unwraps Nullable&lt;T&gt;, so a target of int? converts to int. A null value, or any
        /// failed conversion, gives default(T).
        /// </summary>
        public static T ConvertAs<T>(this object value)
        {
            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                return value == null ? default : (T)Convert.ChangeType(value, type);
            }
            catch (Exception)
            {
                return default;
            }
        }
    }
}
