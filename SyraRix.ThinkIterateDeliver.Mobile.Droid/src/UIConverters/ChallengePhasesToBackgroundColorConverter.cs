/*
 * Maps a challenge phase to a hub status background drawable resource id. The mapping is also
 * exposed as a static method so that code outside a binding can use the same table.
 */
using System;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Droid;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class ChallengePhasesToBackgroundColorConverter : MvxValueConverter<ChallengePhases, int>
    {
        #region implemented abstract members of MvxValueConverter
        /// <summary>
        /// The binding path only forwards to ConvertTo, so both the binding and direct callers get
        /// the same result.
        /// </summary>
        protected override int Convert(ChallengePhases value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => ConvertTo(value, targetType, parameter, culture);

        /// <summary>
        /// Only the phase value is read; the type, parameter and culture are ignored. Phases
        /// outside the four listed return 0, meaning no drawable.
        /// </summary>
        public static int ConvertTo(ChallengePhases value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case ChallengePhases.ideate:
                    return Resource.Drawable.hub_status_ideate_background;
                case ChallengePhases.vote:
                    return Resource.Drawable.hub_status_vote_background;
                case ChallengePhases.learn:
                    return Resource.Drawable.hub_status_learn_background;
                case ChallengePhases.openInnovation:
                    return Resource.Drawable.hub_status_open_innovation_background;
                default:
                    return 0;
            }
        }
        #endregion
    }
}
