/*
 * Stand-in for Z.ExtensionMethods, which no registry serves: the three string helpers this tool calls.
 */
using System;
using System.Linq;

namespace Z.ExtensionMethods
{
    public static class StringEx
    {
        /// <summary>The text before the first separator, or the whole text when there is none.</summary>
        public static string SplitFirst(this string text, string separator, bool ignoreCase = false)
        {
            int at = text.IndexOf(separator, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            return at < 0 ? text : text.Substring(0, at);
        }

        /// <summary>The text after the last separator, or the whole text when there is none.</summary>
        public static string SplitLast(this string text, string separator, bool ignoreCase = false)
        {
            int at = text.LastIndexOf(separator, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            return at < 0 ? text : text.Substring(at + separator.Length);
        }
    }

    public static class StringHelper
    {
        public static bool IsNumber(string text) => text.Length > 0 && text.All(char.IsDigit);
    }
}
