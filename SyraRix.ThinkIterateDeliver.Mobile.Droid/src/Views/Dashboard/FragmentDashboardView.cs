/*
 * Builds the Android dashboard screen for DashboardViewModel. It inflates the dashboard layout and
 * binds contributor avatars, analytics counts, status panels and filter commands to the view
 * model. It also runs an expandable floating "add idea" menu. OnCreateView finds the views, wires
 * the menu through SetupFloatingMenu, applies one binding set and subscribes to the sync-progress
 * and pull-to-refresh events; OnDestroyView unsubscribes them. The open state of the menu lives in
 * the static isFabOpen flag, which ShowFabMenu and CloseFabMenu set and the nested
 * FabAnimatorListener reads when the closing animation ends. Picked or captured files reach
 * ViewModel.SetFileParams through the OnSaveFileData event, and the host activity must be
 * MainActivity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.SwipeRefreshLayout.Widget;
using FFImageLoading;
using FFImageLoading.Transformations;
using Google.Android.Material.FloatingActionButton;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Visibility;
using MvvmCross.UI;
using MvvmCross.DroidX.RecyclerView;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using Xamarin.Essentials;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard
{
    /// <summary>
    /// Every handler below reaches the dashboard state through the typed ViewModel property of the
    /// base fragment, so the view model must be attached before OnCreateView runs.
    /// </summary>
    public class FragmentDashboardView : TIDBaseMvxFragment<DashboardViewModel>
    {
        /// <summary>
        /// Created once in OnCreateView and handed to the three avatars and the three
        /// top-contributor text views, so all six refer to this same widget instance.
        /// </summary>
        FragmentUserProfileWidget mUserProfile;
        TextView tvCheckoutTutorial;
        ProgressBar progressIndicator;
        AvatarView avatarGoldContributor, avatarSilverContributor, avatarBronzeContributor;
        MvvmCross.DroidX.MvxSwipeRefreshLayout mRefresh;
        private IDialogService _dialogService;

        /// <summary>
        /// Static, so one value is shared by every instance of this fragment and can be read by
        /// FabAnimatorListener without a reference to the fragment. SetupFloatingMenu resets it to
        /// false each time a view is created.
        /// </summary>
        static bool isFabOpen;
        FloatingActionButton addIdeaLikeTapToSpeechFab, addIdeaFromCameraFab, addIdeaFromVideoFab,
            addIdeaFromAtherFilesFab, addIdeaFromGalleryFab, addIdeaWithTextFab, addIdeaFab;
        TextView addIdeaMessage;
        View fabBGLayout;
        /// <summary>
        /// Capture overlays from the layout. They stay hidden until the video or voice handler
        /// fills them in and makes them visible, and meanwhile they hold this fragment and the main
        /// add button.
        /// </summary>
        DialogCameraView cameraDialog;
        MicrophoneWidget microphoneDialog;

        private const int VIDEO_RESULT_CODE = 2;

        /// <summary>
        /// Passed as a delegate to PrepareFileParams by the gallery, file and camera handlers.
        /// SetupFloatingMenu subscribes ViewModel.SetFileParams to it, so prepared file data ends
        /// up in the view model; OnDestroyView removes that subscription.
        /// </summary>
        public event Action<FileParams> OnSaveFileData;

        /// <summary>
        /// The order matters here: views are looked up first, then the menu is wired, then bindings
        /// are declared and applied, and only after that are the text span and event subscriptions
        /// set up. Each later step relies on fields that an earlier step filled in.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The as-cast to MainActivity is used throughout the fragment without a null check, so
            // hosting it in any other activity would throw a NullReferenceException.
            base.OnCreateView(inflater, container, savedInstanceState);
            (Activity as MainActivity).IsTabBarVisible = true;

            // Inflating through MvvmCross with a null root lets the layout's own bindings attach
            // to this fragment's binding context. The returned view is what the fragment displays.
            View view = this.BindingInflate(Resource.Layout.widget_fragment_dashboard, null);

            addIdeaLikeTapToSpeechFab = view.FindViewById<FloatingActionButton>(Resource.Id.fabAddAcIdeaByDictaphone);
            addIdeaFromCameraFab = view.FindViewById<FloatingActionButton>(Resource.Id.fabAddAcIdeaByCamera);
            addIdeaFromVideoFab = view.FindViewById<FloatingActionButton>(Resource.Id.fabAddAcIdeaByVideoCamera);
            addIdeaFromGalleryFab = view.FindViewById<FloatingActionButton>(Resource.Id.fabAddAcIdeaByGallery);
            addIdeaFromAtherFilesFab = view.FindViewById<FloatingActionButton>(Resource.Id.fabAddAcIdeaByFileExplorer);
            addIdeaWithTextFab = view.FindViewById<FloatingActionButton>(Resource.Id.fabAddAcIdeaWithText);
            addIdeaFab = view.FindViewById<FloatingActionButton>(Resource.Id.addAcFAB);
            fabBGLayout = view.FindViewById<View>(Resource.Id.addActivity_fab_bgLayout); 
            addIdeaMessage = view.FindViewById<TextView>(Resource.Id.addDraftMessage);
            cameraDialog = view.FindViewById<DialogCameraView>(Resource.Id.dialogCameraView);
            microphoneDialog = view.FindViewById<MicrophoneWidget>(Resource.Id.microphoneWidget);

            // Must come after the FindViewById calls above, because it subscribes handlers to
            // those button fields and hides the main button until the rest of the setup is done.
            SetupFloatingMenu();

            RelativeLayout profileLayout = view.FindViewById<RelativeLayout>(Resource.Id.dashboardProfileContainer);
            // The main add button is passed to the profile widget, and the widget is marked to
            // keep the tab bar shown and to use its row arrangement.
            mUserProfile = this.AddUserProfileWidget(profileLayout, this, addIdeaFab);
            mUserProfile.TabBarShouldBePresented = true;
            mUserProfile.IsRow = true;

            progressIndicator = view.FindViewById<ProgressBar>(Resource.Id.circularProgressView);
            mRefresh = view.FindViewById<MvvmCross.DroidX.MvxSwipeRefreshLayout>(Resource.Id.Dashboard_pullToRefresh);
            var onlyIdeasInThisChallengeStatusPanel = view.FindViewById<LinearLayout>(Resource.Id.onlyIdeasInThisChallengeStatusPanel);
            var ideasInThisChallengeAreWithoutUserSuggestionStatusPanel = view.FindViewById<LinearLayout>(Resource.Id.ideasInThisChallengeAreWithoutUserSuggestionStatusPanel);
            var ideasInThisChallengeAreWithoutUserVoteStatusPanel = view.FindViewById<LinearLayout>(Resource.Id.ideasInThisChallengeAreWithoutUserVoteStatusPanel);
            var ideasAreImportantStatusPanel = view.FindViewById<LinearLayout>(Resource.Id.ideasAreImportantStatusPanel);
            var NewIdeasAvailableStatusPanel = view.FindViewById<LinearLayout>(Resource.Id.NewIdeasAvailableStatusPanel);
            avatarGoldContributor = view.FindViewById<AvatarView>(Resource.Id.avatarGoldContributor);
            avatarSilverContributor = view.FindViewById<AvatarView>(Resource.Id.avatarSilverContributor);
            avatarBronzeContributor = view.FindViewById<AvatarView>(Resource.Id.avatarBronzeContributor);
            var labelCompletedChallengeTitle = view.FindViewById<TextView>(Resource.Id.labelCompletedChallengeTitle);
            var labelOnlyIdeasInThisChallenge = view.FindViewById<TextView>(Resource.Id.labelOnlyIdeasInThisChallenge);
            var labelIdeasInThisChallengeAreWithoutUserSuggestion = view.FindViewById<TextView>(Resource.Id.labelIdeasInThisChallengeAreWithoutUserSuggestion);
            var labelIdeasInThisChallengeAreWithoutUserVote = view.FindViewById<TextView>(Resource.Id.labelIdeasInThisChallengeAreWithoutUserVote);
            var labelIdeasAreImportant = view.FindViewById<TextView>(Resource.Id.labelIdeasAreImportant);
            var labelIsNewVersionAvailable = view.FindViewById<TextView>(Resource.Id.labelIsNewVersionAvailable);
            var labelCountChallengesAvailableToJoin = view.FindViewById<TextView>(Resource.Id.labelCountChallengesAvailableToJoin);
            var labelChallengesAvailableToJoin = view.FindViewById<TextView>(Resource.Id.labelChallengesAvailableToJoin);
            var topContributorGold = view.FindViewById<ExtendedPopupTextView>(Resource.Id.topContributorGold);
            topContributorGold.UserProfileWidget = this.mUserProfile;
            var topContributorSilver = view.FindViewById<ExtendedPopupTextView>(Resource.Id.topContributorSilver);
            topContributorSilver.UserProfileWidget = this.mUserProfile;
            var topContributorBronze = view.FindViewById<ExtendedPopupTextView>(Resource.Id.topContributorBronze);
            topContributorBronze.UserProfileWidget = this.mUserProfile;
            var statusBarsLayout = view.FindViewById<LinearLayout>(Resource.Id.userStatusDashboardProgressTrack);
            var totalIdeasCount = view.FindViewById<TextView>(Resource.Id.totalIdeasCount);
            var totalIdeasCountInLabel = view.FindViewById<TextView>(Resource.Id.totalIdeasCountInLabel);
            tvCheckoutTutorial = view.FindViewById<TextView>(Resource.Id.tvCheckoutTutorial);
            var ivLeftCone = view.FindViewById<ImageView>(Resource.Id.ivLeftCone);
            var ivRightConeInverted = view.FindViewById<ImageView>(Resource.Id.ivRightConeInverted);
            var statisticLabel = view.FindViewById<TextView>(Resource.Id.labelStatistic);
            var statisticWidget = view.FindViewById<PersonalAnalyticWidget>(Resource.Id.statisticWidget);
            // The chart is prepared before the StatisticInfo binding below is applied, so the
            // first analytics value already has a configured chart to draw into.
            statisticWidget.SetupChart();
            // Both cones load the same animation resource but get separate instances with
            // different durations, 750 ms and 8290 ms, so they move at different speeds.
            var LoadingBar_AnimationRight = AnimationUtils.LoadAnimation(Activity, Resource.Animation.MyAnimation1);
            LoadingBar_AnimationRight.Duration = 750;
            var LoadingBar_AnimationLeft = AnimationUtils.LoadAnimation(Activity, Resource.Animation.MyAnimation1);
            LoadingBar_AnimationLeft.Duration = 8290;
            ivLeftCone.StartAnimation(LoadingBar_AnimationLeft);
            ivRightConeInverted.StartAnimation(LoadingBar_AnimationRight);

            // The pull distance needed to trigger a refresh comes from MainActivity, so every
            // screen the activity hosts can share one swipe threshold.
            mRefresh.SetDistanceToTriggerSync((int)(Activity as MainActivity).GetSwipeToRefreshDistanceInDp());

            // Nothing declared on this set takes effect until set.Apply() is called below. Each
            // contributor (gold, silver, bronze) feeds image path, user id and full name into its
            // avatar and into its text view.
            var set = this.CreateBindingSet<FragmentDashboardView, DashboardViewModel>();
            set.Bind(avatarGoldContributor).For(v => v.ImagePath).To(vm => vm.GoldContributor.ProfileImageUrl);
            set.Bind(avatarSilverContributor).For(v => v.ImagePath).To(vm => vm.SilverContributor.ProfileImageUrl);
            set.Bind(avatarBronzeContributor).For(v => v.ImagePath).To(vm => vm.BronzeContributor.ProfileImageUrl);
            set.Bind(mRefresh).For(v => v.RefreshCommand).To(vm => vm.RefreshCommand);
            set.Bind(avatarGoldContributor).For(v => v.UserId).To(vm => vm.GoldContributor.UserId);
            set.Bind(avatarSilverContributor).For(v => v.UserId).To(vm => vm.SilverContributor.UserId);
            set.Bind(avatarBronzeContributor).For(v => v.UserId).To(vm => vm.BronzeContributor.UserId);
            set.Bind(avatarGoldContributor).For(v => v.FullName).To(vm => vm.GoldContributor.FullName);
            set.Bind(avatarSilverContributor).For(v => v.FullName).To(vm => vm.SilverContributor.FullName);
            set.Bind(avatarBronzeContributor).For(v => v.FullName).To(vm => vm.BronzeContributor.FullName);
            avatarGoldContributor.UserProfileWidget = this.mUserProfile;
            avatarSilverContributor.UserProfileWidget = this.mUserProfile;
            avatarBronzeContributor.UserProfileWidget = this.mUserProfile;
            set.Bind(topContributorGold).For(v => v.Text).To(vm => vm.GoldContributor.FullName);
            set.Bind(topContributorGold).For(v => v.UserId).To(vm => vm.GoldContributor.UserId);

            set.Bind(topContributorSilver).For(v => v.Text).To(vm => vm.SilverContributor.FullName);
            set.Bind(topContributorSilver).For(v => v.UserId).To(vm => vm.SilverContributor.UserId);

            set.Bind(topContributorBronze).For(v => v.Text).To(vm => vm.BronzeContributor.FullName);
            set.Bind(topContributorBronze).For(v => v.UserId).To(vm => vm.BronzeContributor.UserId);
            // Each status panel's visibility follows one count through
            // IntToVisibilityGoneConverter. The same count is also shown as plain text in one
            // label and as formatted text in another label, through
            // PersonalAnalyticsCountToSpannableStringConverter with a per-label text-type
            // parameter.
            set.Bind(ideasInThisChallengeAreWithoutUserSuggestionStatusPanel).For(v => v.Visibility).To(vm => vm.AnalyticsInformation.CountOfchallengeWithoutUserIdeas).WithConversion(new IntToVisibilityGoneConverter());
            set.Bind(ideasInThisChallengeAreWithoutUserVoteStatusPanel).For(v => v.Visibility).To(vm => vm.AnalyticsInformation.CountOfchallengeWithoutUserSuggestion).WithConversion(new IntToVisibilityGoneConverter());
            set.Bind(onlyIdeasInThisChallengeStatusPanel).For(v => v.Visibility).To(vm => vm.AnalyticsInformation.CountOfchallengeWithoutUserVote).WithConversion(new IntToVisibilityGoneConverter());
            set.Bind(ideasAreImportantStatusPanel).For(v => v.Visibility).To(vm => vm.CountChallengesAvailableToJoin).WithConversion(new IntToVisibilityGoneConverter());
            set.Bind(labelCompletedChallengeTitle).For(v => v.Text).To(vm => vm.AnalyticsInformation.CountOfchallengeWithoutUserIdeas);
            set.Bind(labelOnlyIdeasInThisChallenge).For(v => v.TextFormatted).To(vm => vm.AnalyticsInformation.CountOfchallengeWithoutUserIdeas).WithConversion<PersonalAnalyticsCountToSpannableStringConverter>(DashboardAnalyticToAttributetTextType.YourChallenges);
            set.Bind(labelIdeasInThisChallengeAreWithoutUserSuggestion).For(v => v.Text).To(vm => vm.AnalyticsInformation.CountOfchallengeWithoutUserSuggestion);
            set.Bind(labelIdeasInThisChallengeAreWithoutUserVote).For(v => v.TextFormatted).To(vm => vm.AnalyticsInformation.CountOfchallengeWithoutUserSuggestion).WithConversion<PersonalAnalyticsCountToSpannableStringConverter>(DashboardAnalyticToAttributetTextType.YourChallengesWithoutSuggestion);
            set.Bind(labelIdeasAreImportant).For(v => v.Text).To(vm => vm.AnalyticsInformation.CountOfchallengeWithoutUserVote);
            set.Bind(labelIsNewVersionAvailable).For(v => v.TextFormatted).To(vm => vm.AnalyticsInformation.CountOfchallengeWithoutUserVote).WithConversion<PersonalAnalyticsCountToSpannableStringConverter>(DashboardAnalyticToAttributetTextType.InThisChallengesWithoutVote);
            set.Bind(labelCountChallengesAvailableToJoin).For(v => v.Text).To(vm => vm.CountChallengesAvailableToJoin);
            set.Bind(labelChallengesAvailableToJoin).For(v => v.TextFormatted).To(vm => vm.CountChallengesAvailableToJoin).WithConversion<PersonalAnalyticsCountToSpannableStringConverter>(DashboardAnalyticToAttributetTextType.ChallengesAreIneed);
            // Tapping a panel runs FilterChallenges with a fixed FilterModel built once at binding
            // time. The three panels pass the short values 3, 2 and 1, the fourth passes an empty
            // list with ProjectAccessTypes.All, and the urgent-status bar passes
            // ProjectStatusFilter.Urgent.
            set.Bind(onlyIdeasInThisChallengeStatusPanel).For("Click").To(vm => vm.FilterChallenges).CommandParameter(new FilterModel(new List<short>() { 3 }, new List<RelatedToMeFilter>()));
            set.Bind(ideasInThisChallengeAreWithoutUserSuggestionStatusPanel).For("Click").To(vm => vm.FilterChallenges).CommandParameter(new FilterModel(new List<short>() { 2 }, new List<RelatedToMeFilter>()));
            set.Bind(ideasInThisChallengeAreWithoutUserVoteStatusPanel).For("Click").To(vm => vm.FilterChallenges).CommandParameter(new FilterModel(new List<short>() { 1 }, new List<RelatedToMeFilter>()));
            set.Bind(ideasAreImportantStatusPanel).For("Click").To(vm => vm.FilterChallenges).CommandParameter(new FilterModel(new List<short>() { }, ProjectAccessTypes.All));
            // The urgent-challenges count drives the visibility of the status bar layout, the
            // formatted label beneath it and the plain total shown in totalIdeasCount.
            set.Bind(statusBarsLayout).For(v => v.Visibility).To(vm => vm.CountOfUrgentChallenges).WithConversion(new IntToVisibilityGoneConverter());
            set.Bind(totalIdeasCountInLabel).For(v => v.TextFormatted).To(vm => vm.CountOfUrgentChallenges).WithConversion<PersonalAnalyticsCountToSpannableStringConverter>(DashboardAnalyticToAttributetTextType.NewIdeasAvailable);
            set.Bind(statusBarsLayout).For(v => v.Visibility).To(vm => vm.CountOfUrgentChallenges).WithConversion(new IntToVisibilityGoneConverter());
            set.Bind(statusBarsLayout).For("Click").To(vm => vm.FilterChallenges).CommandParameter(new FilterModel(new List<short>(), new List<ProjectStatusFilter>() { ProjectStatusFilter.Urgent }));
            set.Bind(totalIdeasCount).For(v => v.Text).To(vm => vm.CountOfUrgentChallenges);
            // Both the tutorial link and the statistic label open the tutorial video. The link is
            // hidden through the inverse converter, so it disappears when NeedShowTutorialVideo is
            // false.
            set.Bind(tvCheckoutTutorial).For("Click").To(vm => vm.ViewTutorialVideo);
            set.Bind(statisticLabel).For("Click").To(vm => vm.ViewTutorialVideo);
            set.Bind(tvCheckoutTutorial).For("Hidden").To(vm => vm.NeedShowTutorialVideo).WithConversion<InverseValueBooleanConverter>();
            // The whole AnalyticsInformation object goes to the chart widget, while a tap on its
            // total label runs FilterChallenges with empty filter lists.
            set.Bind(statisticWidget).For("StatisticInfo").To(vm => vm.AnalyticsInformation);
            set.Bind(statisticWidget.TotalCountLabel).For("Click").To(vm => vm.FilterChallenges).CommandParameter(new FilterModel(new List<short>(), new List<RelatedToMeFilter>()));
            // Whether this panel is hidden depends on the TopContributors value, passed through
            // TopContributorsNullToBoolConverter.
            set.Bind(NewIdeasAvailableStatusPanel).For("Hidden").To(vm => vm.TopContributors).WithConversion<TopContributorsNullToBoolConverter>();

            // Activates every binding declared on the set above.
            set.Apply();

            // Runs after the bindings so the span is built from the tutorial text the layout
            // supplied.
            ConfigureViews();

            // SetupFloatingMenu hid the main button; it is shown again only now that the bindings
            // and views are configured.
            addIdeaFab.Visibility = ViewStates.Visible;

            // The progress handler is subscribed only when the layout has a progress bar.
            // SetProgress checks for null again because OnResume calls it directly.
            if (progressIndicator != null)
            {
                (Activity as MainActivity).InitialSyncState.SyncProgressChanged += SetProgress;
            }

            // Lets the view model tell the fragment when a pull-to-refresh has finished, so the
            // refresh spinner can be stopped.
            ViewModel.OnPullToRefreshCompleted += ViewModel_OnPullToRefreshCompleted;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Progress events that arrived while the fragment was not visible may have been
            // missed, so the bar is synced with the current LoadingProgress whenever the fragment
            // resumes.
            SetProgress((Activity as MainActivity).InitialSyncState.LoadingProgress);
        }

        /// <summary>
        /// Converts a fractional progress value to the bar's integer scale by multiplying by 100
        /// and truncating. For example, 0.42 gives 42 and 0.999 gives 99. Does nothing when the
        /// layout has no progress bar.
        /// </summary>
        public void SetProgress(float progress)
        {
            if (progressIndicator != null)
                progressIndicator.Progress = (int)(progress * 100);
        }

        /// <summary>
        /// Undoes the subscriptions made in OnCreateView and SetupFloatingMenu. A new view created
        /// later subscribes again, so removing them here keeps the handlers from being attached
        /// twice.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ViewModel.OnPullToRefreshCompleted -= ViewModel_OnPullToRefreshCompleted;
            (Activity as MainActivity).InitialSyncState.SyncProgressChanged -= SetProgress;

            // Five of the menu buttons are made visible again before their click handlers are
            // detached.
            addIdeaWithTextFab.Visibility = ViewStates.Visible;
            addIdeaFromGalleryFab.Visibility = ViewStates.Visible;
            addIdeaFromAtherFilesFab.Visibility = ViewStates.Visible;
            addIdeaFromCameraFab.Visibility = ViewStates.Visible;
            addIdeaFromVideoFab.Visibility = ViewStates.Visible;

            // Each handler is removed by the same method group it was added with in
            // SetupFloatingMenu, which is what lets -= find and remove it.
            addIdeaFab.Click -= FabAddIdea_Click;
            addIdeaWithTextFab.Click -= FabAddIdeaWithText_Click;
            addIdeaFromGalleryFab.Click -= FabAddIdeaFromGallery_Click;
            addIdeaFromAtherFilesFab.Click -= FabAddIdeaFromAtherFiles_Click;
            addIdeaFromVideoFab.Click -= FabAddIdeaFromVideo_Click;
            addIdeaFromCameraFab.Click -= FabAddIdeaFromCamera_Click;
            addIdeaLikeTapToSpeechFab.Touch -= FabAddIdeaLikeTapToSpeech_Touch;

            // Detaches the view model from file results.
            OnSaveFileData -= ViewModel.SetFileParams;
        }

        /// <summary>
        /// Resolves the dialog service from the MvvmCross IoC container. It resets the static open
        /// flag, hides the main button and attaches all menu handlers, so it needs both the button
        /// fields and the ViewModel to be set.
        /// </summary>
        private void SetupFloatingMenu()
        {
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            // The static flag may still be true from an earlier view or instance, so it is cleared
            // to match a freshly inflated, closed menu.
            isFabOpen = false;

            addIdeaFab.Visibility = ViewStates.Gone;

            addIdeaFab.Click += FabAddIdea_Click;
            addIdeaWithTextFab.Click += FabAddIdeaWithText_Click;
            addIdeaFromGalleryFab.Click += FabAddIdeaFromGallery_Click;
            addIdeaFromAtherFilesFab.Click += FabAddIdeaFromAtherFiles_Click;
            addIdeaFromVideoFab.Click += FabAddIdeaFromVideo_Click;
            addIdeaFromCameraFab.Click += FabAddIdeaFromCamera_Click;
            // The voice button uses Touch rather than Click, so its handler has to filter motion
            // events itself.
            addIdeaLikeTapToSpeechFab.Touch += FabAddIdeaLikeTapToSpeech_Touch;

            // Tapping the dimmed background behind the open menu closes the menu.
            fabBGLayout.Click += (o, e) => { CloseFabMenu(); };
            // Links file results to the view model. The handlers read OnSaveFileData when they
            // run, so they see this subscription.
            OnSaveFileData += ViewModel.SetFileParams;
        }
        /// <summary>
        /// Stops the pull-to-refresh spinner once the view model reports that the refresh is done.
        /// </summary>
        private void ViewModel_OnPullToRefreshCompleted()
        {
            mRefresh.Refreshing = false;
        }

        /// <summary>
        /// Recolors part of the tutorial text taken from the layout. The text must be at least 23
        /// characters long, because SetSpan rejects an end index past the string length.
        /// </summary>
        private void ConfigureViews()
        {
            string fullText = tvCheckoutTutorial.Text;
            var foregroundSpanWordForBuild = new SpannableString(fullText);
            // Start 14 and end 23 with ExclusiveExclusive color the characters at indices 14
            // through 22, which is nine characters, and text typed at either edge of the span
            // later is not colored.
            foregroundSpanWordForBuild.SetSpan(new ForegroundColorSpan(new Android.Graphics.Color(40, 147, 216)), 14, 23, SpanTypes.ExclusiveExclusive);
            tvCheckoutTutorial.TextFormatted = foregroundSpanWordForBuild;
        }

        /// <summary>
        /// Toggles the menu according to the static flag: a closed menu opens, and an open one
        /// closes.
        /// </summary>
        private void FabAddIdea_Click(object sender, EventArgs e)
        {
            if (!isFabOpen)
            {
                ShowFabMenu();
            }
            else
            {
                CloseFabMenu();
            }
        }

        /// <summary>
        /// Closes the menu, starts a new draft and offers two choices in an action sheet.
        /// </summary>
        private void FabAddIdeaFromGallery_Click(object sender, EventArgs e)
        {
            CloseFabMenu();
            ViewModel.NewDraftIdea = new DraftIdeaListItemModel();

            // Each key is an option label given to the dialog service, and its async action picks
            // a file and prepares it either as a side attachment or as a cover image. Only the
            // cover choice limits the picker to images.
            Dictionary<string, Action> dictArrao = new Dictionary<string, Action>
            {
                { "AS ATTACHMENT", async () => {var file = await FileProcessManager.SelectFile("Pick a file");
                                        await file.PrepareFileParams(this.OnSaveFileData, AttachingMode.Side);} },
                { "AS COVER", async () => {var file = await FileProcessManager.SelectFile("Select picture", FilePickerFileType.Images);
                                           await file.PrepareFileParams(this.OnSaveFileData, AttachingMode.Cover);} }
            };
            _dialogService.ActionSheet(dictArrao, "Add media file");
        }

        /// <summary>
        /// Because this handler awaits the picker and the file preparation, the menu closes only
        /// after both have completed.
        /// </summary>
        private async void FabAddIdeaFromAtherFiles_Click(object sender, EventArgs e)
        {
            ViewModel.NewDraftIdea = new DraftIdeaListItemModel();

            var file = await FileProcessManager.SelectFile("Pick a file");
            await file.PrepareFileParams(this.OnSaveFileData, AttachingMode.Side);
            CloseFabMenu();
        }

        /// <summary>
        /// Video capture goes ahead only when the general permission check returns true. Otherwise
        /// the handler only closes the menu.
        /// </summary>
        private void FabAddIdeaFromVideo_Click(object sender, EventArgs e)
        {
            var isNeededRequest = FileProcessManager.RequestPermissionsIfNeeded(this.Activity);
            if(isNeededRequest == true)
            {
                ExecuteVideoAction();
            }
            CloseFabMenu();
        }

        /// <summary>
        /// A second check covers sound recording. When it passes, the camera overlay gets this
        /// fragment and the main add button, and that button and the tab bar are hidden while the
        /// overlay is shown.
        /// </summary>
        private void ExecuteVideoAction()
        {
            var isNeededSoundRequest = FileProcessManager.RequestPermissionsIfNeededForSound(this.Activity);
            if(isNeededSoundRequest == true)
            {
                cameraDialog.ParentFragment = this;
                addIdeaFab.Visibility = ViewStates.Gone;
                cameraDialog.AddButton = addIdeaFab;
                (Activity as MainActivity).IsTabBarVisible = false;

                // Starts the camera with a new draft idea in Draft status and the Iterate phase.
                // The trailing string is passed through as it stands.
                cameraDialog.SetupCamera(null, null, null, new DraftIdeaListItemModel() { Status = IdeaStatuses.Draft, }, null, ChallengePhases.Iterate, null, "DashboardViewModel");
                cameraDialog.Visibility = ViewStates.Visible;
            }
            CloseFabMenu();
        }

        /// <summary>
        /// Like the gallery handler, but each option takes a new photo through
        /// MediaPicker.CapturePhotoAsync, and the menu closes as soon as the sheet has been
        /// requested.
        /// </summary>
        private void FabAddIdeaFromCamera_Click(object sender, EventArgs e)
        {
            ViewModel.NewDraftIdea = new DraftIdeaListItemModel();

            Dictionary<string, Action> dictArrao = new Dictionary<string, Action>
            {
                { "AS ATTACHMENT", async () => {var file = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions() { Title = "Take a picture" });
                                                await file.PrepareFileParams(this.OnSaveFileData, AttachingMode.Side);} },
                { "AS COVER", async () => {var file = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions() { Title = "Take a picture" });
                                           await file.PrepareFileParams(this.OnSaveFileData, AttachingMode.Cover);} }
            };
            _dialogService.ActionSheet(dictArrao, "Add Photo");
            CloseFabMenu();
        }

        /// <summary>
        /// Creating an idea from text needs no file. It opens the add-idea view with a new
        /// ChallengeIdea in Draft status.
        /// </summary>
        private void FabAddIdeaWithText_Click(object sender, EventArgs e)
        {
            CloseFabMenu();
            ViewModel.ShowAddIdeaInfoViewCommand.Execute(new ChallengeIdea() { Status = ChallengeIdeaStatus.Draft });
        }

        /// <summary>
        /// Reacts only to the Up action, so one tap handles the voice flow once when the finger is
        /// lifted rather than on every Down or Move event.
        /// </summary>
        private void FabAddIdeaLikeTapToSpeech_Touch(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action != MotionEventActions.Up)
                return;
            // When sound permission is granted, the microphone overlay is set up in the same way
            // as the camera overlay. It gets this fragment and the add button, and the add button
            // and the tab bar are hidden.
            var isNeededSoundRequest = FileProcessManager.RequestPermissionsIfNeededForSound(this.Activity);
            if (isNeededSoundRequest == true)
            {
                microphoneDialog.ParentFragment = this;
                addIdeaFab.Visibility = ViewStates.Gone;
                microphoneDialog.AddButton = addIdeaFab;
                (Activity as MainActivity).IsTabBarVisible = false;

                microphoneDialog.SetupMic(null, null, null, new DraftIdeaListItemModel() { Status = IdeaStatuses.Draft }, ChallengePhases.Iterate, null, "DashboardViewModel");
                microphoneDialog.Visibility = ViewStates.Visible;
            }
            CloseFabMenu();
        }
        /// <summary>
        /// Sets the flag first, then shows the menu buttons, the background and the message. It
        /// rotates the main button by 135 degrees, swaps its icon and fades the background in.
        /// </summary>
        private void ShowFabMenu()
        {
            isFabOpen = true;

            addIdeaWithTextFab.Visibility = ViewStates.Visible;
            addIdeaFromGalleryFab.Visibility = ViewStates.Visible;
            addIdeaFromAtherFilesFab.Visibility = ViewStates.Visible;
            addIdeaFromCameraFab.Visibility = ViewStates.Visible;
            addIdeaFromVideoFab.Visibility = ViewStates.Visible;
            addIdeaLikeTapToSpeechFab.Visibility = ViewStates.Visible;
            fabBGLayout.Visibility = ViewStates.Visible;
            addIdeaMessage.Visibility = ViewStates.Visible;

            addIdeaFab.Animate().Rotation(135);
            addIdeaFab.SetImageResource(Resource.Drawable.ic_add_idea_close);
            fabBGLayout.Animate().Alpha(1);

            // A negative Y translation moves each button upward by its own dimension, which
            // spreads them into a column above the main button. The rotation back to 0 reverses
            // the 90 degrees that CloseFabMenu leaves them at.
            addIdeaWithTextFab.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.add_ac_idea_offset_height_to_text)).Rotation(0);
            addIdeaFromGalleryFab.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.add_ac_idea_offset_height_from_gallery)).Rotation(0);
            addIdeaFromAtherFilesFab.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.add_ac_idea_offset_height_from_another_files)).Rotation(0);
            addIdeaFromCameraFab.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.add_ac_idea_offset_height_from_phona)).Rotation(0);
            addIdeaFromVideoFab.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.add_ac_idea_offset_height_from_speech)).Rotation(0);
            addIdeaLikeTapToSpeechFab.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.add_ac_idea_offset_height_from_list)).Rotation(0);
        }

        /// <summary>
        /// Clears the flag, turns the main button back to 0 degrees with the add icon, fades the
        /// background out and slides every menu button back to its start point while turning it to
        /// 90 degrees.
        /// </summary>
        private void CloseFabMenu()
        {
            isFabOpen = false;

            addIdeaFab.Animate().Rotation(0);
            addIdeaFab.SetImageResource(Resource.Drawable.addIdea);
            fabBGLayout.Animate().Alpha(0);

            addIdeaWithTextFab.Animate().TranslationY(0).Rotation(90);
            addIdeaFromGalleryFab.Animate().TranslationY(0).Rotation(90);
            addIdeaFromAtherFilesFab.Animate().TranslationY(0).Rotation(90);
            addIdeaFromCameraFab.Animate().TranslationY(0).Rotation(90);
            addIdeaFromVideoFab.Animate().TranslationY(0).Rotation(90);
            // Only the last button's animator gets the listener. When that animation ends, the
            // listener sets the background and all six menu buttons to Gone.
            addIdeaLikeTapToSpeechFab.Animate().TranslationY(0).Rotation(90).SetListener(new FabAnimatorListener(fabBGLayout,
                                                                                                                 addIdeaWithTextFab,
                                                                                                                 addIdeaFromGalleryFab,
                                                                                                                 addIdeaFromAtherFilesFab,
                                                                                                                 addIdeaFromCameraFab,
                                                                                                                 addIdeaFromVideoFab,
                                                                                                                addIdeaLikeTapToSpeechFab));

            // The buttons and message become Invisible at once, still holding their layout space,
            // and become Gone when the listener runs.
            addIdeaWithTextFab.Visibility = ViewStates.Invisible;
            addIdeaFromGalleryFab.Visibility = ViewStates.Invisible;
            addIdeaFromAtherFilesFab.Visibility = ViewStates.Invisible;
            addIdeaFromCameraFab.Visibility = ViewStates.Invisible;
            addIdeaFromVideoFab.Visibility = ViewStates.Invisible;
            addIdeaLikeTapToSpeechFab.Visibility = ViewStates.Invisible;
            addIdeaMessage.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Finishes the close: when an animation ends, it removes the given views from the layout.
        /// </summary>
        private class FabAnimatorListener : Java.Lang.Object, Android.Animation.Animator.IAnimatorListener
        {
            private View[] viewsToHide;

            public FabAnimatorListener(params View[] viewsToHide)
            {
                this.viewsToHide = viewsToHide;
            }

            public void OnAnimationCancel(Android.Animation.Animator animation) { }

            public void OnAnimationEnd(Android.Animation.Animator animation)
            {
                // Checks the static flag at the moment the animation ends, so if the menu was
                // opened again before then, the views stay in place.
                if (!FragmentDashboardView.isFabOpen)
                {
                    foreach (View view in viewsToHide)
                    {
                        view.Visibility = ViewStates.Gone;
                    }
                }
            }

            public void OnAnimationRepeat(Android.Animation.Animator animation) { }

            public void OnAnimationStart(Android.Animation.Animator animation) { }
        }
    }
}
