/*
 * Decides vote-related visibility for a challenge item, with the parameter choosing which of two
 * opposite results to return.
 */
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class ChallengeItemToVoteConverter : MvxValueConverter<BaseChallengeItem, bool>
    {
        protected override bool Convert(BaseChallengeItem value, Type targetType, object parameter, CultureInfo culture)
        {
            var challengeIdea = value as ChallengeIdea;
            var voteHidden = false;
            // The flag is set only for an idea whose parent challenge is in the Vote phase and
            // whose own status is Vote. Any other item type leaves it false.
            if (challengeIdea != null && challengeIdea.ParentChallenge.Stage == ChallengePhases.Vote && challengeIdea.Status == ChallengeIdeaStatus.Vote)
                voteHidden = true;
            // The Challenge parameter returns the flag as is, and any other parameter value
            // returns its inverse.
            return (ChallengeItemToVoteConverterType)parameter == ChallengeItemToVoteConverterType.Challenge ? voteHidden : !voteHidden;
        }
    }
}
