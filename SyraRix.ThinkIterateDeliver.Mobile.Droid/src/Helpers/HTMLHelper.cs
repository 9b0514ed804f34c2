/*
 * Makes links in HTML open in a new browser window or tab by adding target="_blank" to anchor tags
 * that lack it. Only tags whose first attribute is href in double quotes are matched, ignoring
 * case. For example, `<a href="x">` becomes `<a href="x" target="_blank">`.
 */
using System;
using System.Text.RegularExpressions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers
{
    public static class HTMLHelper
    {
        static readonly string targetBlank = "target=\"_blank\"";
        public static string AddTargetBlank(this string source)
        {
            Regex regex = new Regex("(<a href=\"){1}[^>]{1,}\"{1}>{1}", RegexOptions.IgnoreCase);

            return regex.Replace(source, ProcessMatch);
        }

        private static string ProcessMatch(Match m)
        {
            // The match cannot contain ">" except at its end, so the Replace below changes only
            // the closing bracket.
            string strMatch = m.Value;

            // The test is ordinal and exact, so only the double-quoted target="_blank" form counts
            // as already present.
            if (strMatch.IndexOf(targetBlank, StringComparison.Ordinal) == -1)
                strMatch = strMatch.Replace(">", " " + targetBlank + ">");

            return strMatch;
        }
    }
}
