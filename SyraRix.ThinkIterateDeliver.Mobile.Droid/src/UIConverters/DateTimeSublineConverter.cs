using System;
using System.Globalization;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    /// <summary>
    /// The time line under an item: a date today gives its time ("14:05"), yesterday "Yesterday, 14:05",
    /// an older one "3 Mar 2021, 14:05"; text that is already formatted is kept. A non-empty string
    /// parameter is put before it ("Edited 14:05").
    /// </summary>
    public class DateTimeSublineConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text;
            switch (value)
            {
                case DateTimeOffset dateTimeOffset:
                    text = Format(dateTimeOffset.ToLocalTime().DateTime);
                    break;
                case DateTime dateTime:
                    text = Format(dateTime.Kind == DateTimeKind.Utc ? dateTime.ToLocalTime() : dateTime);
                    break;
                default:
                    text = value?.ToString() ?? string.Empty;
                    break;
            }
            var prefix = parameter as string;
            return string.IsNullOrEmpty(prefix) || text.Length == 0 ? text : prefix + " " + text;
        }

        private static string Format(DateTime date)
        {
            var time = date.ToString("HH:mm", CultureInfo.InvariantCulture);
            if (date.Date == DateTime.Today)
            {
                return time;
            }
            if (date.Date == DateTime.Today.AddDays(-1))
            {
                return "Yesterday, " + time;
            }
            return date.ToString("d MMM yyyy", CultureInfo.InvariantCulture) + ", " + time;
        }
    }
}
