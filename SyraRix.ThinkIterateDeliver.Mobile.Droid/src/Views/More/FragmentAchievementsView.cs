/*
 * Drives the Android achievements screen: it inflates the layout, finds the views, binds them to
 * AchievementsViewModel and reacts to events the view model raises. When the score is loaded, the
 * fragment places a score marker along a row of level progress bars and colours the avatar ring by
 * the bound user level. Achievements from the view model's missing list are shown one at a time in
 * a "new achievement" popup until the list is empty. Tapping an achievement cell arrives as a
 * ShowAchievementInfoMessage through the MvvmCross messenger, which fills and opens a second
 * detail popup. OnDestroyView detaches the view-model events and the messenger subscription taken
 * in OnCreateView.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Svg.Platform;
using FFImageLoading.Transformations;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Achievements;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Achievements;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using Color = Android.Graphics.Color;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Teams_ResponseUsers;
using FFImageLoading.Cross;
using FFImageLoading.Work;
using static Android.Util.TypedValue;
using AndroidX.RecyclerView.Widget;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.More
{
    /// <summary>
    /// Shown inside MainViewModel's content frame, sliding in from the right and added to the back
    /// stack, so Back returns to the previous fragment.
    /// </summary>
    [MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.content_frame,
    EnterAnimation = Resource.Animation.slide_from_right,
    AddToBackStack = true
)]
    [Register("FragmentAchievementsView")]
    public class FragmentAchievementsView : MvxFragment<AchievementsViewModel>
    {


        /// <summary>
        /// View references found once in OnCreateView and used later by event handlers, so they are
        /// only valid between OnCreateView and OnDestroyView.
        /// </summary>
        private ImageButton btnClose;
        private MvxSvgCachedImageView ivPopupNewAchievement;
        private MvxSvgCachedImageView ivNewCounter;
        private MvxSvgCachedImageView ivLevelCircle;
        private MvxSvgCachedImageView ivLevelInner;
        private MvxSvgCachedImageView ivAvatarOreol;
        private MvxSvgCachedImageView ivArrowIcon;
        private TextView tvNewAchievement_progress;
        private TextView tvNewAchievement_name;
        private TextView tvNewAchievementDescription;
        private ImageButton ibCloseNewAchievementDetail;
        private MvxSvgCachedImageView newAchievementPopupBackground;
        private MvxSvgCachedImageView ivBeginner;
        private MvxSvgCachedImageView ivAvatarGap;
        private MvxSvgCachedImageView ivIdeas;
        private MvxSvgCachedImageView ivLike;
        private MvxSvgCachedImageView ivComment;
        private MvxSvgCachedImageView ivAchievement;
        private RelativeLayout rlNewPopupContainer;
        private TextView tvShowAchievemnts;
        private TextView tvPopupOk;
        private TextView tvAchievementDescription;
        private TextView tvAchievement_name;
        private TextView tvAchievement_progress;
        private MvxSvgCachedImageView ivCounter;
        private MvxSvgCachedImageView ivPopupAchievement;
        private RelativeLayout rlAchievementPopupContainer;
        private RelativeLayout rlNewAchievementPopupContainer;
        private MvxRecyclerView recyclerView;
        private MvxRecyclerView topContributorsRecycleView;
        private FragmentUserProfileWidget vUserProfile;
        private LeaderBoardAdapter topContributorsAdapter;
        private FragmentInfoView infoView;
        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _mvxSubscriptionToken;
        private ILoginResponseHandler _loginResponseHandler;
        private IDialogService _dialogService;
        private IRateProvider _rateProvider;

        /// <summary>
        /// Score thresholds bound from the view model; GetScorePosition reads indices 1 to 3 as the
        /// starts of the higher levels, so the list needs at least four entries.
        /// </summary>
        public List<int> ScoreSettings { get; set; }
        /// <summary>
        /// Queue of achievements still to announce, taken from the view model the first time
        /// OnMissingAchievementsLoaded runs with this still null; entry 0 is the one on screen.
        /// </summary>
        private List<AchievementModel> MissingAchievements { get; set; }

        private TextView tvClearCache;
        private ProgressBar progressIndicator;
        private LinearLayout lnlClearCache;
        private AvatarView vAvatar;
        private ISettings settings;
        private TextView lblTitle;
        private TextView tvTenantUrl;
        private ExtendedPopupTextView lblFullName;
        private TextView lblJobTitle;
        private LinearLayout top_separator;

        /// <summary>
        /// Hex colours for the avatar ring, one per UserLevel value; ViewModel_OnScoreColorSet
        /// turns them into opaque Android colours.
        /// </summary>
        private String BeginnerColor => "#FFC040";
        private String IntermediateColor => "#02EFDF";
        private String AdvancedColor => "#246AFF";
        private String ProColor => "#B619FF";

        /// <summary>
        /// Compared by value against ivArrowIcon.ImagePath in IvArrowIcon_Click to tell whether the
        /// list is collapsed.
        /// </summary>
        private String ArrowDown = "arrow_down.svg";
        private String ArrowUp = "arrow_up.svg";
        private String IvScoreColor => "#246AFF";
        /// <summary>
        /// Compiled SVG resource names for the four stat icons in the light theme, loaded by
        /// LoadDarkModeImages(false).
        /// </summary>
        public String IdeasImage => "bulb.svg";
        public String LikeImage => "like.svg";
        public String CommentImage => "comment.svg";
        public String AchievementImage => "cup.svg";


        /// <summary>
        /// Dark-theme counterparts of the icons above, loaded by LoadDarkModeImages(true).
        /// </summary>
        public String IdeasDarkImage => "bulb_dark.svg";
        public String LikeDarkImage => "like_dark.svg";
        public String CommentDarkImage => "comment_dark.svg";
        public String AchievementDarkImage => "cup_dark_48.svg";

        ImageView ivThemeMode;
        CheckBox checkbox_dark_mode;
        public Switch popupSwitch;
        private RelativeLayout rlScore;
        private MvxSvgCachedImageView ivScore;
        private ProgressBar pbAvatar;
        private ProgressBar pbBeginner;
        /// <summary>
        /// Token for the ShowAchievementInfoMessage subscription; it must be passed back to
        /// Unsubscribe in OnDestroyView to stop delivery.
        /// </summary>
        private MvxSubscriptionToken _tokenOpenAchievementInfo;
        private ScrollView scvMainView;
        public System.Drawing.Color ScoreColor { get; set; }
        /// <summary>
        /// Bound to CurrentUser.Level and cast to UserLevel in ViewModel_OnScoreColorSet to pick
        /// the ring colour.
        /// </summary>
        public short Level { get; set; }

        /// <summary>
        /// Resolves services, inflates the layout, attaches handlers, applies all bindings and then
        /// sets the theme-dependent tints and icons before returning the root view.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Settings are needed at the end of this method for the theme check, and the messenger
            // is needed before the subscription below.
            settings = Mvx.IoCProvider.Resolve<ISettings>();
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflating with BindingInflate, not the plain inflater, is what lets bindings
            // declared in the layout XML attach to this fragment's binding context.
            var view = this.BindingInflate(Resource.Layout.FragmentAchievementsView, null);

            #region Death zone
            // These handlers use the views found below, so they rely on the view model raising the
            // events only after this method has finished; OnDestroyView removes all three.
            ViewModel.OnScoreColorSet += ViewModel_OnScoreColorSet;
            ViewModel.OnScoreLoaded += ViewModel_OnScoreLoaded;
            ViewModel.OnMissingAchievementsLoaded += OnMissingAchievementsLoaded;

            var imgAchievements = view.FindViewById<CoverImageView>(Resource.Id.imgAchievements);

            btnClose = view.FindViewById<ImageButton>(Resource.Id.btnClose);
            // Close does not pop the fragment directly; it runs the view model's CloseViewCommand.
            btnClose.Click += CloseAchievements;

            vAvatar = view.FindViewById<AvatarView>(Resource.Id.vAvatar);
            lblFullName = view.FindViewById<ExtendedPopupTextView>(Resource.Id.lblName);
            TextView lblIdeasCount = view.FindViewById<TextView>(Resource.Id.lblIdeasCount);
            TextView lblLikesCount = view.FindViewById<TextView>(Resource.Id.lblLikesCount);
            TextView lblCommentsCount = view.FindViewById<TextView>(Resource.Id.lblCommentsCount);
            TextView lblAchievementsCount = view.FindViewById<TextView>(Resource.Id.lblAchievementsCount);
            TextView lblLikesCountInterior = view.FindViewById<TextView>(Resource.Id.lblLikesCountInterior);
            ivBeginner = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivBeginner);
            ivAvatarOreol = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAvatarOreol);
            ivAvatarGap = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAvatarGap);
            ivArrowIcon = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivArrowIcon);
            MvxSvgCachedImageView ivIntermediate = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivIntermediate);
            MvxSvgCachedImageView ivAdvanced = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAdvanced);
            MvxSvgCachedImageView ivPro = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivPro);
            pbBeginner = view.FindViewById<ProgressBar>(Resource.Id.pbBeginner);
            ProgressBar pbIntermediate = view.FindViewById<ProgressBar>(Resource.Id.pbIntermediate);
            ProgressBar pbAdvanced = view.FindViewById<ProgressBar>(Resource.Id.pbAdvanced);
            TextView lblTotalScore = view.FindViewById<TextView>(Resource.Id.lblTotalScore);
            ivLevelCircle = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivLevelCircle);
            ivLevelInner = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivLevelInner);
            ivIdeas = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivIdeas);
            ivLike = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivLike);
            ivComment = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivComment);
            ivAchievement = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAchievement);
            TextView lblCompanyUsersCount = view.FindViewById<TextView>(Resource.Id.lblCompanyUsersCount);
            scvMainView = view.FindViewById<ScrollView>(Resource.Id.scvMainView);
            //popup with new achievement
            ivPopupNewAchievement = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivPopupNewAchievement);
            ivNewCounter = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivNewCounter);
            tvNewAchievement_progress = view.FindViewById<TextView>(Resource.Id.tvNewAchievement_progress);
            tvNewAchievement_name = view.FindViewById<TextView>(Resource.Id.tvNewAchievement_name);
            tvNewAchievementDescription = view.FindViewById<TextView>(Resource.Id.tvNewAchievementDescription);
            ibCloseNewAchievementDetail = view.FindViewById<ImageButton>(Resource.Id.ibCloseNewAchievementDetail);
            rlNewPopupContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlNewPopupContainer);
            newAchievementPopupBackground = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.newAchievement_popup_background);
            tvShowAchievemnts = view.FindViewById<TextView>(Resource.Id.tvShowAchievemnts);
            // Both the "show achievements" text and the close button dismiss the current
            // new-achievement popup and move on to the next queued one.
            tvShowAchievemnts.Click += HidePopupNewAchievementInfo;
            ibCloseNewAchievementDetail.Click += HidePopupNewAchievementInfo;
            //popup achievment
            tvPopupOk = view.FindViewById<TextView>(Resource.Id.tvPopupOk);
            ivPopupAchievement = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivPopupAchievement);
            rlAchievementPopupContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlAchievementPopupContainer);
            rlNewAchievementPopupContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlNewAchievementPopupContainer);
            ivCounter = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivCounter);
            tvAchievement_progress = view.FindViewById<TextView>(Resource.Id.tvAchievement_progress);
            tvAchievement_name = view.FindViewById<TextView>(Resource.Id.tvAchievement_name);
            tvAchievementDescription = view.FindViewById<TextView>(Resource.Id.tvAchievementDescription);
            ivScore = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivScore);
            rlScore = view.FindViewById<RelativeLayout>(Resource.Id.rlScore);
            popupSwitch = view.FindViewById<Switch>(Resource.Id.popupSwitch);
            recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            topContributorsRecycleView = view.FindViewById<MvxRecyclerView>(Resource.Id.topContributorsRecycleView);
            var profileWidgetContainer = view.FindViewById<RelativeLayout>(Resource.Id.profileWidgetContainer);
            // One profile widget is shared by the name label, the avatar and the leaderboard
            // adapter below, so they all open the same widget instance.
            vUserProfile = this.AddUserProfileWidget(profileWidgetContainer, this);
            vUserProfile.TabBarShouldBePresented = false;
            vUserProfile.IsRow = true;
            if (recyclerView != null)
            {
                var layoutManagerPublic1 = new LinearLayoutManager(Activity);
                // Nested scrolling is turned off so the list scrolls together with the surrounding
                // ScrollView instead of on its own.
                recyclerView.NestedScrollingEnabled = false;

                // The adapter takes this fragment's binding context so item cells bind through the
                // same MvvmCross context.
                var adapter1 = new AchievementAdapter((IMvxAndroidBindingContext)BindingContext);
                recyclerView.Adapter = adapter1;
                recyclerView.SetLayoutManager(layoutManagerPublic1);
            }
            if (topContributorsRecycleView != null)
            {
                var layoutManagerPublic1 = new LinearLayoutManager(Activity);
                // The leaderboard adapter is kept in a field and handed the shared profile widget
                // through vInfoUser.
                topContributorsAdapter =
                    new LeaderBoardAdapter((IMvxAndroidBindingContext)BindingContext) {vInfoUser = vUserProfile};
                topContributorsRecycleView.Adapter = topContributorsAdapter;
                topContributorsRecycleView.SetLayoutManager(layoutManagerPublic1);
            }

            // Cell taps reach the fragment as messages rather than adapter callbacks; the returned
            // token is the only handle for unsubscribing.
            _tokenOpenAchievementInfo = _messenger.Subscribe<ShowAchievementInfoMessage>(ShowAchievementnfo);
            #endregion

            #region DataBindings
            // All property bindings are collected in one set and only take effect at set.Apply().
            var set = this.CreateBindingSet<FragmentAchievementsView, AchievementsViewModel>();
            lblFullName.UserProfileWidget = vUserProfile;
            vAvatar.UserProfileWidget = vUserProfile;
            vAvatar.IsCurrentUserAvatar = true;
            vAvatar.DownsampleWidth = 300;
            vAvatar.TextSize = 40;
            // Binds into the fragment's own Level property so the colour switch can read it
            // without reaching into the view model.
            set.Bind(this).For(v => v.Level).To(vm => vm.CurrentUser.Level);

            //AvatarView
            set.Bind(vAvatar).For(v => v.ImagePath).To(vm => vm.CurrentUser.ProfileImageUrl);
            set.Bind(vAvatar).For(v => v.AvatarOriginalUrl).To(vm => vm.CurrentUser.ProfileImageUrl);
            set.Bind(vAvatar).For(v => v.UserProfile).To(vm => vm.CurrentUser);

            //Name
            set.Bind(lblFullName).For(v => v.Text).To(vm => vm.CurrentUser.FullName);
            set.Bind(lblFullName).For(v => v.UserId).To(vm => vm.CurrentUser.UserId);

            set.Bind(lblLikesCount).For(v => v.Text).To(vm => vm.LevelAchieved);
            set.Bind(lblIdeasCount).For(v => v.Text).To(vm => vm.CurrentUser.IdeasCount);
            set.Bind(lblCommentsCount).For(v => v.Text).To(vm => vm.CurrentUser.CommentsCount);
            set.Bind(lblLikesCountInterior).For(v => v.Text).To(vm => vm.CurrentUser.LikesCount);
            set.Bind(lblAchievementsCount).For(v => v.Text).To(vm => vm.AchievementsCount);

            set.Bind(ivBeginner).For(v => v.ImagePath).To(vm => vm.ImageBeginner);
            set.Bind(ivIntermediate).For(v => v.ImagePath).To(vm => vm.ImageIntermediate);
            set.Bind(ivAdvanced).For(v => v.ImagePath).To(vm => vm.ImageAdvanced);
            set.Bind(ivPro).For(v => v.ImagePath).To(vm => vm.ImagePro);

            // The view model exposes progress as floats, while ProgressBar.Progress is an int,
            // hence the converter on each bar.
            set.Bind(pbBeginner).For(v => v.Progress).To(vm => vm.BeginnerProgress)
                .WithConversion<FloatToIntConverter>();
            set.Bind(pbIntermediate).For(v => v.Progress).To(vm => vm.IntermediateProgress)
                .WithConversion<FloatToIntConverter>();
            set.Bind(pbAdvanced).For(v => v.Progress).To(vm => vm.AdvancedProgress).WithConversion<FloatToIntConverter>();

            set.Bind(lblTotalScore).For(v => v.Text).To(vm => vm.AchievementsScore);
            set.Bind(ivScore).For(v => v.ImagePath).To(vm => vm.ImageScore);
            // The switch is bound here, but user toggles are forwarded separately to SwitchPopup
            // through OnCheckedChanged.
            set.Bind(popupSwitch).For(v => v.Checked).To(vm => vm.PopupEnabled);


            set.Bind(ivLevelCircle).For(v => v.ImagePath).To(vm => vm.LevelImage);
            set.Bind(ivAvatarOreol).For(v => v.ImagePath).To(vm => vm.AvatarOreolImage);
            set.Bind(ivAvatarGap).For(v => v.ImagePath).To(vm => vm.AvatarGapImage);
            set.Bind(ivArrowIcon).For(v => v.ImagePath).To(vm => vm.ArrowImage);

            // ScoreSettings and ScoreColor are bound into fragment properties so GetScorePosition
            // and the colour code can read them locally.
            set.Bind(this).For(v => v.ScoreSettings).To(vm => vm.ScoreSettings);
            set.Bind(this).For(v => v.ScoreColor).To(vm => vm.ScoreColor);
            set.Bind(recyclerView).For(v => v.ItemsSource).To(vm => vm.Achievements);
            set.Bind(topContributorsRecycleView).For(v => v.ItemsSource).To(vm => vm.TopContributors);
            set.Bind(newAchievementPopupBackground).For(v => v.ImagePath).To(vm => vm.PopupNewAchievementBackground);

            set.Bind(lblCompanyUsersCount).For(v => v.Text).To(vm => vm.CompanyUsersCount);
            set.Apply();
            #endregion

            #region InstanceMethods
            // SrcIn keeps the icon's shape but replaces its opaque pixels with the fixed score
            // colour; the Color(r, g, b) constructor makes the colour fully opaque.
            var colorSVG = SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.AchievementsViewModel.HexToColor(IvScoreColor);
            var colorSVGAndroid = new Color(colorSVG.R, colorSVG.G, colorSVG.B);
            ivScore.SetColorFilter(colorSVGAndroid, PorterDuff.Mode.SrcIn);
            ivArrowIcon.Click += IvArrowIcon_Click;
            // A theme value of 4 selects the white arrow and the dark icon set; any other value
            // selects black and the light set.
            if (settings.CurentTheme == 4)
            {
                ivArrowIcon.SetColorFilter(Color.White, PorterDuff.Mode.SrcIn);
                LoadDarkModeImages(true);
            }
            else
            {
                ivArrowIcon.SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);
                LoadDarkModeImages(false);
            }
            #endregion

            return view;
        }

        /// <summary>
        /// Shows the first queued achievement in the new-achievement popup;
        /// HidePopupNewAchievementInfo removes it and calls back here for the next one.
        /// </summary>
        private void OnMissingAchievementsLoaded()
        {
            // The view model's list is adopted only once, so later raises of the event keep using
            // the queue that has already had shown items removed.
            if (MissingAchievements == null)
            {
                MissingAchievements = ViewModel.MissingAchievements;
            }

            // An empty or null queue leaves the popup as it is, so nothing is shown.
            if (MissingAchievements != null && MissingAchievements.Count > 0)
            {
                AchievementModel missingAchievement = MissingAchievements[0];
                ivPopupNewAchievement.ImagePath =
                    AchievementsViewModel.GetAchievementImage(missingAchievement.BadgeId);

                // A count badge appears only for progress above 1; for example progress 3 shows
                // the counter image with "3", while progress 1 clears both.
                if (missingAchievement.Progress > 1)
                {
                    ivNewCounter.ImagePath = AchievementsViewModel.CounterImage;
                    tvNewAchievement_progress.Text = missingAchievement.Progress.ToString();
                }
                else
                {
                    tvNewAchievement_progress.Text = null;
                    ivNewCounter.ImagePath = null;
                }

                tvNewAchievement_name.Text =
                    AchievementsViewModel.GetNewAchievementName(missingAchievement.BadgeId);
                tvNewAchievementDescription.Text =
                    AchievementsViewModel.GetNewAchievementDescription(missingAchievement.BadgeId);

                // Making the container visible is the last step, so the popup appears already
                // filled in.
                rlNewAchievementPopupContainer.Visibility = ViewStates.Visible;
            }

        }



        /// <summary>
        /// Forwards switch toggles to the view model; attached in ViewModel_OnScoreLoaded.
        /// </summary>
        public void OnCheckedChanged(object sender, System.EventArgs e)
        {
            ViewModel.SwitchPopup.Execute(null);
        }

        public override void OnResume()
        {
            base.OnResume();

        }

        /// <summary>
        /// Maps a score to a left margin in pixels along three equal bar segments, each
        /// pbBeginner.Width wide plus ivBeginner.Width and 6 px for the level icon. Example with
        /// thresholds [0, 100, 300, 600], bar 200 and icon 40: score 50 gives 100, score 200 gives
        /// 246 + 100 = 346, score 400 gives 492 + 66 = 558, and score 700 gives the fixed 718.
        /// </summary>
        private int GetScorePosition(long level)
        {
            long score = level;

            // Below the first threshold the marker moves linearly within the beginner bar; widths
            // read before layout are 0, which puts the marker at 0.
            if (score < ScoreSettings[1])
            {
                return (int)((score * pbBeginner.Width) / ScoreSettings[1]);
            }

            // Each middle segment divides by the gap between its thresholds, so the thresholds
            // must be strictly increasing or the integer division throws.
            if (score >= ScoreSettings[1] && score < ScoreSettings[2])
            {
                return pbBeginner.Width + ivBeginner.Width + 6 +
                            (int)((score - ScoreSettings[1]) * pbBeginner.Width /
                                  (ScoreSettings[2] - ScoreSettings[1]));
            }

            if (score >= ScoreSettings[2] && score < ScoreSettings[3])
            {
                return 2 * (pbBeginner.Width + ivBeginner.Width + 6) +
                            (int)((score - ScoreSettings[2]) * pbBeginner.Width /
                                  (ScoreSettings[3] - ScoreSettings[2]));
            }

            // At or above the last threshold the marker is pinned to the middle of the last level
            // icon instead of moving further.
            if (score >= ScoreSettings[3])
            {
                return 2 * (pbBeginner.Width + ivBeginner.Width + 6) + pbBeginner.Width + ivBeginner.Width / 2 + 6;
            }
            // Reached only when a comparison above fails, for example when the score lies between
            // thresholds that are out of order.
            return 0;
        }

        private void CloseAchievements(object sender, System.EventArgs e)
        {
            ViewModel.CloseViewCommand.Execute(null);
        }

        /// <summary>
        /// Runs when the view model reports the score; it sizes the list and positions the score
        /// marker, using ViewModel.AchievementsScore rather than the score argument.
        /// </summary>
        private void ViewModel_OnScoreLoaded(long score)
        {
            // Because the switch handler is attached only here, checked changes the binding makes
            // before the score loads do not run SwitchPopup.
            if (popupSwitch != null)
            {
                popupSwitch.CheckedChange += OnCheckedChanged;
            }

            // ScoreSettings must already be bound when this runs, since GetScorePosition indexes
            // into it.
            int getPosition = GetScorePosition(ViewModel.AchievementsScore);
            // Dip values are converted to pixels for the current screen density; for example 180
            // dp at density 2.0 becomes 360 px.
            int topMargin = (int)(ApplyDimension(ComplexUnitType.Dip, 19, this.Context.Resources.DisplayMetrics));
            int recyclerViewHeight =
                (int)(ApplyDimension(ComplexUnitType.Dip, 180, this.Context.Resources.DisplayMetrics));

            recyclerView.SetMinimumHeight(recyclerViewHeight);
            // The scroll view's width is 0 before it has been laid out, in which case the minimum
            // width has no effect.
            int scrollWidth = scvMainView.Width;
            recyclerView.SetMinimumWidth(scrollWidth);

            // New layout parameters replace whatever rlScore had, keeping only wrap-content size,
            // the computed left margin and a 19 dp top margin.
            var lp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            lp.SetMargins(getPosition, topMargin, 0, 0);
            rlScore.LayoutParameters = lp;
        }

        /// <summary>
        /// Tints the avatar ring by the bound Level; a value matching no UserLevel case leaves the
        /// earlier tint in place.
        /// </summary>
        private void ViewModel_OnScoreColorSet()
        {

            switch ((UserLevel)Level)
            {
                case UserLevel.Beginner:
                    var colorSVG = SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.AchievementsViewModel.HexToColor(BeginnerColor);
                    var colorSVGAndroid = new Color(colorSVG.R, colorSVG.G, colorSVG.B);
                    ivAvatarOreol.SetColorFilter(colorSVGAndroid, PorterDuff.Mode.SrcIn);
                    break;
                case UserLevel.Intermediate:
                    var colorSVG2 = SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.AchievementsViewModel.HexToColor(IntermediateColor);
                    var colorSVGAndroid2 = new Color(colorSVG2.R, colorSVG2.G, colorSVG2.B);
                    ivAvatarOreol.SetColorFilter(colorSVGAndroid2, PorterDuff.Mode.SrcIn);
                    break;
                case UserLevel.Advanced:
                    var colorSVG3 = SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.AchievementsViewModel.HexToColor(AdvancedColor);
                    var colorSVGAndroid3 = new Color(colorSVG3.R, colorSVG3.G, colorSVG3.B);
                    ivAvatarOreol.SetColorFilter(colorSVGAndroid3, PorterDuff.Mode.SrcIn);
                    break;
                case UserLevel.Pro:
                    var colorSVG4 = SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.AchievementsViewModel.HexToColor(ProColor);
                    var colorSVGAndroid4 = new Color(colorSVG4.R, colorSVG4.G, colorSVG4.B);
                    ivAvatarOreol.SetColorFilter(colorSVGAndroid4, PorterDuff.Mode.SrcIn);
                    break;
            }
        }

        /// <summary>
        /// Cells send a Tuple of their view model and a slot number as the message Sender; any
        /// other sender yields null for both, and the popup then opens without new content.
        /// </summary>
        private void ShowAchievementnfo(ShowAchievementInfoMessage message)
        {
            AchievementItemCellViewModel viewModel = (message.Sender as Tuple<AchievementItemCellViewModel, int>)?.Item1;
            var position = (message.Sender as Tuple<AchievementItemCellViewModel, int>)?.Item2;
            SetupAchievementInfoPopup(viewModel, position);
        }

        /// <summary>
        /// A row cell holds two achievements, and position 1 or 2 chooses which one fills the
        /// popup; other values leave the popup's previous text and images.
        /// </summary>
        private void SetupAchievementInfoPopup(AchievementItemCellViewModel viewModel, int? position)
        {
            if (position.HasValue)
            {
                switch (position)
                {
                    case 1:
                        ivPopupAchievement.ImagePath = viewModel.ImageOnePath;
                        ivCounter.ImagePath = viewModel.ImageCounterOne;
                        tvAchievement_progress.Text = viewModel.ProgressOne;
                        tvAchievement_name.Text = viewModel.AchievementsOneName;
                        tvAchievementDescription.Text = viewModel.AchievementOneDescription;
                        break;
                    case 2:
                        ivPopupAchievement.ImagePath = viewModel.ImageTwoPath;
                        ivCounter.ImagePath = viewModel.ImageCounterTwo;
                        tvAchievement_progress.Text = viewModel.ProgressTwo;
                        tvAchievement_name.Text = viewModel.AchievementsTwoName;
                        tvAchievementDescription.Text = viewModel.AchievementTwoDescription;
                        break;
                }

            }

            // The OK handler and the container handler are added each time the popup opens and
            // removed again in HidePopupAchievementInfo, keeping one of each attached per opening.
            tvPopupOk.Click += HidePopupAchievementInfo;
            rlAchievementPopupContainer.Visibility = ViewStates.Visible;
            rlAchievementPopupContainer.Click += RlAchievementPopupContainer_Click;
        }

        /// <summary>
        /// Having a Click handler makes the overlay clickable, so taps on its background are taken
        /// by the overlay and do nothing.
        /// </summary>
        private void RlAchievementPopupContainer_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Hides the detail popup and undoes the two subscriptions made in
        /// SetupAchievementInfoPopup.
        /// </summary>
        private void HidePopupAchievementInfo(object sender, System.EventArgs e)
        {
            rlAchievementPopupContainer.Visibility = ViewStates.Gone;
            rlAchievementPopupContainer.Click -= RlAchievementPopupContainer_Click;
            tvPopupOk.Click -= HidePopupAchievementInfo;
        }

        private void SetAchievementViewed()
        {
            ViewModel.SetAchievementViewed.Execute(null);
        }

        /// <summary>
        /// Marks the shown achievement as viewed in the view model, drops it from the front of the
        /// queue and shows the next one if any remain.
        /// </summary>
        private void HidePopupNewAchievementInfo(object sender, System.EventArgs e)
        {
            SetAchievementViewed();

            // The list is indexed directly here, so it must be non-null and non-empty whenever
            // this popup's buttons can be tapped.
            MissingAchievements.RemoveAt(0);
            rlNewAchievementPopupContainer.Visibility = ViewStates.Gone;

            // Calling back into OnMissingAchievementsLoaded reuses the same queue because
            // MissingAchievements is no longer null.
            if (MissingAchievements != null && MissingAchievements.Count > 0)
            {
                OnMissingAchievementsLoaded();
            }
        }

        /// <summary>
        /// When the arrow shows down, the list's minimum height grows to 180 dp per achievement,
        /// for example 5 items at density 2.0 give 1800 px; otherwise it returns to one 180 dp row.
        /// </summary>
        private void IvArrowIcon_Click(object sender, EventArgs e)
        {
            // The test reads the arrow path currently set through the ArrowImage binding, so it
            // reflects the state before the toggle command below runs.
            if (ivArrowIcon.ImagePath == ArrowDown)
            {
                int recyclerViewHeight = (int)(ApplyDimension(ComplexUnitType.Dip, 180, this.Context.Resources.DisplayMetrics)) * ViewModel.Achievements.Count;
                recyclerView.SetMinimumHeight(recyclerViewHeight);
            }
            else
            {
                int recyclerViewHeight =
                    (int)(ApplyDimension(ComplexUnitType.Dip, 180, this.Context.Resources.DisplayMetrics));
                recyclerView.SetMinimumHeight(recyclerViewHeight);
            }

            ViewModel.OpenCloseAnnouncementCommand.Execute(null);
        }

        /// <summary>
        /// Detaches handlers and the messenger subscription so events raised after the view is
        /// destroyed no longer reach its stale views.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // popupSwitch is dereferenced without a check here, unlike in ViewModel_OnScoreLoaded,
            // so this relies on the layout containing the switch.
            popupSwitch.CheckedChange -= OnCheckedChanged;
            tvPopupOk.Click -= HidePopupAchievementInfo;
            tvShowAchievemnts.Click -= HidePopupNewAchievementInfo;
            ibCloseNewAchievementDetail.Click -= HidePopupNewAchievementInfo;
            btnClose.Click -= CloseAchievements;
            ViewModel.OnScoreColorSet -= ViewModel_OnScoreColorSet;
            ViewModel.OnScoreLoaded -= ViewModel_OnScoreLoaded;
            ViewModel.OnMissingAchievementsLoaded -= OnMissingAchievementsLoaded;
            _messenger.Unsubscribe<ShowAchievementInfoMessage>(_tokenOpenAchievementInfo);
        }

        /// <summary>
        /// Loads a compiled SVG resource through FFImageLoading, rendering it 200 pixels wide with
        /// height 0 so it follows the image's aspect ratio; a null path or view skips the load.
        /// </summary>
        private void LoadSvg(string imagePath, MvxSvgCachedImageView image)
        {
            if (imagePath != null && image != null)
                ImageService.Instance.LoadCompiledResource(imagePath)
                    .WithCustomDataResolver(new SvgDataResolver(200, 0))
                    .Into(image);
        }

        /// <summary>
        /// Only the four stat icons change with the theme; every other image comes from bindings.
        /// </summary>
        private void LoadDarkModeImages(bool isDarkMode)
        {
            if (isDarkMode)
            {
                LoadSvg(IdeasDarkImage, ivIdeas);
                LoadSvg(LikeDarkImage, ivLike);
                LoadSvg(CommentDarkImage, ivComment);
                LoadSvg(AchievementDarkImage, ivAchievement);
            }
            else
            {
                LoadSvg(IdeasImage, ivIdeas);
                LoadSvg(LikeImage, ivLike);
                LoadSvg(CommentImage, ivComment);
                LoadSvg(AchievementImage, ivAchievement);
            }

        }

    }
}
