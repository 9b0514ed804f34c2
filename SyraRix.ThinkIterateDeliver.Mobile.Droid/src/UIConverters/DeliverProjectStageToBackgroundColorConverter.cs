/*
 * Picks a drawable background resource id for a deliver project stage so a binding can style a
 * text view by stage. Only the two version stages have their own background.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class DeliverProjectStageToBackgroundColorConverter : MvxValueConverter<DeliverProjectStages, int>
    {
        protected override int Convert(DeliverProjectStages value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case DeliverProjectStages.Version1:
                    return Resource.Drawable.DeliverProjectVersion1TextViewBackground;
                case DeliverProjectStages.Version2:
                    return Resource.Drawable.DeliverProjectVersion2TextViewBackground;
                default:
                    // Any other stage yields 0 rather than a drawable resource id.
                    return 0;
            }
        }
    }
}
