/*
 * Chooses an alert dialog style resource from a single flag.
 */
using System;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class InversedBoolToAppearanceStyleConverter : MvxValueConverter<bool, int>
    {
        #region implemented abstract members of MvxValueConverter
        protected override int Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // False maps to the info dialog style and true to the validation style; the input is a
            // plain bool, so there is no third outcome.
            if (!value)
            {
                return Resource.Style.alert_dialog_info;
            }
            else
            {
                return Resource.Style.alert_dialog_validation;
            }
        }
        #endregion
    }
}
