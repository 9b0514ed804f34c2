/*
 * Maps a challenge phase to the image resource shown when that phase has no content. Each of the
 * four known phases has its own mipmap image.
 */
using System;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Droid;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class ChallengePhaseToZeroStateImageConverter : MvxValueConverter<ChallengePhases, int>
    {
        #region implemented abstract members of MvxValueConverter
        protected override int Convert(ChallengePhases value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case ChallengePhases.ideate:
                    return Resource.Mipmap.ideate_zero_state;
                case ChallengePhases.vote:
                    return Resource.Mipmap.vote_zero_state;
                case ChallengePhases.learn:
                    return Resource.Mipmap.learn_zero_state;
                case ChallengePhases.openInnovation:
                    return Resource.Mipmap.open_innovation_zero_state;
                // Any other phase value returns 0 rather than a resource id, so the bound view
                // gets no image from this converter.
                default:
                    return 0;
            }
        }
        #endregion
    }
}
