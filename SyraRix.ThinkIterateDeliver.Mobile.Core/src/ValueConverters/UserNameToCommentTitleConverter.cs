/*
 * Builds a reply header by placing the user name after "Replying to ". A null name leaves nothing
 * after the prefix.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class UserNameToCommentTitleConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format("Replying to {0}", value);
        }
    }
}
