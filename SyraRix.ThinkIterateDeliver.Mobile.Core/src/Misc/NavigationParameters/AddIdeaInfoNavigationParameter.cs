/*
 * Carries what the add or edit idea screen needs and reports the values worth logging. A non-null
 * ItemToEdit marks edit mode.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters
{
    public class AddIdeaInfoNavigationParameter : INavigationParameter
    {
        public Challenge Challenge { get; set; }
        public ObservableCollection<ChallengeItemCellViewModel> ChallengeItems { get; set; }
        public ChallengeDetailsViewModel ChallengeDetail { get; set; }
        public BaseChallengeItem ItemToEdit { get; set; }
        public ChallengePhases CurrentTabPhase { get; set; }


        /// <summary>
        /// Example: an edit in the Ideate phase yields "Challenge Id", "Phase" = "Ideate" and
        /// "Edit item Id", while a new item yields only the first two. Challenge must be set,
        /// because its Id is read unconditionally.
        /// </summary>
        public IDictionary<string, string> GetNavigationParameterLog()
        {
            Dictionary<string, string> logData = new Dictionary<string, string>();
            bool isEditMode = ItemToEdit != null;
            logData.Add("Challenge Id", Challenge.Id);
            logData.Add("Phase", CurrentTabPhase.ToString());
            if (isEditMode)
            {
                logData.Add("Edit item Id", ItemToEdit.Id);
            }
            return logData;
        }
    }
}
