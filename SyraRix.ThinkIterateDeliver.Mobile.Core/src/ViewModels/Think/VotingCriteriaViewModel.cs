/*
 * Wraps a challenge voting criterion for the voting screen: the constructor copies its fields, and
 * RateCriteria stores a vote and raises OnCriteriaRated with the criterion id.
 */
using System;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    public class VotingCriteriaViewModel : ChallengeVotingCriteria
    {
        public event Action<string, int> OnCriteriaRated;

        public int CurrentVotes { get; set; }

        public bool IsEnabled { get; set; }

        public VotingCriteriaViewModel(ChallengeVotingCriteria criteria)
        {
            Name = criteria.Name;
            Id = criteria.Id;
            IsRequired = criteria.IsRequired;
            CriteriaType = criteria.CriteriaType;
            // Math.Round rounds midpoints to even by default, so a weight of 2.5 becomes 2 and 3.5
            // becomes 4.
            Weight = Math.Round(criteria.Weight);
            GoodDescription = criteria.GoodDescriptionFormated;
            BadDescription = criteria.BadDescriptionFormated;
        }

        public void RateCriteria(int votes)
        {
            CurrentVotes = votes;
            OnCriteriaRated?.Invoke(Id, votes);
        }
    }
}
