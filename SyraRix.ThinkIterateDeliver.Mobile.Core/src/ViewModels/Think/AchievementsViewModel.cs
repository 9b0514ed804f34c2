/*
 * Drives an achievements screen for the user passed in at navigation. It loads achievement
 * settings and earned badges from the achievement service and lays every badge id out twice: as
 * two-per-row cells and as a flat numbered list. It turns the user's score into a level name,
 * per-level progress fractions, level images and a blended score color. Prepare stores the user
 * and sets inactive image defaults, then Initialize fills everything in a fixed order and raises
 * events so the view can react at each stage. It finishes by loading up to four leaderboard rows
 * and keeping IsConnected updated, while commands forward popup, viewed-badge and close actions to
 * the services.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Achievements;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Teams_ResponseUsers;
using Badges = SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums.Badges;
using System.Runtime.CompilerServices;
using System.Windows;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think
{
    /// <summary>
    /// Receives a UserHoverInfoModel as its navigation parameter, and that model supplies the score
    /// and achievement count shown.
    /// </summary>
    public class AchievementsViewModel : BaseViewModel<UserHoverInfoModel>
    {
        private readonly IAchievementService _achievementService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IConnectivityService _connectivityService;


        /// <summary>
        /// Fetched in Initialize. Its ScoreSettings and ShowPopUp seed ScoreSettings and
        /// PopupEnabled, and the whole model goes to GetAchievedLevel for the thresholds.
        /// </summary>
        private AchievementsSettingModel _achievementsSettings;

        private UserHoverInfoModel _currentUser;
        private bool _popupEnabled;
        private long _achievementsCount;
        private long _achievementsScore;
        private string _levelAchieved;
        private string _levelImage;
        private string _levelCircleImage;
        private string _levelInnerImage;
        private string _imageIntermediate;
        private string _imageAdvanced;
        private string _imageBeginner;
        private string _imagePro;
        private string _imageScore;
        private float _beginnerProgress;
        private float _intermediateProgress;
        private float _advancedProgress;
        private Color _scoreColor;
        private bool _isConnected;
        /// <summary>
        /// Thresholds read by index. Position 0 is the beginner baseline and positions 1, 2 and 3
        /// are where intermediate, advanced and pro start, as GetAchievedLevel compares them.
        /// </summary>
        private List<int> _scoreSettings;
        private string _companyUsersCount;

        public List<AchievementModel> EarnedAchievements { get; set; }
        /// <summary>
        /// Each cell holds two badges, slot one and slot two. SetAchievements fills them in
        /// badge-id order.
        /// </summary>
        public ExtendedObservableCollection<AchievementItemCellViewModel> Achievements { get; private set; }
        /// <summary>
        /// Holds the same badges as Achievements, flattened to one item per slot with a running
        /// Order that starts at 1.
        /// </summary>
        public ExtendedObservableCollection<AchievementsItemCellViewModel> AchievementS { get; private set; }
        /// <summary>
        /// Leaderboard rows built in Initialize, with at most four entries.
        /// </summary>
        public ExtendedObservableCollection<LeaderBoardCellViewModel> TopContributors { get; private set; }
        public List<AchievementModel> MissingAchievements { get; set; }
        /// <summary>
        /// Switched between the two arrow files by OpenCloseAnnouncementCommand. Its setter raises
        /// no change notification, so the command raises it by hand.
        /// </summary>
        public string ArrowImage { get; private set; }

        /// <summary>
        /// Raised at the end of the score step in Initialize, after the badge lists, score, level
        /// and color are all set, so handlers can read any of them.
        /// </summary>
        public event Action OnEarnedAchievementsLoaded;
        /// <summary>
        /// Raised only when at least one leaderboard row was added.
        /// </summary>
        public event Action OnTopContributorsLoaded;
       

        public static string CounterImage => "countershape.svg";


        //page navigation
        public event Action OnCloseAchievementPopup;
        /// <summary>
        /// Carries the score as soon as AchievementsScore is set, before the level, progress and
        /// color are computed.
        /// </summary>
        public event Action<long> OnScoreLoaded;
        /// <summary>
        /// Raised right after GetAchievedLevel has set ScoreColor, so a handler sees the new color.
        /// </summary>
        public event Action OnScoreColorSet;
        public event Action OnMissingAchievementsLoaded;
        private string ArrowDown = "arrow_down.svg";
        private string ArrowUp = "arrow_up.svg";


        /// <summary>
        /// Creates all three collections up front, so bindings see empty, non-null lists before
        /// Initialize runs.
        /// </summary>
        public AchievementsViewModel(IUserContext userContext, IMvxNavigationService navigationService,
            IConnectivityService connectivityService,
            IAchievementService achievementService, IUserProfileService userProfileService) : base(navigationService)
        {
            _navigationService = navigationService;
            _connectivityService = connectivityService;
            _achievementService = achievementService;
            Achievements = new ExtendedObservableCollection<AchievementItemCellViewModel>();
            AchievementS = new ExtendedObservableCollection<AchievementsItemCellViewModel>();
            TopContributors = new ExtendedObservableCollection<LeaderBoardCellViewModel>();
        }

        /// <summary>
        /// Stores the user for Initialize, sets every level image to its inactive file and points
        /// the arrow down. GetAchievedLevel later swaps in active files only for levels reached, so
        /// unreached levels keep these defaults.
        /// </summary>
        public override void Prepare(UserHoverInfoModel parameter)
        {
            base.Prepare(parameter);
            _currentUser = parameter;
            LevelCircleImage = "circle_26.svg";
            LevelImage = "beginner_inactive.svg";
            ImageBeginner = "beginner_inactive.svg";
            ImageIntermediate = "intermediate_inactive.svg";
            ImageAdvanced = "advanced_inactive.svg";
            ImagePro = "pro_inactive.svg";
            ArrowImage = ArrowDown;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Each early return in this method skips every later step, including the score, the
            // leaderboard and the connectivity watch.
            if (CurrentUser == null)
            {
                return;
            }
            

            _achievementsSettings = await _achievementService.GetAchievementSettings();
            if (_achievementsSettings == null)
            {
                return;
            }
            
            ScoreSettings = _achievementsSettings.ScoreSettings;
            PopupEnabled = _achievementsSettings.ShowPopUp;

            // A null list stops here, so no cells, score or level are produced.
            EarnedAchievements = await _achievementService.GetEarnedAchievement();
            if (EarnedAchievements == null)
            {
                return;
            }

          

            // Badge cells are built before the score so the view already has them when
            // OnEarnedAchievementsLoaded fires.
            SetAchievements(EarnedAchievements);

            // Count and score come from the user model passed at navigation, not from the earned
            // list just loaded.
            AchievementsCount = CurrentUser.AchievementsCount;
            AchievementsScore = CurrentUser.Score;
            OnScoreLoaded?.Invoke(AchievementsScore);
            // GetAchievedLevel also sets level images, progress fractions and ScoreColor as side
            // effects, which is why OnScoreColorSet is raised only after it.
            LevelAchieved = GetAchievedLevel(AchievementsScore, _achievementsSettings);
            OnScoreColorSet?.Invoke();
            OnEarnedAchievementsLoaded?.Invoke();
           
            // Requests the first three leaderboard entries.
            var pagingModel = new PagingModel() { Skip = 0, Take = 3 };
            var leadersBoardModel = await _achievementService.GetLeadersBoardList(pagingModel);
            // A null or empty result leaves TopContributors empty and CompanyUsersCount unset.
            if (leadersBoardModel != null && leadersBoardModel.Items.Count > 0)
            {
               
                CompanyUsersCount = $"All company: {leadersBoardModel.UserCount} users";
               
                int finalCount;
                // When the first row's OrderNumber is below 4, at most three rows are taken;
                // otherwise finalCount is 4. Example: three rows with the first at OrderNumber 1
                // give finalCount 3.
                if (leadersBoardModel.Items[0].OrderNumber < 4)
                {
                    if (leadersBoardModel.Items.Count > 3)
                        finalCount = 3;
                    else
                        finalCount = leadersBoardModel.Items.Count;

                }
                else
                {
                    finalCount = 4;
                }

                for (var i = 0; i < finalCount; i++)
                {
                    var viewModelLeader = LeaderBoardCellViewModel.Create();
                    // ItemNumber is rewritten to the 1-based position in this list, whatever
                    // OrderNumber the row carries.
                    leadersBoardModel.Items[i].ItemNumber = i + 1;
                    viewModelLeader.BoardItem = leadersBoardModel.Items[i];
                    TopContributors.Add(viewModelLeader);
                }

                if (TopContributors.Count > 0)
                {
                    OnTopContributorsLoaded?.Invoke();
                }
               
               
            }

            // The app service is probed only when the device has internet; otherwise IsConnected
            // becomes false with no network call.
            var connected = _connectivityService.IsConnectedToInternet;
            if (connected)
                connected = await _connectivityService.IsAppServiceReachable();

            IsConnected = connected;

            // The handler sets IsConnected from device internet state only, without the
            // app-service probe used above. For WiFi or cellular changes that report no internet,
            // it first awaits the connectivity service's wait call.
            _connectivityService.ConnectionTypeChangedEventHandler += async (sender, e) =>
            {
                if (e.ConnectionType.Any(x =>
                    x == ConnectivityType.WiFi || x == ConnectivityType.Cellular) && !e.IsConnectedToInternet)
                {
                    //Waiting for the WiFi WebSocket disconnect on Azure
                    //See PrincipalService.StartAsync()
                    await _connectivityService.WaitWhileWifiInternetConnectionWillBeAvailable();
                }

                IsConnected = _connectivityService.IsConnectedToInternet;
            };
        }
      

        /// <summary>
        /// Static, so it needs only a service instance. It returns GetMissingAchievement's result
        /// unchanged, including null.
        /// </summary>
        public static async Task<List<AchievementModel>> GetNewAchievements(IAchievementService _achievementService)
        {
            var achievements = await _achievementService.GetMissingAchievement();
            return achievements;
        }

        /// <summary>
        /// Maps each badge to its icon. Any other value falls to the default icon, the same file
        /// SetAchievements uses for badges not earned.
        /// </summary>
        public static string GetAchievementImage(Badges badgeId)
        {
            switch (badgeId)
            {
                case Badges.BallotMaterial:
                    return "idea_moved_vote.svg";
                case Badges.Explorer:
                    return "Explorer.svg";
                case Badges.Researcher:
                    return "Researcher.svg";
                case Badges.WelcomeToJungle:
                    return "welcome_to_jungle.svg";
                case Badges.EarlyBird:
                    return "early_bird.svg";
                case Badges.BladeRunner:
                    return "blade_runner.svg";
                case Badges.DownTheRabbitHole:
                    return "down_to_rabbit_hole.svg";
                case Badges.TheForceAwakens:
                    return "force_awakens.svg";
                default:
                    return "default_achievement.svg";
            }
        }

        /// <summary>
        /// Display name used for both earned and unearned cells. Ids not listed give an empty
        /// string.
        /// </summary>
        public static string GetNewAchievementName(Badges badgeId)
        {
            string output;
            switch (badgeId)
            {
                case Badges.BallotMaterial:
                    output = "Ballot material";
                    break;
                case Badges.BladeRunner:
                    output = "Blade runner";
                    break;
                case Badges.DownTheRabbitHole:
                    output = "Down the rabbit hole";
                    break;
                case Badges.EarlyBird:
                    output = "Early bird";
                    break;
                case Badges.Explorer:
                    output = "Explorer";
                    break;
                case Badges.Researcher:
                    output = "Researcher";
                    break;
                case Badges.TheForceAwakens:
                    output = "The force awakens";
                    break;
                case Badges.WelcomeToJungle:
                    output = "Welcome to the jungle";
                    break;
                default:
                    output = "";
                    break;
            }

            return output;
        }

        /// <summary>
        /// Short message per badge. Ids not listed give an empty string.
        /// </summary>
        public static string GetNewAchievementDescription(Badges badgeId)
        {
            string output;
            switch (badgeId)
            {
                case Badges.BallotMaterial:
                    output = "Your idea made it to voting!";
                    break;
                case Badges.BladeRunner:
                    output = "Your idea made it to Experiment stage!";
                    break;
                case Badges.DownTheRabbitHole:
                    output = "Iterate project created from your idea!";
                    break;
                case Badges.EarlyBird:
                    output = "Your idea landed among top ideas!";
                    break;
                case Badges.Explorer:
                    output = "You've made your first steps!";
                    break;
                case Badges.Researcher:
                    output = "It's your first post! Keep it up!";
                    break;
                case Badges.TheForceAwakens:
                    output = "Deliver project created from your idea!";
                    break;
                case Badges.WelcomeToJungle:
                    output = "You shared your first idea! Keep going, we expect great things from you!";
                    break;
                default:
                    output = "";
                    break;
            }

            return output;
        }

        /// <summary>
        /// Takes the raw loop index from SetAchievements. Both sides are cast to short so the int
        /// index can be compared with the enum cases. Ids not listed give an empty string.
        /// </summary>
        private string GetAchievementDescription(int badgeId)
        {
            string output;
            switch ((short) badgeId)
            {
                case (short) Badges.BallotMaterial:
                    output = "Get a Ballot material badge for each idea that makes it to voting.";
                    break;
                case (short) Badges.BladeRunner:
                    output = "Get a Blade runner badge for each idea that makes it to Experiment stage.";
                    break;
                case (short) Badges.DownTheRabbitHole:
                    output = "Get a Down the rabbit hole badge for each Iterate project created from your idea.";
                    break;
                case (short) Badges.EarlyBird:
                    output = "Be the first to contribute to the challenge!";
                    break;
                case (short) Badges.Explorer:
                    output = "Complete onboarding checklist to uncover Explorer badge!";
                    break;
                case (short) Badges.Researcher:
                    output = "Add your first post to become a Researcher!";
                    break;
                case (short) Badges.TheForceAwakens:
                    output = "Get The force awakens badge for each Deliver project created from your idea.";
                    break;
                case (short) Badges.WelcomeToJungle:
                    output = "Add your first idea!";
                    break;
                default:
                    output = "";
                    break;
            }

            return output;
        }

        /// <summary>
        /// Walks badge ids from 0 up to the number of Badges names and pairs them into cells.
        /// Counter 1 starts a new cell and fills slot one; counter 2 fills slot two, adds the cell
        /// and resets. Example with five ids: cells (0,1) and (2,3) are added on their second slot,
        /// and the cell holding only id 4 is added because i reached the last index.
        /// </summary>
        private void SetAchievements(List<AchievementModel> earnedAchievements)
        {
            AchievementItemCellViewModel achievementsModel = null;
            AchievementsItemCellViewModel achievementItem = null;

            var counter = 1;
            // Ids are visited by index, so an earned record is matched only if its BadgeId value
            // lies between 0 and the number of names minus one.
            var badgesNumber = Enum.GetNames(typeof(Badges)).Length;
            for (var i = 0; i < badgesNumber; i++)
            {
                if (counter == 1)
                {
                    achievementsModel = AchievementItemCellViewModel.Create();
                }

                // Matches by badge id. When several records share an id, the first one is used.
                if (earnedAchievements.Where(u => (short) u.BadgeId == (short) i).Any())
                {
                    var achievement = earnedAchievements.Where(u => (short) u.BadgeId == (short) i).FirstOrDefault();
                    switch (counter)
                    {
                        case 1:
                            achievementsModel.AchievementsOneName = GetNewAchievementName(achievement.BadgeId);
                            achievementsModel.AchievementOneDescription = GetAchievementDescription(i);
                            achievementsModel.ImageOnePath =
                                GetAchievementImage((Badges) (short) i);
                            // The counter shape and number appear only for a Progress above 1. A
                            // Progress of 1 leaves both unset on the fresh cell.
                            if (achievement.Progress > 1)
                            {
                                achievementsModel.ImageCounterOne = "countershape.svg";
                                achievementsModel.ProgressOne = achievement.Progress.ToString();
                            }

                            break;
                        case 2:
                            achievementsModel.AchievementsTwoName = GetNewAchievementName(achievement.BadgeId);
                            achievementsModel.AchievementTwoDescription = GetAchievementDescription(i);
                            achievementsModel.ImageTwoPath =
                                GetAchievementImage((Badges) (short) i);
                            if (achievement.Progress > 1)
                            {
                                achievementsModel.ImageCounterTwo = "countershape.svg";
                                achievementsModel.ProgressTwo = achievement.Progress.ToString();
                            }

                            break;
                    }

                    // A filled slot two completes the cell, so it is added and the next id starts
                    // a new one.
                    if (counter > 1)
                    {
                        Achievements.Add(achievementsModel);
                        counter = 1;
                    }
                    else
                    {
                        counter++;
                        // A last id that lands in slot one would otherwise never be added, since
                        // cells are normally added only after slot two.
                        if (i == badgesNumber - 1)
                        {
                            Achievements.Add(achievementsModel);
                        }
                    }
                }
                else
                {
                    // Unearned badges still get their name and description, so every id in range
                    // appears in the list.
                    switch (counter)
                    {
                        case 1:
                            achievementsModel.AchievementsOneName = GetNewAchievementName((Badges) (short) i);
                            achievementsModel.AchievementOneDescription = GetAchievementDescription(i);
                            achievementsModel.ImageOnePath = "default_achievement.svg";
                            // Cleared so an unearned slot shows no counter.
                            achievementsModel.ImageCounterOne = null;
                            break;
                        case 2:
                            achievementsModel.AchievementsTwoName = GetNewAchievementName((Badges) (short) i);
                            achievementsModel.AchievementTwoDescription = GetAchievementDescription(i);
                            achievementsModel.ImageTwoPath = "default_achievement.svg";
                            achievementsModel.ImageCounterTwo = null;
                            break;
                    }

                    if (counter > 1)
                    {
                        Achievements.Add(achievementsModel);
                        counter = 1;
                    }
                    else
                    {
                        counter++;
                        if (i == badgesNumber - 1)
                        {
                            Achievements.Add(achievementsModel);
                        }
                    }
                }
            }

            // Turns each cell into two items, slot one then slot two, and numbers Order 1, 2, 3
            // and onward across all cells.
            var orderNumber = 1;
            foreach (var item in Achievements)
            {
                achievementItem = AchievementsItemCellViewModel.Create();
                achievementItem.AchievementDescription = item.AchievementOneDescription;
                achievementItem.AchievementName = item.AchievementsOneName;
                // Both items from a cell take that cell's CounterColor.
                achievementItem.CounterColor = item.CounterColor;
                achievementItem.ImageCounter = item.ImageCounterOne;
                achievementItem.ImagePath = item.ImageOnePath;
                achievementItem.Progress = item.ProgressOne;
                achievementItem.Order = orderNumber;
                AchievementS.Add(achievementItem);
                orderNumber++;

                achievementItem = AchievementsItemCellViewModel.Create();
                achievementItem.AchievementDescription = item.AchievementTwoDescription;
                achievementItem.AchievementName = item.AchievementsTwoName;
                achievementItem.CounterColor = item.CounterColor;
                achievementItem.ImageCounter = item.ImageCounterTwo;
                achievementItem.ImagePath = item.ImageTwoPath;
                achievementItem.Progress = item.ProgressTwo;
                achievementItem.Order = orderNumber;
                AchievementS.Add(achievementItem);
                orderNumber++;
            }
        }

        /// <summary>
        /// Weights each badge by its Progress: 5 for Explorer and Researcher, 10 for
        /// WelcomeToJungle, EarlyBird and BallotMaterial, 20 for BladeRunner, 30 for
        /// DownTheRabbitHole, 100 for TheForceAwakens. Example: Explorer at 2 plus BladeRunner at 1
        /// gives 2*5 + 1*20 = 30. A null list, or a badge outside these cases, adds 0.
        /// </summary>
        private long CountAchievementsScore(List<AchievementModel> achievements)
        {
            long achievementScore = 0;
            if (achievements != null)
            {
                foreach (var item in achievements)
                {
                    switch (item.BadgeId)
                    {
                        case Badges.Explorer:
                        case Badges.Researcher:
                            achievementScore += item.Progress * 5;
                            break;
                        case Badges.WelcomeToJungle:
                        case Badges.EarlyBird:
                        case Badges.BallotMaterial:
                            achievementScore += item.Progress * 10;
                            break;
                        case Badges.BladeRunner:
                            achievementScore += item.Progress * 20;
                            break;
                        case Badges.DownTheRabbitHole:
                            achievementScore += item.Progress * 30;
                            break;
                        case Badges.TheForceAwakens:
                            achievementScore += item.Progress * 100;
                            break;
                    }
                }
            }

            return achievementScore;
        }

        #region responsive UI config

        /// <summary>
        /// Finds the band the score falls in and sets its images, progress and ScoreColor; lower
        /// bands get progress 1 and active images. Example with thresholds 0, 100, 300 and 600 and
        /// score 150: Intermediate, with IntermediateProgress (150-100)/(300-100) = 0.25. Needs at
        /// least four ScoreSettings entries.
        /// </summary>
        private string GetAchievedLevel(long score, AchievementsSettingModel settingModel)
        {
            ImageScore = "score_label.svg";
            var userScore = score;
            if (userScore < settingModel.ScoreSettings[1])
            {
                LevelImage = "beginner_active.svg";
                LevelInnerImage = "beginner_inner.svg";
                ImageBeginner = "beginner_active.svg";
                // Casting the numerator to float makes this a fractional division; integer
                // division would give 0 anywhere inside the band. Example: thresholds 0 and 100
                // with score 40 give 0.4.
                BeginnerProgress = (float) (userScore - settingModel.ScoreSettings[0]) /
                                   (settingModel.ScoreSettings[1] - settingModel.ScoreSettings[0]);
                // Blends from BeginnerStartColor toward BeginnerEndColor by that fraction.
                ScoreColor = GetScoreColor(BeginnerProgress, BeginnerStartColor, BeginnerEndColor);
                return "Beginner";
            }

            userScore = score;
            if (userScore >= settingModel.ScoreSettings[1] && userScore < settingModel.ScoreSettings[2])
            {
                LevelImage = "intermediate_active.svg";
                LevelInnerImage = "intermediate_inner.svg";
                ImageIntermediate = "intermediate_active.svg";
                ImageBeginner = "beginner_active.svg";
                BeginnerProgress = 1;
                IntermediateProgress = (float) (userScore - settingModel.ScoreSettings[1]) /
                                       (settingModel.ScoreSettings[2] - settingModel.ScoreSettings[1]);
                // The intermediate gradient starts where the beginner gradient ends, so the color
                // moves on without a jump at the threshold.
                ScoreColor = GetScoreColor(IntermediateProgress, BeginnerEndColor, IntermediateEndColor);
                return "Intermediate";
            }

            userScore = score;
            if (userScore >= settingModel.ScoreSettings[2] && userScore < settingModel.ScoreSettings[3])
            {
                LevelImage = "advanced_active.svg";
                LevelInnerImage = "advanced_inner.svg";
                ImageAdvanced = "advanced_active.svg";
                ImageIntermediate = "intermediate_active.svg";
                ImageBeginner = "beginner_active.svg";
                BeginnerProgress = 1;
                IntermediateProgress = 1;
                AdvancedProgress = (float) (userScore - settingModel.ScoreSettings[2]) /
                                   (settingModel.ScoreSettings[3] - settingModel.ScoreSettings[2]);
                ScoreColor = GetScoreColor(AdvancedProgress, IntermediateEndColor, AdvancedEndColor);
                return "Advanced";
            }

            // Pro has no upper bound, so there is no fraction, and the color is fixed at
            // AdvancedEndColor instead of blended.
            if (score >= settingModel.ScoreSettings[3])
            {
                LevelImage = "pro_active.svg";
                LevelInnerImage = "pro_inner.svg";
                ImagePro = "pro_active.svg";
                ImageIntermediate = "intermediate_active.svg";
                ImageBeginner = "beginner_active.svg";
                ImageAdvanced = "advanced_active.svg";
                BeginnerProgress = 1;
                IntermediateProgress = 1;
                AdvancedProgress = 1;
                ScoreColor = HexToColor(AdvancedEndColor);
                return "Pro";
            }

            return "";
        }


        /// <summary>
        /// Strips any '#' and reads the first six characters as red, green and blue hex pairs.
        /// Extra characters are ignored, and fewer than six make Substring throw. Example:
        /// "#0A1B2C" gives R 10, G 27, B 44. The three-argument FromArgb gives an opaque color.
        /// </summary>
        public static Color HexToColor(string hexString)
        {
            if (hexString.IndexOf('#') != -1)
                hexString = hexString.Replace("#", "");

            int red = 0;
            int green = 0;
            int blue = 0;

            red = int.Parse(hexString.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            green = int.Parse(hexString.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            blue = int.Parse(hexString.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

            return Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// Blends each channel as start + progress * (end - start), truncated toward zero. Example:
        /// red 0 to 200 at progress 0.25 gives 50. Progress outside 0 to 1 can push a channel
        /// beyond 0..255, and Color.FromArgb throws on such values.
        /// </summary>
        public static Color GetScoreColor(float progress, String startColor, String endColor)
        {
            var p = (double) progress;
            var startRGB = HexToColor(startColor);
            var endRGB = HexToColor(endColor);
            var r1 = (double) startRGB.R + p * (endRGB.R - startRGB.R);
            var g1 = (double) startRGB.G + p * (endRGB.G - startRGB.G);
            var b1 = (double) startRGB.B + p * (endRGB.B - startRGB.B);
            var r = (int) r1;
            var g = (int) g1;
            var b = (int) b1;
            return Color.FromArgb(r, g, b);
        }

        #region colors

        /// <summary>
        /// These are the gradient stops. Beginner runs from the first to the second, intermediate
        /// from the second to the third and advanced from the third to the fourth; pro uses the
        /// fourth alone.
        /// </summary>
        public string BeginnerStartColor => "#FFC040";
        public string BeginnerEndColor => "#06D6C7";
        public string IntermediateEndColor => "#246AFF";
        public string AdvancedEndColor => "#B619FF";

        #endregion

        #endregion

        #region imageResources

        public string PopupNewAchievementBackground => "new_achievement.svg";
        public string AvatarOreolImage => "avatar_ellipse.svg";
        public string AvatarGapImage => "avatar_gap.svg";
        public string IdeasImage => "bulb.svg";
        public string LikeImage => "like.svg";
        public string CommentImage => "comment.svg";
        public string AchievementImage => "cup.svg";

        #endregion

        #region ICommand

        /// <summary>
        /// Each getter returns a new command instance. This one only raises the event and leaves
        /// closing the popup to the handler.
        /// </summary>
        public ICommand CloseAchievementPopupCommand => new MvxCommand(async () => { OnCloseAchievementPopup?.Invoke(); });

        /// <summary>
        /// Closes this view model through the navigation service.
        /// </summary>
        public ICommand CloseViewCommand => new MvxCommand(async () => { await _navigationService.Close(this); });


        /// <summary>
        /// Reads PopupEnabled as the binding has already set it and sends that state to the
        /// service: true enables the popup, false disables it.
        /// </summary>
        public ICommand SwitchPopup => new MvxCommand(async () =>
        {
            if (PopupEnabled)
                await _achievementService.EnablePopup();
            else
                await _achievementService.DisablePopup();
        });

        /// <summary>
        /// Marks only the first entry of MissingAchievements as viewed, so that list must be
        /// assigned and non-empty before this runs.
        /// </summary>
        public ICommand SetAchievementViewed => new MvxCommand(async () =>
        {
            await _achievementService.SetViewedBadges(MissingAchievements[0].BadgeId);
        });

        #endregion

        /// <summary>
        /// Flips ArrowImage between the down and up files. The explicit RaisePropertyChanged is
        /// needed because ArrowImage's setter raises nothing.
        /// </summary>
        public ICommand OpenCloseAnnouncementCommand => new MvxCommand(async () =>
        {
            if (ArrowImage == ArrowDown)
            {
                ArrowImage = ArrowUp;
            }
            else
            {
                ArrowImage = ArrowDown;
            }
            RaisePropertyChanged(() => ArrowImage);;
        });

        /// <summary>
        /// SetProperty stores the value and raises PropertyChanged only when it changes, as for
        /// every bound property below. Prepare writes the field directly, so no notification is
        /// raised there.
        /// </summary>
        public UserHoverInfoModel CurrentUser
        {
            get => _currentUser;
            set => SetProperty(ref _currentUser, value);
        }

        public bool PopupEnabled
        {
            get => _popupEnabled;
            set => SetProperty(ref _popupEnabled, value);
        }

        public long AchievementsCount
        {
            get => _achievementsCount;
            set => SetProperty(ref _achievementsCount, value);
        }

        public long AchievementsScore
        {
            get => _achievementsScore;
            set => SetProperty(ref _achievementsScore, value);
        }

        public string LevelAchieved
        {
            get => _levelAchieved;
            set => SetProperty(ref _levelAchieved, value);
        }

        public string LevelImage
        {
            get => _levelImage;
            set => SetProperty(ref _levelImage, value);
        }

        public string LevelCircleImage
        {
            get => _levelCircleImage;
            set => SetProperty(ref _levelCircleImage, value);
        }

        public string LevelInnerImage
        {
            get => _levelInnerImage;
            set => SetProperty(ref _levelInnerImage, value);
        }

        public string ImageIntermediate
        {
            get => _imageIntermediate;
            set => SetProperty(ref _imageIntermediate, value);
        }

        public string ImageAdvanced
        {
            get => _imageAdvanced;
            set => SetProperty(ref _imageAdvanced, value);
        }

        public string ImageBeginner
        {
            get => _imageBeginner;
            set => SetProperty(ref _imageBeginner, value);
        }

        public string ImagePro
        {
            get => _imagePro;
            set => SetProperty(ref _imagePro, value);
        }

        public string ImageScore

        {
            get => _imageScore;
            set => SetProperty(ref _imageScore, value);
        }

        public float BeginnerProgress
        {
            get => _beginnerProgress;
            set => SetProperty(ref _beginnerProgress, value);
        }

        public float IntermediateProgress
        {
            get => _intermediateProgress;
            set => SetProperty(ref _intermediateProgress, value);
        }

        public float AdvancedProgress
        {
            get => _advancedProgress;
            set => SetProperty(ref _advancedProgress, value);
        }

        public Color ScoreColor
        {
            get => _scoreColor;
            set => SetProperty(ref _scoreColor, value);
        }

        public bool IsConnected
        {
            get => _isConnected;
            set => SetProperty(ref _isConnected, value);
        }

        /// <summary>
        /// Filled from the settings in Initialize. GetAchievedLevel reads the settings model, not
        /// this property.
        /// </summary>
        public List<int> ScoreSettings
        {
            get => _scoreSettings;
            set => SetProperty(ref _scoreSettings, value);
        }

        /// <summary>
        /// Label text built from the leaderboard's UserCount. Example: 25 gives "All company: 25
        /// users".
        /// </summary>
        public string CompanyUsersCount
        {
            get => _companyUsersCount;
            set => SetProperty(ref _companyUsersCount, value);
        }

        /// <summary>
        /// Only calls the base implementation, so nothing is reloaded when the view reappears.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
        }
    }
}
