/*
 * Yields true for the Experiment, Vote and Unknown phases and false for every other phase, for use
 * as a hidden flag in bindings.
 */
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class ChallengeStageToAddInfoHiddenConverter : MvxValueConverter<ChallengePhases, bool>
    {
        protected override bool Convert(ChallengePhases value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value == ChallengePhases.Experiment || value == ChallengePhases.Unknown || value == ChallengePhases.Vote)
            {
                return true;
            }
            return false;
        }
    }
}
