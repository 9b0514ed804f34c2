/*
 * Runs the voting screen for one idea. Prepare stores the idea details, and Initialize builds one
 * rating view model per voting criterion, prefilled from any vote the user already cast, then
 * subscribes to each one's rating event. Each rating goes through OnCriteriaRated: UpdateVotes
 * keeps one entry per criterion id in Votes, and ValidateVotes recomputes whether Done and Clear
 * are enabled. Submitting fills zero votes for unrated criteria, sends them through the voting
 * service and closes the view with result 1 on success. Clearing asks the service to drop the
 * votes and re-enables the criteria. Connectivity, refreshed by a connection-change handler, gates
 * VotesEnabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Votes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// Receives the idea details as its navigation parameter and returns an int result:
    /// CloseViewCommand closes with 0, and a successful submission closes with 1.
    /// </summary>
    public class VotingViewModel : BaseViewModel<IdeaExtendedDetails, int>
    {
        /// <summary>
        /// Assigned only in Prepare; Initialize and every command dereference it, so Prepare must
        /// run before them.
        /// </summary>
        private IdeaExtendedDetails _challengeIdea;
        private readonly IMvxNavigationService _navigationService;
        private readonly IVotingService _votingService;
        private readonly IChallengeIdeaService _challengeIdeaService;
        private readonly IConnectivityService _connectivityService;
        private readonly IDialogService _dialogService;
        private readonly IRateProvider _rateProvider;

        /// <summary>
        /// Set after a successful submission so that ViewAppearing closes the view again with
        /// result 1 if it reappears.
        /// </summary>
        private bool _wasSuccesfullVoted;
        private bool _isDoneEnable;

        public bool IsDoneEnable
        {
            get => _isDoneEnable;
            set => SetProperty(ref _isDoneEnable, value);
        }

        private bool _isClearEnable;

        public bool IsClearEnable
        {
            get => _isClearEnable;
            set => SetProperty(ref _isClearEnable, value);
        }

        private string _titleDescription;

        public string TitleDescription
        {
            get => _titleDescription;
            set => SetProperty(ref _titleDescription, value);
        }

        private bool _isWorking;

        public bool IsWorking
        {
            get => _isWorking;
            set => SetProperty(ref _isWorking, value);
        }

        private bool _submittingVotes;

        public bool SubmittingVotes
        {
            get => _submittingVotes;
            set => SetProperty(ref _submittingVotes, value);
        }

        private List<IdeaVoteModel> _votes;

        public List<IdeaVoteModel> Votes
        {
            get => _votes;
            set
            {
                SetProperty(ref _votes, value);
                // Reads the criteria count, so Criterias must already be assigned; Initialize
                // assigns it before Votes. This value ignores connectivity, and Initialize
                // overwrites it right after with a connectivity-aware one.
                VotesEnabled = _votes.Count == _criterias.Count;
            }
        }

        private ObservableCollection<VotingCriteriaViewModel> _criterias;

        public ObservableCollection<VotingCriteriaViewModel> Criterias
        {
            get => _criterias;
            set => SetProperty(ref _criterias, value);
        }

        private bool _isConnected;

        public bool IsConnected
        {
            get => _isConnected;
            set => SetProperty(ref _isConnected, value);
        }

        private bool _votesEnabled;

        public bool VotesEnabled
        {
            // Reports false while _isWorking is true, whatever the stored flag holds.
            get => _votesEnabled && !_isWorking;
            set => SetProperty(ref _votesEnabled, value);
        }

        public VotingViewModel(
            IMvxNavigationService navigationService,
            IVotingService votingService,
            IChallengeIdeaService challengeIdeaService,
            IConnectivityService connectivityService,
            IDialogService dialogService,
            IRateProvider rateProvider) : base(navigationService)
        {
            _navigationService = navigationService;
            _votingService = votingService;
            _challengeIdeaService = challengeIdeaService;
            _connectivityService = connectivityService;
            _dialogService = dialogService;
            _rateProvider = rateProvider;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            SubmittingVotes = false;
            _wasSuccesfullVoted = false;

            IsWorking = true;
            // Number of votes allowed. For MultiVoting with MaxIdeasCount 3 it is 3; with no
            // MaxIdeasCount and IdeasCount 0 it falls back to 5; SingleVoting always gives 1.
            var votesCount = _challengeIdea.VoteInfo.VotingType == VotingTypes.MultiVoting
                    ? _challengeIdea.VoteInfo.MaxIdeasCount.HasValue
                        ? (short) _challengeIdea.VoteInfo.MaxIdeasCount.Value
                        : _challengeIdea.VoteInfo.IdeasCount > 0 ? (short) _challengeIdea.VoteInfo.IdeasCount : (short) 5
                    : (short) 1;
            TitleDescription =
                    GetTitleDescription(_challengeIdea.VoteInfo.VotingType, votesCount, _challengeIdea.VoteInfo.VotedIdeasCount);

            Criterias = new ObservableCollection<VotingCriteriaViewModel>();

            var criterias = _challengeIdea.VoteInfo.VotingCriterias;
            var votes = _challengeIdea.VotingData.UserVote;
            // Clear starts enabled only when the user already has stored votes; Done stays
            // disabled until a rating runs ValidateVotes.
            IsClearEnable = votes != null && votes.Any();
            IsDoneEnable = false;

            foreach (var criteria in criterias)
            {
                // Changes the name on the criterion object itself, not on a copy made here.
                criteria.Name = UppercaseFirst(criteria.Name);
                var votingCriteriaModel = new VotingCriteriaViewModel(criteria);
                if (votes != null && votes.Any())
                {
                    // Matches by comparing the Guid's default string form with the criterion's
                    // string id, so an id in another casing or format finds no vote.
                    var criteriaVotes = votes.FirstOrDefault(x => x.VotingCriteriaId.ToString() == criteria.Id);
                    if (criteriaVotes != null)
                    {
                        votingCriteriaModel.Votes = criteriaVotes.Vote;
                        // A criterion the user already gave a positive vote is locked; a stored
                        // vote of 0 keeps it editable. If votes exist but none for this criterion,
                        // IsEnabled keeps the view model's own default.
                        votingCriteriaModel.IsEnabled = !votes.Any(x => x.Vote > 0 && x.VotingCriteriaId.ToString() == criteria.Id);
                    }
                }
                else
                {
                    votingCriteriaModel.IsEnabled = true;
                }

                votingCriteriaModel.OnCriteriaRated += OnCriteriaRated;
                Criterias.Add(votingCriteriaModel);
            }

            IsWorking = false;

            // Starts empty even when stored votes were found; those only prefill the criterion
            // view models. So with any criteria, VotesEnabled stays false until every criterion is
            // rated.
            Votes = new List<IdeaVoteModel>();
            // The app service reachability check runs only when internet is reported.
            IsConnected = _connectivityService.IsConnectedToInternet
                            && await _connectivityService.IsAppServiceReachable();
            VotesEnabled = Votes.Count == Criterias.Count && IsConnected;

            // If Wi-Fi or cellular is present but internet is not, the handler first awaits the
            // service's wait method. It then re-reads only IsConnectedToInternet, not app service
            // reachability.
            _connectivityService.ConnectionTypeChangedEventHandler += async (sender, e) =>
            {
                if (e.ConnectionType.Any(x => x == ConnectivityType.WiFi || x == ConnectivityType.Cellular)
                    && !e.IsConnectedToInternet)
                {
                    await _connectivityService.WaitWhileWifiInternetConnectionWillBeAvailable();
                }

                IsConnected = _connectivityService.IsConnectedToInternet;
                VotesEnabled = Votes.Count == Criterias.Count && IsConnected;
            };
        }

        /// <summary>
        /// Example: MultiVoting with max 5 and 3 already voted gives "You can vote for 5 ideas (2
        /// votes left)"; a difference of 1 gives "one vote". A max of 0 or less gives the unlimited
        /// text, SingleVoting gives "0 votes" once any vote exists, and other types give an empty
        /// string.
        /// </summary>
        private string GetTitleDescription(VotingTypes votingType, int maxCountVotes, int countAlreadyVoted)
        {
            switch (votingType)
            {
                case VotingTypes.MultiVoting:
                    if (maxCountVotes > 0)
                    {
                        var votesLeft = string.Empty;

                        if (maxCountVotes - countAlreadyVoted == 0)
                        {
                            votesLeft = "0 votes";
                        } else if (maxCountVotes - countAlreadyVoted == 1)
                        {
                            votesLeft = "one vote";
                        }
                        else
                        {
                            votesLeft = $"{maxCountVotes - countAlreadyVoted} votes";
                        }

                        return $"You can vote for {maxCountVotes} ideas ({votesLeft} left)";
                    }

                    return "You can vote for as many ideas as you like";
                case VotingTypes.SingleVoting:
                    var votesText = countAlreadyVoted > 0 ? "0 votes" : "1 vote";
                    return "You can vote for 1 idea(" + votesText + " left)";
            }

            return string.Empty;
        }

        /// <summary>
        /// "quality" becomes "Quality"; null or empty input returns an empty string.
        /// </summary>
        private static string UppercaseFirst(string s)
        {
            return string.IsNullOrEmpty(s) ? string.Empty : $"{char.ToUpper(s[0])}{s.Substring(1)}";
        }

        public override void Prepare(IdeaExtendedDetails parameter)
        {
            base.Prepare(parameter);
            _challengeIdea = parameter;
        }

        /// <summary>
        /// Each read of a command property creates a new MvxCommand instance.
        /// </summary>
        public ICommand CloseViewCommand
            => new MvxCommand(async () =>
            {
                await _navigationService.Close(this, 0);
            });

        public ICommand SubmitVotesCommand
            => new MvxCommand(async () =>
            {
                // Nothing is sent until at least one criterion has been rated.
                if (!Votes.Any())
                {
                    return;
                }

                VotesEnabled = false;
                IsWorking = true;
                SubmittingVotes = true;
                // Makes sure every criterion has an entry. With 3 criteria and 1 rated, two
                // entries with vote 0 are added before sending.
                AddEmptyVotes();
                var result = await _votingService.SubmitVotes(_challengeIdea, Votes);
                // Success needs both a true service result and a live internet connection at the
                // moment of this check; otherwise the view stays open and only an error is logged.
                if (_connectivityService.IsConnectedToInternet && result)
                {
                    _wasSuccesfullVoted = true;
                    _challengeIdea.VotingData.UserVoted = true;
                    // The view is closed before the thank-you dialog, the analytics event and the
                    // rate request.
                    await _navigationService.Close(this, 1);
                    _dialogService.SuccesfullMessage("  Thank You for Voting!");
                    _analyticProvider.Log(
                        "Idea voted",
                        new Dictionary<string, string>
                        {
                                    { "Challenge Id", _challengeIdea.ChallengeId.ToString() },
                                    { "Challenge voteing type", _challengeIdea.VoteInfo.VotingType.ToString() },
                                    { "Idea Id", _challengeIdea.Id.ToString() },
                                    { "Idea average vote", _challengeIdea.VotingData.VotingStatistics.AverageVotesValue.ToString() }
                        });

                    _rateProvider.RequesForRate();
                }
                else
                {
                    Logger.LogError("Cannot push while offline, voting is online only.");
                }

                // Runs after both outcomes; VotesEnabled is set to true whatever the vote count.
                VotesEnabled = true;
                IsWorking = false;
                SubmittingVotes = false;
                IsClearEnable = false;
                IsDoneEnable = false;
            });

        /// <summary>
        /// Each criterion id must parse as a Guid, or new Guid throws FormatException.
        /// </summary>
        private void AddEmptyVotes()
        {
            foreach (var item in Criterias)
            {
                if (!Votes.Any(v => v.VotingCriteriaId.ToString() == item.Id))
                {
                    Votes.Add(
                        new IdeaVoteModel
                        {
                            VotingCriteriaId = new Guid(item.Id),
                            VotingCriteriaName = item.Name,
                            Vote = 0
                        });
                }
            }
        }

        public ICommand ClearVoteCommand
            => new MvxCommand(async () =>
            {
                if (_connectivityService.IsConnectedToInternet)
                {
                    var ch = _challengeIdea;
                    // The idea id and sub-stage id select which votes the service removes.
                    var result = await _votingService.ClearVotes(ch.Id, _challengeIdea.SubStageId);

                    // Local votes are dropped whatever the service returned; criteria are
                    // re-enabled only when it reports success.
                    Votes.Clear();

                    if (result)
                    {
                        foreach (var item in Criterias)
                        {
                            item.IsEnabled = true;
                        }
                    }
                }
                else
                {
                    Logger.LogError("Cannot push while offline, voting is online only.");
                }

                VotesEnabled = true;
                IsWorking = false;
                SubmittingVotes = false;
                IsClearEnable = false;
                IsDoneEnable = false;
            });

        /// <summary>
        /// Updates the existing entry for the criterion or adds a new one. With 2 criteria: rating
        /// A gives 1 entry and voting stays disabled; rating B gives 2 entries and enables voting
        /// if connected; rating A again changes its value in place and the count stays 2.
        /// </summary>
        public void UpdateVotes(string criteriaId, string criteriaName, int votes)
        {
            var updatedVotes = new IdeaVoteModel
            {
                VotingCriteriaId = new Guid(criteriaId),
                Vote = votes,
                VotingCriteriaName = criteriaName
            };

            if (!Votes.Any(x => x.VotingCriteriaId.ToString() == criteriaId))
            {
                Votes.Add(updatedVotes);
            }
            else
            {
                Votes.FirstOrDefault(x => x.VotingCriteriaId.ToString() == criteriaId).Vote = votes;
            }

            // Changing the list's contents does not run the Votes setter, so the change
            // notification is raised here by hand.
            RaisePropertyChanged(() => Votes);
            VotesEnabled = Votes.Count == Criterias.Count && IsConnected;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            if (_wasSuccesfullVoted)
            {
                // The close is started without being awaited.
                _navigationService.Close(this, 1);
            }
        }

        private void OnCriteriaRated(string id, int votes)
        {
            // Compares each criterion's string id with the id from the rating event; an unknown id
            // is ignored.
            var criteria = Criterias.FirstOrDefault(c => c.Id.ToString() == id);
            if (criteria != null)
            {
                UpdateVotes(id, criteria.Name, votes);
                // Runs after UpdateVotes so that validation already sees the new vote.
                ValidateVotes(criteria);
            }
        }

        private void ValidateVotes(VotingCriteriaViewModel criteria)
        {
            // Done is enabled only when every required criterion has an entry, and an entry with
            // vote 0 counts. Example: 2 required, only 1 rated, so Done stays disabled. With no
            // required criteria, any vote enables both Done and Clear.
            var requiredCriterias = Criterias.Where(c => c.IsRequired).ToList();
            if (requiredCriterias.Any() && Votes.Any())
            {
                var votesC = 0;

                foreach (var item in requiredCriterias)
                {
                    if (Votes.Any(x => x.VotingCriteriaId.ToString() == item.Id))
                    {
                        votesC++;
                    }
                }

                IsDoneEnable = requiredCriterias.Count == votesC;
                IsClearEnable = Votes.Any();
            }
            else if (Votes.Any())
            {
                IsDoneEnable = true;
                IsClearEnable = true;
            }
            else
            {
                IsDoneEnable = false;
                IsClearEnable = false;
            }
        }
    }
}
