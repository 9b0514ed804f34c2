/*
 * Returns false only for the manual and automatic put-on-hold notification types and true for
 * every other type, for use as a hidden flag on the on-hold element.
 */
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters 
{
    public class NotificationTypeToOnHoldHiddenConverter : MvxValueConverter<NotificationType, bool>
    {
        protected override bool Convert(NotificationType value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value == NotificationType.ChallengePutOnHoldManually || value == NotificationType.ChallengePutOnHoldAutomatically);
        }
    }
}
