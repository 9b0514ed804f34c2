/*
 * Shows the voting results for one idea passed in through navigation. Prepare stores the idea and
 * starts a refresh that copies the idea's voting criteria into Criterias and fills each one's
 * personal and overall score from the idea's voting data. The refresh then asks the voting service
 * for the voter count to build the average and turnout texts. CloseViewCommand closes the view.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    public class VotingResultsViewModel : BaseViewModel<IdeaExtendedDetails>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserContext _userContext;
        private readonly IVotingService _votingService;
        private IdeaExtendedDetails _idea;
        private bool _isWorking;
        private ObservableCollection<ChallengeVotingCriteria> _criterias;
        private string _avarage;
        private string _voteResultsWithTotal;

        public IdeaExtendedDetails Idea
        {
            get => _idea;
            set => SetProperty(ref _idea, value);
        }

        public bool IsWorking
        {
            get => _isWorking;
            set => SetProperty(ref _isWorking, value);
        }

        public ObservableCollection<ChallengeVotingCriteria> Criterias
        {
            get => _criterias;
            set => SetProperty(ref _criterias, value);
        }

        public string Avarage
        {
            get => _avarage;
            set => SetProperty(ref _avarage, value);
        }

        public string VoteResultsWithTotal
        {
            get => _voteResultsWithTotal;
            set => SetProperty(ref _voteResultsWithTotal, value);
        }

        public VotingResultsViewModel(IVotingService votingService,
                                      IMvxNavigationService navigationService,
                                      IUserContext userContext)
            : base(navigationService)
        {
            _votingService = votingService;
            _navigationService = navigationService;
            _userContext = userContext;
        }

        /// <summary>
        /// Reads Idea, so it only works after Prepare has set it; UpdateVotesAmount is started
        /// without being awaited.
        /// </summary>
        private async void InitVotingResults()
        {
            // With no results, it returns before building Criterias or the score texts, so the
            // view keeps its previous values.
            if (Idea.VotingData.VotingResults == null)
            {
                Logger.LogError("Voting results should not be null at this stage");
                return;
            }

            // The new collection holds the same criterion objects as the idea, so the scores
            // written below also change the idea's criteria.
            Criterias = new ObservableCollection<ChallengeVotingCriteria>(Idea
               .VoteInfo
               .VotingCriterias);

            GetCriteriaScores();
            UpdateVotesAmount();
        }

        /// <summary>
        /// Matches each criterion to a user vote and an overall result by comparing the numeric
        /// criterion id as text with the string Id. A criterion with no match scores 0. For
        /// example, with user votes for ids 3 and 5, criterion "5" gets its vote and criterion "7"
        /// gets 0.
        /// </summary>
        public void GetCriteriaScores()
        {
            foreach (var item in Criterias)
            {
                var result = Idea.VotingData.VotingResults;
                var my = Idea.VotingData.UserVote;
                if (!my.Any())
                {
                    item.YourScore = 0;
                }
                else
                {
                    var userVote = my.FirstOrDefault(x => x.VotingCriteriaId.ToString() == item.Id);
                    item.YourScore = userVote != null
                        ? userVote.Vote
                        : 0;
                }

                if (!result.Any())
                {
                    item.GeneralScore = 0;
                }
                else
                {
                    var allVote = result
                        .FirstOrDefault(x => x.VotingCriteriaId.ToString() == item.Id);

                    item.GeneralScore = allVote != null
                        ? allVote.Vote
                        : 0;
                }
            }
        }

        private async Task UpdateVotesAmount()
        {
            // The total user count comes from the service by challenge and sub-stage, while the
            // vote count comes from the idea.
            var votersCountModel = await _votingService
               .GetVotersCount(Idea.ChallengeId, Idea.SubStageId);

            // Uses the "0.0" format, so an average of 3.46 shows as "3.5" (separator per current
            // culture), and exactly 0 shows as "0".
            Avarage = $"General score: {(Idea.VotingData.VotingStatistics.AverageVotesValue != 0 ? Idea.VotingData.VotingStatistics.AverageVotesValue.ToString("0.0") : "0")}";
            VoteResultsWithTotal =
                $"{Idea.VotingData.VotingStatistics.IdeaVotesCount} out of {votersCountModel.AllUsersCount} Voted";
        }

        public void RefreshVoteResults()
        {
            InitVotingResults();
        }

        /// <summary>
        /// Null or empty input gives an empty string; otherwise only the first character is
        /// uppercased, so "abc" becomes "Abc".
        /// </summary>
        private static string UppercaseFirst(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }

            return char.ToUpper(s[0]) + s.Substring(1);
        }

        public override void Prepare(IdeaExtendedDetails parameter)
        {
            base.Prepare(parameter);
            // Idea must be set before the refresh because every step of it reads Idea.
            Idea = parameter;
            RefreshVoteResults();
        }

        /// <summary>
        /// The getter builds a new command on each read.
        /// </summary>
        public ICommand CloseViewCommand => new MvxCommand(async () =>
        {
            await _navigationService.Close(this);
        });
    }
}
