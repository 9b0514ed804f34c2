/*
 * View model for a cell that shows an assigned user. Passing a user profile to the constructor
 * runs the private Team setter, which works out every display property from it once. Later changes
 * inside the profile object are not picked up.
 */
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;
using System.Text.RegularExpressions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Teams_ResponseUsers
{
    public class Team_AsignedUserCellViewModel : MvxViewModel
    {
        private UserProfile _team;
        private string _fullName;
        private string _countIdeas;
        private string _jobTitle;
        private string _ideaPluralizarionMessage;

        public Team_AsignedUserCellViewModel(UserProfile team)
        {
            Team = team;
        }

        public static Team_AsignedUserCellViewModel Create(UserProfile mTeam)
        {
            return new Team_AsignedUserCellViewModel(mTeam);
        }

        public UserProfile Team
        {
            get => _team;
            private set
            { 
                SetProperty(ref _team, value);

                // The profile must be non-null and have a non-null JobTitle, because both are
                // dereferenced here.
                CountIdeas = _team.IdeasCount.ToString();
                JobTitle = _team.JobTitle.ToString();
                var fullName = Team.FirstName + " " + Team.MiddleName + " " + Team.LastName;
                // A missing middle name leaves a double space after joining, and the regex
                // collapses it to one, so "A", null, "B" becomes "A B".
                FullName = Regex.Replace(fullName, @"\s+", " ");
                // Singular only for exactly one idea. Zero and all other counts give "ideas".
                IdeaPluralizarionMessage = _team.IdeasCount == 1 ? "idea" : "ideas";
            }
        }

        public string FullName
        {
            get => _fullName;
            private set => SetProperty(ref _fullName, value);
        }

        public string CountIdeas
        {
            get => _countIdeas;
            private set => SetProperty(ref _countIdeas, value);
        }

        public string JobTitle
        {
            get => _jobTitle;
            private set => SetProperty(ref _jobTitle, value);
        }

        public string IdeaPluralizarionMessage
        {
            get => _ideaPluralizarionMessage;
            private set => SetProperty(ref _ideaPluralizarionMessage, value);
        }
    }
}
