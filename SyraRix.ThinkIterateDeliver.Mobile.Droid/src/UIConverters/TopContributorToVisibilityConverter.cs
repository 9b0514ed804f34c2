/*
 * Shows a view when a top contributor object is present and hides it with Gone when the value is
 * null. The object's contents are not inspected.
 */
using System;
using Android.Views;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Droid;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class TopContributorToVisibilityConverter : MvxValueConverter<TopContributor, ViewStates>
    {
        #region implemented abstract members of MvxValueConverter
        protected override ViewStates Convert(TopContributor value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ( value != null )
            {
                return ViewStates.Visible;
            }
            else
            {
                return ViewStates.Gone;
            }
        }
        #endregion
    }
}
