/*
 * Wraps a ChallengeListItemModel for a list cell and turns its flags and counts into display
 * values such as access labels, dates, image names, vote and deadline text. Most properties read
 * Challenge on each access, and replacing Challenge raises no change notification. The user
 * context is resolved from the IoC container when an instance is created; the messenger and dialog
 * service are resolved when a command runs. JoinChallenge confirms with the user, calls the
 * challenge service, then marks the user responsible or contributor by role, bumps the participant
 * count and notifies the dependent properties and OnJoined.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    public class ThinkItemCellViewModel : MvxViewModel<ChallengeListItemModel> {
        private IMvxMessenger _messenger { get; set; }
        private IDialogService _alertService;
        private ChallengeListItemModel _challenge;
        /// <summary>
        /// Set by the constructor or Prepare; the setter raises no PropertyChanged, so bound values
        /// are not refreshed by it.
        /// </summary>
        public ChallengeListItemModel Challenge {
            get => _challenge;
            set { _challenge = value; }
        }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Raised with true only after a successful join.
        /// </summary>
        public event Action<bool> OnJoined;
        /// <summary>
        /// Same condition as IsAccessVisible; JoinChallenge raises change notifications for both.
        /// </summary>
        public bool IsJoinedTo {
            get {
                return Challenge.IsCreator || Challenge.IsContributor || Challenge.IsResponsible;
            }
        }

        /// <summary>
        /// True only when at least one voter has been processed and the urgent or on-hold label is
        /// also present.
        /// </summary>
        public bool VotedIconShifted {
            get {
                return Challenge.ProcessedVotersCount > 0 && (Challenge.IsUrgent || Challenge.IsOnHold);
            }
        }

        public bool IsAccessVisible {
            get {
                return Challenge.IsResponsible || Challenge.IsCreator || Challenge.IsContributor;
            }
        }

        /// <summary>
        /// Checked in priority order Creator, Contributor, Responsible; empty when none applies.
        /// </summary>
        public string AccessType {
            get {
                if (Challenge.IsCreator) {
                    return "Creator";
                }
                if (Challenge.IsContributor) {
                    return "Contributor";
                }
                if (Challenge.IsResponsible) {
                    return "Responsible";
                }
                return "";
            }
        }

        /// <summary>
        /// Month, day and two-digit year separated by dots.
        /// </summary>
        public string CreationDate {
            get {
                return Challenge.CreatedDate.ToString("MM.dd.yy");
            }
        }

        public string OnHoldImage {
            get {
                return "onhold.svg";
            }
        }

        public string UrgentImage {
            get {
                return "urgent_label.svg";
            }
        }
        public string VotedImage {
            get {
                return "voted_icon.svg";
            }
        }
        /// <summary>
        /// Empty unless the user is creator or responsible or has the VPofInnovations role. The
        /// four IsExternal/IsPublic combinations map to private, internal plus external,
        /// external-only and internal-only labels, so the initial empty value is never returned
        /// once past the role check.
        /// </summary>
        public string AccessLevel {
            get {
                if (!(Challenge.IsCreator || Challenge.IsResponsible)) {
                    if (!userContext.Roles.Any(r => r == "VPofInnovations")) {
                        return "";
                    }
                }

                var emptyString = "";

                if (!Challenge.IsExternal && !Challenge.IsPublic) {
                    return "Private challenge";
                }
                if (Challenge.IsExternal && Challenge.IsPublic) {
                    return "Internal + external challenge";
                }
                if (Challenge.IsExternal && !Challenge.IsPublic) {
                    emptyString = "External challenge ";
                }
                if (Challenge.IsPublic && !Challenge.IsExternal) {
                    emptyString = "Internal challenge";
                }

                return emptyString;
            }
        }
        public int CommentsCount {
            get {
                return Challenge.CommentsCount;
            }
        }
        public int IdeasCount {
            get {
                return Challenge.IdeasCount;
            }
        }
        public int ParticipantsCount {
            get {
                return Challenge.ContributorsCount;
            }
        }
        public string Name {
            get {
                return Challenge.Name;
            }
        }
        public string Description {
            get {
                return Challenge.Description;
            }
        }
        /// <summary>
        /// For example an enum name NewProduct becomes "New product".
        /// </summary>
        public string ProjectType {
            get {
                return SplitCamelCase(Challenge.ProjectType.ToString());
            }
        }
        public ChallengePhases Stage {
            get {
                return Challenge.Phase;
            }
        }
        /// <summary>
        /// Only values starting with http (which includes https) are returned; anything else, empty
        /// or missing gives null.
        /// </summary>
        public string ImgUrl {
            get {
                if (!string.IsNullOrEmpty(Challenge.ImgUrl)) {
                    if (Challenge.ImgUrl.StartsWith("http")) {
                        return Challenge.ImgUrl;
                    }
                    return null;
                }
                return null;
            }
        }
        public bool IsOnHold {
            get {
                return Challenge.IsOnHold;
            }
        }
        public bool IsUrgentAvailable {
            get {
                return Challenge.IsUrgent;
            }
        }

        /// <summary>
        /// For example 3 processed voters of 10 participants gives "3 out of 10 participants
        /// voted".
        /// </summary>
        public string VotedText {
            get{
                return $"{Challenge.ProcessedVotersCount} out of {Challenge.ActiveSubStageParticipantsCount} participants voted";
            }
        }

        /// <summary>
        /// 1 gives "Ends in 1 day", 5 gives "Ends in 5 days", and zero or a negative count gives
        /// "End day passed".
        /// </summary>
        public string UrgentText {
            get {
                if(Challenge.DaysToPhaseEnd > 0) {
                    var dayText = Challenge.DaysToPhaseEnd == 1 ? "day" : "days";
                    return $"Ends in {Challenge.DaysToPhaseEnd} {dayText}";
                }

                return "End day passed";
            }
        }



        bool _canJoinToChallenge;
        /// <summary>
        /// Only set as a side effect of reading OpenInnivationType; before that getter runs it
        /// stays false.
        /// </summary>
        public bool CanJoinToChallenge {
            get {
                 return _canJoinToChallenge;
            }
            set {
                SetProperty(ref _canJoinToChallenge, value);
            }
        }

        /// <summary>
        /// Resolved at construction, so IUserContext must be registered before any cell is created.
        /// </summary>
        IUserContext userContext = MvvmCross.Mvx.IoCProvider.Resolve<IUserContext>();
        /// <summary>
        /// Public or external challenges enable joining; a challenge that is neither maps to None
        /// and disables it.
        /// </summary>
        public OpenInnovationTypes OpenInnivationType {
            get {
                if (Challenge.IsExternal && Challenge.IsPublic) {
                    CanJoinToChallenge = true;
                    return OpenInnovationTypes.Full;
                }
                else if (!Challenge.IsExternal && Challenge.IsPublic) {
                    CanJoinToChallenge = true;
                    return OpenInnovationTypes.Internal;
                }
                else if (Challenge.IsExternal && !Challenge.IsPublic) {
                    CanJoinToChallenge = true;
                    return OpenInnovationTypes.External;
                }
                CanJoinToChallenge = false;
                return OpenInnovationTypes.None;
            }
        }

        /// <summary>
        /// The getter reads the phase and voter count, while the setter writes Challenge.UserVoted,
        /// which the getter never reads.
        /// </summary>
        public bool IsVoted {
            get {
                return (Stage == ChallengePhases.Vote && Challenge.ProcessedVotersCount > 0);
            }
            set { Challenge.UserVoted = value; }
        }

        public ThinkItemCellViewModel(ChallengeListItemModel challenge) {
            Challenge = challenge;
        }

        /// <summary>
        /// Inserts a space before each capital, trims and lower-cases, then upper-cases the first
        /// character: NewProduct becomes " New Product", then "new product", then "New product". An
        /// empty input makes the index access throw.
        /// </summary>
        public static string SplitCamelCase(string input) {
            string baseResult = Regex.Replace(input, "([A-Z])", " $1", RegexOptions.Compiled).Trim().ToLower();
           

            return $"{char.ToUpper(baseResult[0])}{baseResult.Substring(1)}";
        }

        public override void Prepare(ChallengeListItemModel parameter) {
            Challenge = parameter;
        }

        /// <summary>
        /// Publishes a message carrying this cell so a subscriber can show the challenge info; the
        /// messenger is resolved on each execution.
        /// </summary>
        public ICommand OpenDraftChallengeDetailPopup {
            get {
                return new MvxCommand(() => {
                    _messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    _messenger.Publish(new ShowChallengeInfoMessage(this));
                });
            }
        }

        /// <summary>
        /// Publishes a message carrying this cell as the challenge chosen for publishing a draft
        /// idea.
        /// </summary>
        public ICommand DraftIdeaChallengeToPublishSelectedCommand {
            get {
                return new MvxCommand(() => {

                    _messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();
                    _messenger.Publish(new PublishDraftIdeaMessage(this));



                });
            }
        }

        /// <summary>
        /// Returns at once if the user already has any access role, so a second tap after joining
        /// does nothing.
        /// </summary>
        public ICommand JoinChallenge {
            get {
                return new MvxCommand(async () => {

                    if (IsJoinedTo) {
                        return;
                    }
                    _alertService = MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();

                    // VPofInnovations users get the manage-only wording; others are also told they
                    // can contribute.
                    var message = userContext.Roles.Any((string u) => u == "VPofInnovations") 
                    ? "You will be able to manage the challenge on web and receive the related emails and notifications." 
                    : "You will be able to contribute to this challenge, manage it on web, and receive the related emails and notifications.";

                    if (await _alertService.ConfirmAsync(message, "Join Challenge", "Join", "Cancel")) {
                        _alertService.ShowLoading();

                        // On failure the error is logged, the loader hidden and an alert shown,
                        // and no local state changes.
                        try {
                            await MvvmCross.Mvx.IoCProvider.Resolve<IChallengeService>().JoinChallenge(Challenge.Id);
                        }
                        catch (Exception ex) {
                            Logger.LogError(ex);
                            _alertService.HideLoading();
                            _alertService.ShowAlert("Join Challenge", "You could not join the challenge. Please try again.");
                            return;
                        }
                        _alertService.HideLoading();
                        _alertService.SuccesfullMessage(" Successfully joined!");

                        // A VPofInnovations user becomes Responsible, anyone else Contributor;
                        // either makes IsJoinedTo true.
                        if (userContext.Roles.Any(r => r == "VPofInnovations")) {
                            Challenge.IsResponsible = true;
                        }
                        else {
                            Challenge.IsContributor = true;
                        }

                        // The count is raised locally rather than reloaded, and the properties
                        // that depend on the new role and count are re-announced for the bindings.
                        Challenge.ContributorsCount++;
                        RaisePropertyChanged(() => ParticipantsCount);
                        RaisePropertyChanged(() => IsAccessVisible);
                        RaisePropertyChanged(() => AccessType);
                        RaisePropertyChanged(() => IsJoinedTo);

                        OnJoined?.Invoke(true);
                    }
                });
            }
        }
    }
}
