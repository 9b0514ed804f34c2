/*
 * One row of the achievements leader board: a LeadersBoardItem shown with its place, score, level
 * and avatar. The first three places get a cup instead of a number.
 */
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Achievements
{
    public class LeaderBoardCellViewModel : MvxViewModel
    {
        /// <summary>
        /// Indexed by the user's level after clamping it to 0–3, so level 0 gives the beginner
        /// image and any level of 3 or more gives the pro image.
        /// </summary>
        private static readonly string[] LevelImages =
        {
            "beginner_active.svg", "intermediate_active.svg", "advanced_active.svg", "pro_active.svg"
        };

        private LeadersBoardItem _boardItem;

        public static LeaderBoardCellViewModel Create()
        {
            return new LeaderBoardCellViewModel();
        }

        public LeadersBoardItem BoardItem
        {
            get => _boardItem;
            set
            {
                SetProperty(ref _boardItem, value);
                // SetProperty notifies only for BoardItem. Every other property here is computed
                // from it, so all bindings are refreshed to show the new row.
                RaiseAllPropertiesChanged();
            }
        }

        public string UserId => BoardItem?.UserId.ToString();
        /// <summary>
        /// With no item this yields an empty string. A missing first or last name leaves no stray
        /// space, because the joining space is trimmed.
        /// </summary>
        public string FullName => $"{BoardItem?.FirstName} {BoardItem?.LastName}".Trim();
        public string UserJobTitle => BoardItem?.JobTitle;
        public string UserRoles => BoardItem?.RoleNames;
        public string ProfileImageUrl => BoardItem?.ProfileImageUrl;
        public string UserScore => BoardItem?.Score.ToString();
        public short UserLevel => BoardItem?.Level ?? 0;
        public int BoardItemNumber => BoardItem?.ItemNumber ?? 0;
        public string ContributorOrder => BoardItem?.OrderNumber.ToString();
        /// <summary>
        /// False for a missing item, for order numbers of 0 or below, and for order numbers of 4
        /// and above.
        /// </summary>
        public bool IsCupVisible => BoardItem != null && BoardItem.OrderNumber > 0 && BoardItem.OrderNumber <= 3;

        public string LevelImagePath => LevelImages[System.Math.Clamp((int)UserLevel, 0, LevelImages.Length - 1)];
        public string AvatarOreolImage => "avatar_ellipse.svg";
        public string AvatarGapImage => "avatar_gap.svg";
    }
}
