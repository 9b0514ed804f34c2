using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Trim string to given max length, If value has length less then max length the whole string is returned
        /// </summary>
        /// <param name="value">string</param>
        /// <param name="maxLength">max length</param>
        /// <returns>trimmed string</returns>
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            return value.Substring(0, Math.Min(value.Length,maxLength));
        }
        public static string ApplyPluralization(int value, string template)
        {
            return value == 1 ? template : $"{template}s";
        }
    }
}
