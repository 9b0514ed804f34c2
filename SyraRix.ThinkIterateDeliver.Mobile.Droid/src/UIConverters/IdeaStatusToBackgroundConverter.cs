/*
 * Maps a challenge idea's status to the id of a matching drawable, so a binding can set a status
 * background from the status value alone. Each of five statuses has its own drawable.
 */
using System;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Droid;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class IdeaStatusToBackgroundConverter :MvxValueConverter<ChallengeIdeaStatus, int>
    {
        #region implemented abstract members of MvxValueConverter
        protected override int Convert(ChallengeIdeaStatus value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value)
            {
                case ChallengeIdeaStatus.winner:
                    return Resource.Drawable.winner;
                case ChallengeIdeaStatus.shortlist:
                    return Resource.Drawable.shortlist;
                case ChallengeIdeaStatus.selecton:
                    return Resource.Drawable.selection;
                case ChallengeIdeaStatus.question:
                    return Resource.Drawable.question;
                case ChallengeIdeaStatus.inProgress:
                    return Resource.Drawable.in_progress;
                // Any status without a case above yields 0 instead of a drawable id, so a newly
                // added enum member gets no drawable until a case is written for it.
                default:
                    return 0;
            }
        }
        #endregion
    }
}
