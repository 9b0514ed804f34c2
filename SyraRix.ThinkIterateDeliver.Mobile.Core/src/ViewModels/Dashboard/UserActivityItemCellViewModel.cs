/*
 * Row data for a user-activity selector list, with a back-reference to the owning selector in
 * Parent.
 */
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard
{
    public class UserActivityItemCellViewModel
    {
        public string Id { get; set; }
        public string AvatarUrl { get; set; }
        public string Name { get; set; }
        public UserActivityType Type { get; set; }
        /// <summary>
        /// The avatar is shown only for the ByUser type; every other type hides it.
        /// </summary>
        public bool IsAvatarHidden => Type != UserActivityType.ByUser;
        public UserActivitySelectorViewModel Parent { get; set; }
    }
}
