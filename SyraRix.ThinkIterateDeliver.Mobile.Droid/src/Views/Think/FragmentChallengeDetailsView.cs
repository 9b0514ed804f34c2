/*
 * Shows one challenge's details screen on Android. It holds a collapsing header, stage tabs, a
 * filterable list of ideas or suggestions, a zero-state panel and a floating "add" menu.
 * OnCreateView inflates the layout and caches its views, wires click and scroll handlers, and
 * binds them to ChallengeDetailsViewModel through one MvvmCross binding set. The view model
 * reports back through OnHeaderLoaded, OnDroidNavigate and the file-data event, and a
 * CollapseLayoutMessage from the messenger changes the app bar's scroll behaviour. The floating
 * menu's buttons lead to text, file, photo, video or speech capture, and each result is handed
 * back to the view model. OnDestroyView removes the handlers that OnCreateView and
 * SetupFloatingMenu added.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Telecom;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using AndroidX.ViewPager.Widget;
using FFImageLoading.Cross;
using Google.Android.Material.AppBar;
using Google.Android.Material.FloatingActionButton;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using static SyraRix.ThinkIterateDeliver.Mobile.Core.PubSub.LocalMessagingService;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using Xamarin.Essentials;
using File = Java.IO.File;
using GBitmap = Android.Graphics.Bitmap;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think
{
    /// <summary>
    /// Registered with the Java runtime under this name. MvvmCross shows it inside the
    /// MainViewModel host's content_frame with the given enter animation, and adds it to the back
    /// stack so Back returns to the previous screen.
    /// </summary>
    [Register("FragmentChallengeDetailsView")]
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.content_frame,
        EnterAnimation = Resource.Animation.melon_to_toschedule,
        AddToBackStack = true
    )]
    public class FragmentChallengeDetailsView : TIDGenericBaseMvxFragment
    <ChallengeDetailsViewModel, ChallengeDetailNavigationParameter>, View.IOnClickListener
    {
        #region Cache

        /// <summary>
        /// Info/snackbar view added in OnCreateView; its snackbar action re-runs
        /// RefreshChallengeCommand.
        /// </summary>
        private FragmentInfoView infoView;
        /// <summary>
        /// Profile widget placed in the userProfileNewRequest row. The same instance is given to
        /// the list adapter, so rows and header share it.
        /// </summary>
        private FragmentUserProfileWidget vUserProfile;
        private IMvxMessenger _messenger;
        private ChallengeTabBar challengeTabBar;
        /// <summary>
        /// Sink for picked or captured files. FileProcessManager.PrepareFileParams raises it, and
        /// SetupFloatingMenu routes it to ViewModel.SetFileData.
        /// </summary>
        private event Action<FileParams> OnSaveFileData;
        /// <summary>
        /// Kept in a field so the CollapseLayoutMessage subscription stays reachable while the
        /// fragment lives.
        /// </summary>
        private MvxSubscriptionToken _messageResponceToken;
        /// <summary>
        /// Sort popup anchored to the filter icon. It is built once per view and both the icon and
        /// the filter label open it.
        /// </summary>
        private PopupMenu f_menu;
        private bool isFirstTimeOpen;
        private ImageView ivApplyFilters;
        private TextView tvActiveFilter;
        /// <summary>
        /// True whenever the app bar has any vertical offset. It is read in OnCreateView to restore
        /// the expanded or collapsed state without animation.
        /// </summary>
        private bool _isAppBarCollapsed;
        private Toolbar toolbar;
        private AppBarLayout appbar;
        private IDialogService _dialogService;
        private ImageView ivZeroStateIcon;
        private View vChatBadge;

        /// <summary>
        /// Static, so every instance of this fragment shares it. The nested FabAnimatorListener
        /// reads it directly. OnCreateView resets it to false so a value left by an earlier view
        /// cannot start the menu as open.
        /// </summary>
        private static bool isFabOpen = false;
        private FloatingActionButton fabAddIdeaLikeTapToSpeech;
        private FloatingActionButton fabAddIdeaFromCamera;
        private FloatingActionButton fabAddIdeaFromVideo;
        private FloatingActionButton fabAddIdeaFromAtherFiles;
        private FloatingActionButton fabAddIdeaFromGallery;
        private FloatingActionButton fabAddIdeaWithText;
        private FloatingActionButton fabAddIdea;
        private View bgFabMenu;
        private DialogCameraView vCameraDialog;
        private MicrophoneWidget vMicWidget;
        /// <summary>
        /// Blank item carrying only the challenge id. The file, camera and speech handlers create
        /// it before a new idea or suggestion is captured.
        /// </summary>
        private GenericChallengeItem _newIdeaOrSuggestionItem;

        private IImageFileService imageFileService;
        /// <summary>
        /// Backing value for ZeroStateDrawableId, fed by the binding to CurrentTabPhase.
        /// </summary>
        private ChallengePhases _zeroStateDrawableId;

        /// <summary>
        /// Do not move it in MVVM because it needs an access to Activity to call it
        /// </summary>
        public ChallengePhases ZeroStateDrawableId
        {
            // Getter returns the last phase pushed by the binding.
            get => _zeroStateDrawableId;
            set
            {
                // Store first, then redraw. ivZeroStateIcon must already be found, which holds
                // because the binding set is applied after the view lookups.
                _zeroStateDrawableId = value;
                UpdateBindings(_zeroStateDrawableId);
            }
        }

        /// <summary>
        /// Picks the zero-state icon for the phase. Review and the fourth stage show the eye icon
        /// instead when the view model reports a hidden stage. None leaves the current image as it
        /// is, and any other phase passes resource id 0 instead of a drawable.
        /// </summary>
        private void UpdateBindings(ChallengePhases phase)
        {
            switch (phase)
            {
                case ChallengePhases.UnderThink:
                    ivZeroStateIcon.SetImageResource(Resource.Drawable.think_filled);
                    break;
                case ChallengePhases.UnderReview:
                    ivZeroStateIcon.SetImageResource(ViewModel.IsHiddenStageEnabled ? Resource.Drawable.eye : Resource.Drawable.review);
                    break;
                case ChallengePhases.Ideation:
                    ivZeroStateIcon.SetImageResource(Resource.Drawable.ideation);
                    break;
                case ChallengePhases.Stage4:
                    ivZeroStateIcon.SetImageResource(ViewModel.IsHiddenStageEnabled ? Resource.Drawable.eye : Resource.Drawable.app_logo);
                    break;
                case ChallengePhases.None:
                    break;
                default:
                    ivZeroStateIcon.SetImageResource(0);
                    break;
            }
        }
        #endregion Cache

        #region Overriden Methods

        public override void OnCreate(Bundle savedInstanceState)
        {
            // Set before base.OnCreate; OnViewCreated sets it back to false once the view exists.
            isFirstTimeOpen = true;
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base view is discarded; the view returned is the one inflated with bindings
            // below.
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with no parent; every view lookup and the return value use this root.
            var ignored = this.BindingInflate(Resource.Layout.challenge_detail_screen, null);
            // Resolved from the MvvmCross container on each view creation, for the
            // collapse-message subscription below.
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            imageFileService = Mvx.IoCProvider.Resolve<IImageFileService>();

            #region Inits
            fabAddIdeaLikeTapToSpeech = ignored.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_like_tap_to_speech);
            fabAddIdeaFromCamera = ignored.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_from_camera);
            fabAddIdeaFromVideo = ignored.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_from_video);
            fabAddIdeaFromGallery = ignored.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_from_gallery);
            fabAddIdeaFromAtherFiles = ignored.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_from_ather_files);
            fabAddIdeaWithText = ignored.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_with_text);
            fabAddIdea = ignored.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea);
            bgFabMenu = ignored.FindViewById<View>(Resource.Id.bg_fab_menu);
            vCameraDialog = ignored.FindViewById<DialogCameraView>(Resource.Id.v_camera_dialog);
            vMicWidget = ignored.FindViewById<MicrophoneWidget>(Resource.Id.micVoiceAnimation);
            // Reset before wiring the menu so the first tap on the main button opens it.
            isFabOpen = false;
            // Must run after every FAB field and bgFabMenu is found, because it attaches handlers
            // to each of them.
            SetupFloatingMenu();

            // View-model events are detached again in OnDestroyView, so each created view
            // subscribes exactly once.
            ViewModel.OnDroidNavigate += ViewModel_OnDroidNavigate;
            ViewModel.OnHeaderLoaded += ViewModel_OnHeaderLoaded;

            var dateCreateChallengeLayout = ignored.FindViewById<LinearLayout>(Resource.Id.llDateCreateActiveDaysLeft);
            var llClosedInfo = ignored.FindViewById<RelativeLayout>(Resource.Id.rlClosed);
            var tvDateChallenge = ignored.FindViewById<TextView>(Resource.Id.tvDateChallenge);
            var tvTimerChallenge = ignored.FindViewById<TextView>(Resource.Id.tvTimerChallenge);
            var tvDescription = ignored.FindViewById<TextView>(Resource.Id.tvDescription);

            var swipeRefreshLayout = ignored.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.swipeRefreshChallengeDetails);

            var btnZeroStateButton = ignored.FindViewById<Button>(Resource.Id.btnZeroStateButton);
            var btnShowResults = ignored.FindViewById<Button>(Resource.Id.btnShowResults);
            ivApplyFilters = ignored.FindViewById<ImageView>(Resource.Id.iv_filter);
            tvActiveFilter = ignored.FindViewById<TextView>(Resource.Id.tvActiveFilter);
            TextView zeroStateTDescription = ignored.FindViewById<TextView>(Resource.Id.description_empty_view_ideas);
            TextView zeroStateTitle = ignored.FindViewById<TextView>(Resource.Id.title_empty_view_ideas);
            RelativeLayout zeroStateLayout = ignored.FindViewById<RelativeLayout>(Resource.Id.layout_empty_view_ideas);
            ivZeroStateIcon = ignored.FindViewById<ImageView>(Resource.Id.icon_empty_view_ideas);
            RelativeLayout errorLayout = ignored.FindViewById<RelativeLayout>(Resource.Id.layout_error);

            var collapsingToolbarLayout = ignored.FindViewById<CollapsingToolbarLayout>(Resource.Id.collapsingToolbar);
            toolbar = ignored.FindViewById<Toolbar>(Resource.Id.mainToolbar);
            appbar = ignored.FindViewById<AppBarLayout>(Resource.Id.appbar);

            var ivChallengeCover = ignored.FindViewById<ImageView>(Resource.Id.ivChallengeCover);
            View vChallengeCoverBg = ignored.FindViewById<View>(Resource.Id.vChallengeCoverBg);
            ImageView ivChallengeImage = ignored.FindViewById<ImageView>(Resource.Id.ivChallengeImage);

            var vStatusLoader = ignored.FindViewById<ProgressBar>(Resource.Id.StatusBarLoader);
            var vNoInformationAvailable = ignored.FindViewById<RelativeLayout>(Resource.Id.vNoInformationAvailable);


            Button btnReloadData = ignored.FindViewById<Button>(Resource.Id.btnReloadData);

            challengeTabBar = ignored.FindViewById<ChallengeTabBar>(Resource.Id.challengeTabBar);
            var llLayoutHidden = ignored.FindViewById<RelativeLayout>(Resource.Id.rlIdeationHidden);
            var tvHiddenDateStart = ignored.FindViewById<TextView>(Resource.Id.tvHiddenDateStart);
            var tvHiddenDateEnd = ignored.FindViewById<TextView>(Resource.Id.tvHiddenDateEnd);

            CoverImageView ivCoverImage = ignored.FindViewById<CoverImageView>(Resource.Id.CoverImage);
            ImageView ivNetworkIcon = ignored.FindViewById<ImageView>(Resource.Id.ivNetworkIcon);
            TextView tvOverlayMessageText = ignored.FindViewById<TextView>(Resource.Id.tvOverlayMessageText);
            MvxSvgCachedImageView ivDisableIcon = ignored.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivDisableIcon);

            vChatBadge = ignored.FindViewById<View>(Resource.Id.viewChatBadge);
            var ivChat = ignored.FindViewById<LinearLayout>(Resource.Id.linearChat);
            var tvVotedMessage = ignored.FindViewById<TextView>(Resource.Id.tvVotedMessage);
            var llVotedMessageLayout = ignored.FindViewById<RelativeLayout>(Resource.Id.rlVoteLayout);
            var vOverlay = ignored.FindViewById<View>(Resource.Id.vOverlay);
            var tvOverlayMessage = ignored.FindViewById<TextView>(Resource.Id.tvOverlayMessage);

            var vUserPorfileRow = ignored.FindViewById<RelativeLayout>(Resource.Id.userProfileNewRequest);

            // The widget is attached to the row and given the main FAB.
            vUserProfile = this.AddUserProfileWidget(vUserPorfileRow,this, fabAddIdea);
            vUserProfile.IsRow = true;

            // Runs on each CollapseLayoutMessage. The Handle check skips the work once the app
            // bar's Java object has been released.
            _messageResponceToken = _messenger.Subscribe<CollapseLayoutMessage>((message) =>
            {
                if (appbar != null && appbar.Handle != IntPtr.Zero)
                {
                    for (int i = 0; i < appbar.ChildCount; i++)
                    {
                        View child = appbar.GetChildAt(i);
                        // Each direct child of the app bar gets its own scroll flags.
                        AppBarLayout.LayoutParams childLp = (AppBarLayout.LayoutParams)child.LayoutParameters;

                        // Hidden floating button
                        fabAddIdea.Visibility = message.IsDisabled ? ViewStates.Gone : ViewStates.Visible;

                        // Bottom edge of the app bar in pixels, used to choose the flags when the
                        // layout is disabled.
                        var margin = appbar.Bottom;
                        const int SCROLL_FLAG = AppBarLayout.LayoutParams.ScrollFlagScroll | AppBarLayout.LayoutParams.ScrollFlagExitUntilCollapsed;
                        const int UNSCROLL_FLAG = AppBarLayout.LayoutParams.ScrollFlagEnterAlways;

                        var scrollFlag = SCROLL_FLAG;

                        // Example: with the message disabled, a bottom of 520 gives EnterAlways
                        // and a bottom of 300 gives Scroll|ExitUntilCollapsed. When not disabled
                        // the children always get Scroll|ExitUntilCollapsed.
                        if (margin > 400)
                        {
                            scrollFlag = UNSCROLL_FLAG;
                        }
                        else
                        {
                            scrollFlag = SCROLL_FLAG;
                        }
                        childLp.ScrollFlags = message.IsDisabled ? scrollFlag : SCROLL_FLAG;
                    }
                    // Scroll flags only take effect after a new layout pass.
                    appbar.RequestLayout();
                }
            });

            var mvxRecyclerView = ignored.FindViewById<MvxRecyclerView>(Resource.Id.rvAmesChallenges);
            if (mvxRecyclerView != null)
            {
                // Size fixed because items change but the list's own bounds do not follow them.
                mvxRecyclerView.HasFixedSize = true;

                var llmChatItems = new CustomLinearLayoutManager(Activity, LinearLayoutManager.Vertical, false);
                // Paging listener: it runs the view model's LoadMoreCommand as the user scrolls
                // and also receives the main FAB.
                var mScrollChatItemListener = new LoadMoreOnScrollListener(llmChatItems, fabAddIdea) { LoadMoreCommand = ViewModel.LoadMoreCommand };
                mvxRecyclerView.AddOnScrollListener(mScrollChatItemListener);
                // Adapter uses this fragment's binding context so item templates bind against the
                // same data.
                var challengeAdapter = new MvxChallengesAdapter((IMvxAndroidBindingContext)BindingContext)
                {
                    vInfoUser = vUserProfile
                };
                mvxRecyclerView.SetLayoutManager(llmChatItems);
                mvxRecyclerView.Adapter = challengeAdapter;
            }

            // Icon and label share one handler, so either opens the same sort popup.
            ivApplyFilters.Click += IbMenuFilter_Click;
            tvActiveFilter.Click += IbMenuFilter_Click;

            #endregion Inits

            #region Binds

            // All view-to-model bindings are collected here and take effect together at
            // set.Apply().
            var set = this.CreateBindingSet<FragmentChallengeDetailsView, ChallengeDetailsViewModel>();

            // The dark cover backing is driven by the image URL through StringToBooleanConverter,
            // so whether a cover exists decides its visibility.
            set.Bind(vChallengeCoverBg).For("Hidden").To(vm => vm.ChallengeHeader.ImgUrl).WithConversion<StringToBooleanConverter>();
            set.Bind(ivChallengeCover).For("Hidden").To(vm => vm.IsVoteLabelVisible).WithConversion<InverseValueBooleanConverter>();

            // Back button, text and filter icon colours below all follow the cover URL, keeping
            // them readable on or off a cover image.
            set.Bind(ivChallengeImage).For("DrawableId").To(vm => vm.ChallengeHeader.ImgUrl).WithConversion<ImageUrlToBackButtonResourceConverter>();

            // Bound without a converter: the "no information" panel hides whenever EverythingIsOk
            // is true. Its reload button runs the same refresh as pull-to-refresh.
            set.Bind(vNoInformationAvailable).For("Hidden").To(vm => vm.EverythingIsOk);
            set.Bind(btnReloadData).For("Click").To(vm => vm.RefreshChallengeCommand);
            set.Bind(ivCoverImage).For(v => v.ImagePath).To(vm => vm.ChallengeHeader.ImgUrl);
            set.Bind(llClosedInfo).For(v => v.Background).To(vm => vm.ChallengeHeader.Stage).WithConversion<ChallengePhasesToBackgroundColorConverter>();
            set.Bind(tvDateChallenge).For(v => v.Text).To(vm => vm.ChallengeHeader.Stage).WithConversion<ChallengePhasesToStringConverter>();

            // The expanded header shows the challenge name here; the collapsing toolbar title
            // repeats it for the collapsed state.
            set.Bind(tvTimerChallenge).For(v => v.Text).To(vm => vm.ChallengeHeader.Name);
            set.Bind(tvTimerChallenge).For("TextColor").To(vm => vm.ChallengeHeader.ImgUrl).WithConversion<ImageUrlToTextColorConverter>();

            set.Bind(tvDescription).To(vm => vm.ChallengeHeader.Description).WithConversion<HtmlTextToNonAtributedStringConverter>();
            set.Bind(tvDescription).For("TextColor").To(vm => vm.ChallengeHeader.ImgUrl).WithConversion<ImageUrlToTextColorConverter>();

            set.Bind(btnZeroStateButton).For("TextColor").To(vm => vm.ChallengeHeader.ImgUrl).WithConversion<ImageUrlToTextColorConverter>();
            set.Bind(btnShowResults).For("TextColor").To(vm => vm.ChallengeHeader.ImgUrl).WithConversion<ImageUrlToTextColorConverter>();
            set.Bind(swipeRefreshLayout).For(v => v.RefreshCommand).To(vm => vm.RefreshChallengeCommand);
            // Pull-to-refresh spinner mirrors the initial load flag, and the refresh gesture runs
            // RefreshChallengeCommand.
            set.Bind(swipeRefreshLayout).For(v => v.Refreshing).To(vm => vm.IsInitialLoading);
            // The list is shown or hidden from the item count through IntToVisiblityConverter.
            set.Bind(mvxRecyclerView).For(v => v.Visibility).To(vm => vm.ChallengeItemDetails.Count).WithConversion<IntToVisiblityConverter>();
            set.Bind(btnZeroStateButton).To(vm => vm.ShowMoreChallengeDetailsCommand);
            set.Bind(btnShowResults).To(vm => vm.OpenVoteResults);
            set.Bind(btnShowResults).For("Hidden").To(vm => vm.IsViewResultsVisible).WithConversion<InverseValueBooleanConverter>();

            // Inverted converter: filter icon and label are visible only when CanFilterIdeas is
            // true.
            set.Bind(ivApplyFilters).For("Hidden").To(vm => vm.CanFilterIdeas).WithConversion<InverseValueBooleanConverter>();

            set.Bind(ivApplyFilters).For("DrawableId").To(m => m.ChallengeHeader.ImgUrl).WithConversion<CoverExistingToFilterIconBackgroundConverter>(); 

            set.Bind(tvActiveFilter).For("Hidden").To(vm => vm.CanFilterIdeas).WithConversion<InverseValueBooleanConverter>();
            set.Bind(tvActiveFilter).For("TextColor").To(vm => vm.ChallengeHeader.ImgUrl).WithConversion<ImageUrlToTextColorConverter>();

            set.Bind(mvxRecyclerView).For(v => v.ItemsSource).To(vm => vm.ChallengeItemDetails);

            set.Bind(zeroStateTitle).For(v => v.Text).To(vm => vm.ZeroStateTitle);
            set.Bind(zeroStateTDescription).For(v => v.Text).To(vm => vm.ZeroStateDescription);
            set.Bind(zeroStateLayout).For("Hidden").To(vm => vm.ShowZeroState).WithConversion<InverseValueBooleanConverter>();

            // Pushes the current tab phase into ZeroStateDrawableId, whose setter swaps the
            // zero-state icon.
            set.Bind(this).For(x => x.ZeroStateDrawableId).To(vm => vm.CurrentTabPhase);


            set.Bind(collapsingToolbarLayout).For(v => v.Title).To(vm => vm.ChallengeHeader.Name);

            // Tabs cannot be tapped while the initial load runs.
            set.Bind(challengeTabBar).For(v => v.Clickable).To(vm => vm.IsInitialLoading).WithConversion<InverseValueBooleanConverter>();
            set.Bind(errorLayout).For("Hidden").To(vm => vm.ChallengeHeader.IsOnHold).WithConversion<InverseValueBooleanConverter>();
            // Tab bar visibility depends on the number of stages, through
            // StagesCountToHiddenConverter.
            set.Bind(challengeTabBar).For("Hidden").To(vm => vm.ChallengeHeader.Stages.Count).WithConversion<StagesCountToHiddenConverter>();
            set.Bind(challengeTabBar).For("ActivePhase").To(vm => vm.CurrentTabPhase);

            // The add button shows only when IsAddPostButtonHidden is true, because of the inverse
            // converter.
            set.Bind(fabAddIdea).For("Hidden").To(vm => vm.IsAddPostButtonHidden).WithConversion<InverseValueBooleanConverter>();

            // Phase message panel hides directly on IsPhaseStateMessageHidden; tapping the network
            // icon runs ClosePhaseStateMessage.
            set.Bind(llLayoutHidden).For("Hidden").To(vm => vm.IsPhaseStateMessageHidden);
            set.Bind(tvOverlayMessageText).For("Hidden").To(vm => vm.NeedToShowBigMessage).WithConversion<InverseValueBooleanConverter>();
            set.Bind(tvHiddenDateStart).For(v => v.Text).To(vm => vm.PhaseStateMessageTitle);
            set.Bind(tvHiddenDateEnd).For(v => v.Text).To(vm => vm.PhaseStateMessageDescription);
            set.Bind(ivNetworkIcon).For("Click").To(vm => vm.ClosePhaseStateMessage);

            // Chat entry, icon and unread badge appear only when the user can join or has unread
            // messages; the count goes into the badge's tooltip text.
            set.Bind(ivDisableIcon).For("Hidden").To(vm => vm.CanJoinToChat).WithConversion<InverseValueBooleanConverter>();
            set.Bind(ivChat).For("Click").To(vm => vm.JoinToChatCommand);
            set.Bind(ivDisableIcon).For(v => v.ImagePath).To(vm => vm.ChatIcon);
            set.Bind(vChatBadge).For("Hidden").To(vm => vm.IsExistsUnreadMessages).WithConversion<InverseValueBooleanConverter>();
            set.Bind(vChatBadge).For(v => v.TooltipText).To(vm => vm.UnreadMessagesCount);
            set.Bind(ivChat).For("Hidden").To(vm => vm.CanJoinToChat).WithConversion<InverseValueBooleanConverter>();

            set.Bind(tvVotedMessage).For(v => v.Text).To(vm => vm.VotedLabelText);
            set.Bind(tvVotedMessage).For("Hidden").To(vm => vm.IsVoteLabelVisible).WithConversion<StringToInversedBooleanConverter>();

            set.Bind(tvOverlayMessage).For(v => v.Text).To(vm => vm.OverlayMessage);

            // The join row shows and responds only when CanJoinToChallenge is true.
            set.Bind(dateCreateChallengeLayout).For("Hidden").To(vm => vm.CanJoinToChallenge).WithConversion<InverseValueBooleanConverter>();
            set.Bind(dateCreateChallengeLayout).For("Click").To(vm => vm.JoinToChallengeCommand);

            set.Apply();


            #endregion
            // Transparent while expanded so the name shows only in the collapsed toolbar, in black
            // for the light theme and white otherwise.
            collapsingToolbarLayout.SetExpandedTitleColor((int)Android.Graphics.Color.Transparent);
            collapsingToolbarLayout.SetCollapsedTitleTextColor((int)(ThemesDecorator.Instance().GetCurentTheme() == Themes.Light ? Android.Graphics.Color.Black : Android.Graphics.Color.White));

            // Popup items come from the challenge_detail menu resource and are handled by
            // Filter_Menu_MenuItemClick.
            f_menu = new PopupMenu(Activity, ivApplyFilters);
            f_menu.MenuInflater.Inflate(Resource.Menu.challenge_detail, f_menu.Menu);
            f_menu.MenuItemClick += Filter_Menu_MenuItemClick;

            // Initial label and bold item follow the view model's current sort. Only the active
            // item is restyled here; the other keeps its title from the menu resource.
            tvActiveFilter.Text = (ViewModel.ActiveIdeaSuggestionsSortType == ProjectRecentPopularFilter.Recent) ? "RECENT" : "POPULAR";

            if (ViewModel.ActiveIdeaSuggestionsSortType == ProjectRecentPopularFilter.Recent)
            {
                MarkActiveFilter(Resource.Id.recent, "Most Recent", Android.Graphics.TypefaceStyle.Bold);
            }
            else
            {
                MarkActiveFilter(Resource.Id.popular, "Most Popular", Android.Graphics.TypefaceStyle.Bold);
            }

            toolbar.SetNavigationIcon(Resource.Drawable.ic_back);
            // Toolbar navigation and the separate buttonBack both end in BackCommand.
            toolbar.NavigationClick += BackButtonClick;

            // Offset tracking starts before SetExpanded, which restores the last known state
            // without animating.
            appbar.OffsetChanged += Appbar_OffsetChanged;
            appbar.SetExpanded(!_isAppBarCollapsed, false);

            infoView = this.AddInfoView();
            infoView.IsChatConnectionMessageSupport = true;
            // Snackbar action retries by refreshing the whole challenge.
            infoView.OnSnackbarAction += () => ViewModel.RefreshChallengeCommand.Execute();

            return ignored;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Nothing to show until the header has loaded. Tabs are built only if none exist yet,
            // so a resume does not rebuild them.
            if(ViewModel.ChallengeHeader != null)
            {
                if (!challengeTabBar.IsTabsExists)
                {
                    challengeTabBar.SetupTabs(ViewModel.ChallengeHeader.Stages,
                        ViewModel.ChallengeHeader.Stage,
                        ViewModel.ChallengeHeader.ActiveSubStageId);
                }

                // Only ever turns the badge on; hiding it is left to the IsExistsUnreadMessages
                // binding.
                if (ViewModel.IsExistsUnreadMessages)
                {
                    vChatBadge.Visibility = ViewStates.Visible;
                }
            }
        }

        /// <summary>
        /// Rebuilds the tabs from each loaded header using its stages, current stage and active
        /// sub-stage. A null header is ignored.
        /// </summary>
        private void ViewModel_OnHeaderLoaded(ChallengeHeaderDetailsModel header)
        {
            if (header != null)
            {
                challengeTabBar.SetupTabs(header.Stages,
                        header.Stage,
                        header.ActiveSubStageId);
            }
        }
        #endregion Overriden Methods

        #region Draft
        /// <summary>
        /// Resolves the dialog service used by the action sheets and attaches one handler per menu
        /// button. The tap on the dim background closes the menu. The file event is tied to
        /// ViewModel.SetFileData so picked files reach the view model.
        /// </summary>
        private void SetupFloatingMenu()
        {
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();

            fabAddIdea.Click += FabAddIdea_Click;
            fabAddIdeaWithText.Click += FabAddIdeaWithText_Click;
            fabAddIdeaFromGallery.Click += FabAddIdeaFromGallery_Click;
            fabAddIdeaFromAtherFiles.Click += FabAddIdeaFromAtherFiles_Click;
            fabAddIdeaFromVideo.Click += FabAddIdeaFromVideo_Click;
            fabAddIdeaFromCamera.Click += FabAddIdeaFromCamera_Click;
            fabAddIdeaLikeTapToSpeech.Click += FabAddIdeaLikeTapToSpeech_Touch;
            bgFabMenu.Click += (o,e) => CloseFabMenu();
            OnSaveFileData += ViewModel.SetFileData;
        }

        /// <summary>
        /// Main FAB toggles between the open and closed menu, using the shared flag.
        /// </summary>
        private void FabAddIdea_Click(object sender, EventArgs e)
        {
            if(!isFabOpen)
                ShowFabMenu();
            else
                CloseFabMenu();
        }

        /// <summary>
        /// Closes the menu, then offers two choices. "AS ATTACHMENT" uses the general file picker
        /// and "AS COVER" accepts images only, and the mode is passed to PrepareFileParams. Unlike
        /// the camera path, the new item is not handed to the view model here.
        /// </summary>
        private void FabAddIdeaFromGallery_Click(object sender, EventArgs e)
        {
            _newIdeaOrSuggestionItem = new GenericChallengeItem()
            {
                ChallengeId = ViewModel.ChallengeId
            };

            CloseFabMenu();
            Dictionary<string, Action> options = new Dictionary<string, Action>
            {
                {"AS ATTACHMENT", async () =>
                    {
                        FileResult fileResult = await FileProcessManager.SelectFile("Pick a file");
                        await FileProcessManager.PrepareFileParams(fileResult, OnSaveFileData, AttachingMode.Attachment);
                    }
                },
                {"AS COVER", async () =>
                    {
                        FileResult fileResult = await FileProcessManager.SelectFile("Select picture", FilePickerFileType.Images);  
                        await FileProcessManager.PrepareFileParams(fileResult, OnSaveFileData, AttachingMode.HeaderCover);
                    }
                }
            };
            
            _dialogService.ActionSheet(options, "Add media file", -1);
        }

        /// <summary>
        /// Picks a file directly as an attachment. Being async void, the menu closes only after
        /// picking and preparing finish.
        /// </summary>
        private async void FabAddIdeaFromAtherFiles_Click(object sender, EventArgs e)
        {
            _newIdeaOrSuggestionItem = new GenericChallengeItem()
            {
                ChallengeId = ViewModel.ChallengeId
            };
            // Gives the view model the new item before any file data arrives through
            // OnSaveFileData.
            ViewModel.NewIdeaOrSuggestionItem = _newIdeaOrSuggestionItem;

            FileResult fileResult = await FileProcessManager.SelectFile("Pick a file");
            await FileProcessManager.PrepareFileParams(fileResult, OnSaveFileData, AttachingMode.Attachment);

            CloseFabMenu();
        }

        private void FabAddIdeaFromVideo_Click(object sender, EventArgs e)
        {
            // Both permission calls run every time; capture starts only when both return true. The
            // menu closes either way.
            var permissionAccepted = FileProcessManager.RequestPermissionsIfNeeded(Activity);
            var soundPermissionAccepted = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);
            
            if (permissionAccepted && soundPermissionAccepted)
               ExecuteVideoAction();

            CloseFabMenu();
        }

        /// <summary>
        /// Hands the main FAB to the camera dialog and hides it along with the host's tab bar while
        /// the dialog is open. The item passed in is a drafted idea with the challenge's templates
        /// during the Ideate phase, and a suggestion otherwise.
        /// </summary>
        private void ExecuteVideoAction()
        {
            vCameraDialog.ParentFragment = this;
            fabAddIdea.Visibility = ViewStates.Gone;
            vCameraDialog.AddButton = fabAddIdea;
            (Activity as MainActivity).IsTabBarVisible = false;
            vCameraDialog.SetupCamera(
                new ChallengeListItemModel
                {
                    Phase = ViewModel.ChallengeHeader.Stage,
                    Id = ViewModel.ChallengeId
                },
                ViewModel.ChallengeItemDetails,
                ViewModel,
                challengeTabBar.ActivePhase == ChallengePhases.Ideate ? (GenericChallengeItem)new IdeaExtendedDetails() { Status = IdeaStatuses.Drafted, ChallengeIdeaTemplates = ViewModel.IdeaTemplates } : new SuggestionDetails(),
                null, challengeTabBar.ActivePhase, null, "ChallengeDetilsViewModel");

            // Made visible last, after the camera is configured.
            vCameraDialog.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Same two-option sheet as the gallery, but each option takes a new photo with
        /// MediaPicker. The chosen mode decides whether it becomes an attachment or the header
        /// cover.
        /// </summary>
        private void FabAddIdeaFromCamera_Click(object sender, EventArgs e)
        {
            CloseFabMenu();
            _newIdeaOrSuggestionItem = new GenericChallengeItem()
            {
                ChallengeId = ViewModel.ChallengeId
            };
            // Registered on the view model before the sheet opens, so any capture result has an
            // item to attach to.
            ViewModel.NewIdeaOrSuggestionItem = _newIdeaOrSuggestionItem;

            Dictionary<string, Action> options = new Dictionary<string, Action>
            {
                {"AS ATTACHMENT", async () => { 
                         FileResult fileResult = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions
                         {
                             Title = "Take a picture"
                         });

                    await FileProcessManager.PrepareFileParams(fileResult, OnSaveFileData, AttachingMode.Attachment);
                    } 
                },
                {"AS COVER", async () => { 
                        FileResult fileResult = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions
                        {
                            Title = "Take a picture"
                        });                    

                    await FileProcessManager.PrepareFileParams(fileResult, OnSaveFileData, AttachingMode.HeaderCover);
                    } 
                }
            };

            _dialogService.ActionSheet(options, "Add Photo", -1);
        }

        /// <summary>
        /// Text ideas go through the view model's add-idea command rather than any capture widget.
        /// </summary>
        private void FabAddIdeaWithText_Click(object sender, EventArgs e)
        {
            CloseFabMenu();
            ViewModel.ShowAddIdeaInfoViewCommand.Execute();
        }

        /// <summary>
        /// Speech capture, set up like the video path but with the microphone widget. The parent
        /// challenge comes from the view model's published idea. The menu closes whether or not
        /// permission was granted.
        /// </summary>
        private void FabAddIdeaLikeTapToSpeech_Touch(object sender, EventArgs e)
        {
            var soundPermissionAccepted = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);
            if(soundPermissionAccepted)
            {
                vMicWidget.ParentFragment = this;
                fabAddIdea.Visibility = ViewStates.Gone;
                vMicWidget.AddButton = fabAddIdea;
                (Activity as MainActivity).IsTabBarVisible = false;
                vMicWidget.SetupMic(
                    ((GenericChallengeItem)ViewModel._publishedIdea).ParentChallenge,
                    ViewModel.ChallengeItemDetails, 
                    ViewModel,
                    challengeTabBar.ActivePhase == ChallengePhases.Ideate ? (GenericChallengeItem)new IdeaExtendedDetails(){Status = IdeaStatuses.Drafted, ChallengeIdeaTemplates = ViewModel.IdeaTemplates} : new SuggestionDetails(),
                    challengeTabBar.ActivePhase,
                    null,
                    "ChallengeDetilsViewModel");

                vMicWidget.Visibility = ViewStates.Visible;
            }
            CloseFabMenu();
        }

        /// <summary>
        /// Sets the flag and makes the buttons visible first, so their animations can be seen.
        /// </summary>
        private void ShowFabMenu()
        {
            isFabOpen = true;
            fabAddIdeaWithText.Visibility = ViewStates.Visible;
            fabAddIdeaFromGallery.Visibility = ViewStates.Visible;
            fabAddIdeaFromAtherFiles.Visibility = ViewStates.Visible;
            fabAddIdeaFromCamera.Visibility = ViewStates.Visible;
            fabAddIdeaFromVideo.Visibility = ViewStates.Visible;
            fabAddIdeaLikeTapToSpeech.Visibility = ViewStates.Visible;
            bgFabMenu.Visibility = ViewStates.Visible;

            // Rotating 135 degrees turns the plus icon into a close mark.
            fabAddIdea.Animate().Rotation(135f);
            fabAddIdea.SetImageResource(Resource.Drawable.ic_add_plus_white);
            bgFabMenu.Animate().Alpha(1.0f);

            // Each button slides up by its own dimension (130 to 200 units by resource name) and
            // loses the 90-degree tilt it got when closing, so the buttons fan out in a column.
            fabAddIdeaWithText.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_190)).Rotation(0f);
            fabAddIdeaFromGallery.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_130)).Rotation(0f);
            fabAddIdeaFromAtherFiles.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_150)).Rotation(0f);
            fabAddIdeaFromCamera.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_160)).Rotation(0f);
            fabAddIdeaFromVideo.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_180)).Rotation(0f);
            fabAddIdeaLikeTapToSpeech.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_200)).Rotation(0f);
        }

        /// <summary>
        /// Clears the flag, rotates the main button back and fades the background. The sub-buttons
        /// slide back and tilt 90 degrees. Only the last animation carries the listener that sets
        /// them all to Gone when it ends.
        /// </summary>
        private void CloseFabMenu()
        {
            var animatorListener = new FabAnimatorListener(bgFabMenu,
                                                        fabAddIdeaWithText, 
                                                        fabAddIdeaFromGallery,
                                                        fabAddIdeaFromAtherFiles,
                                                        fabAddIdeaFromCamera,
                                                        fabAddIdeaFromVideo,
                                                        fabAddIdeaLikeTapToSpeech);

            // Cleared before animating so the listener sees the menu as closed when the animation
            // ends.
            isFabOpen = false;

            fabAddIdea.Animate().Rotation(0f);
            fabAddIdea.SetImageResource(Resource.Drawable.ic_add_plus_black);
            bgFabMenu.Animate().Alpha(0f);

            fabAddIdeaWithText.Animate().TranslationY(0f).Rotation(90f);
            fabAddIdeaFromGallery.Animate().TranslationY(0f).Rotation(90f);
            fabAddIdeaFromAtherFiles.Animate().TranslationY(0f).Rotation(90f);
            fabAddIdeaFromCamera.Animate().TranslationY(0f).Rotation(90f);
            fabAddIdeaFromVideo.Animate().TranslationY(0f).Rotation(90f);
            fabAddIdeaLikeTapToSpeech.Animate().TranslationY(0f).Rotation(90f).SetListener(animatorListener);

            // Made invisible at once; they become Gone only when the listener's animation ends.
            fabAddIdeaWithText.Visibility = ViewStates.Invisible;
            fabAddIdeaFromGallery.Visibility = ViewStates.Invisible;
            fabAddIdeaFromAtherFiles.Visibility = ViewStates.Invisible;
            fabAddIdeaFromCamera.Visibility = ViewStates.Invisible;
            fabAddIdeaFromVideo.Visibility = ViewStates.Invisible;
            fabAddIdeaLikeTapToSpeech.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Hides the given views once a close animation ends. It acts only if the menu has not been
        /// reopened in the meantime, as shown by the shared static flag.
        /// </summary>
        private class FabAnimatorListener : Java.Lang.Object, Animator.IAnimatorListener
        {
            private View[] viewsToHide;

            /// <summary>
            /// Example: CloseFabMenu passes the background and six buttons, so seven views are
            /// hidden.
            /// </summary>
            public FabAnimatorListener(params View[] viewsToHide) => this.viewsToHide = viewsToHide;

            public void OnAnimationCancel(Animator animation) { }

            /// <summary>
            /// Cancel, repeat and start are ignored; only the end of the animation hides the views.
            /// </summary>
            public void OnAnimationEnd(Animator animation)
            {
                // Guards against a quick close-then-open: views shown again by ShowFabMenu stay
                // visible.
                if (!isFabOpen)
                {
                    foreach (var view in viewsToHide)
                    {
                        view.Visibility = ViewStates.Gone;
                    }
                }
            }

            public void OnAnimationRepeat(Animator animation) { }

            public void OnAnimationStart(Animator animation) { }
        }

        /// <summary>
        /// VerticalOffset is zero when fully expanded and negative while collapsing. The back
        /// icon's alpha follows the distance up to 255. Example: offset -120 gives alpha 120, and
        /// -400 is clamped to 255.
        /// </summary>
        private void Appbar_OffsetChanged(object sender, AppBarLayout.OffsetChangedEventArgs e)
        {
            var offset = Math.Abs(e.VerticalOffset);
            _isAppBarCollapsed = offset != 0;
            // Mutate gives this toolbar its own copy of the drawable, so the alpha change does not
            // reach other users of the same icon.
            toolbar.NavigationIcon?.Mutate()?.SetAlpha(offset > 255 ? 255 : offset);
        }
        #endregion Draft

        #region Implementation
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Second back route: this fragment is the click listener and OnClick runs BackCommand.
            Button backButton = this.View.FindViewById<Button>(Resource.Id.buttonBack);
            backButton.SetOnClickListener(this);
            isFirstTimeOpen = false;
        }

        public void OnClick(View v)
        {
            // Null-conditional, so a click after the view model is gone does nothing.
            ViewModel?.BackCommand.Execute();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Restores the sub-buttons to Visible as the view is torn down.
            fabAddIdeaWithText.Visibility = ViewStates.Visible;
            fabAddIdeaFromGallery.Visibility = ViewStates.Visible;
            fabAddIdeaFromAtherFiles.Visibility = ViewStates.Visible;
            fabAddIdeaFromCamera.Visibility = ViewStates.Visible;
            fabAddIdeaFromVideo.Visibility = ViewStates.Visible;

            // Removes every handler added in OnCreateView and SetupFloatingMenu, except the
            // background's inline lambda. This keeps destroyed views from reacting and the view
            // model from calling back into them.
            fabAddIdea.Click -= FabAddIdea_Click;
            fabAddIdeaWithText.Click -= FabAddIdeaWithText_Click;
            fabAddIdeaFromGallery.Click -= FabAddIdeaFromGallery_Click;
            fabAddIdeaFromAtherFiles.Click -= FabAddIdeaFromAtherFiles_Click;
            fabAddIdeaFromVideo.Click -= FabAddIdeaFromVideo_Click;
            fabAddIdeaFromCamera.Click -= FabAddIdeaFromCamera_Click;
            fabAddIdeaLikeTapToSpeech.Click -= FabAddIdeaLikeTapToSpeech_Touch;

            ivApplyFilters.Click -= IbMenuFilter_Click;
            tvActiveFilter.Click -= IbMenuFilter_Click;

            appbar.OffsetChanged -= Appbar_OffsetChanged;

            ViewModel.OnDroidNavigate -= ViewModel_OnDroidNavigate;
            ViewModel.OnHeaderLoaded -= ViewModel_OnHeaderLoaded;

            // Detached so a recreated view re-adds SetFileData once instead of stacking copies.
            OnSaveFileData -= ViewModel.SetFileData;
        }

        #endregion Implementation

        #region interaction event handler methods

        /// <summary>
        /// The fragment name argument is ignored; any navigation request switches the host to its
        /// "DraftIdeas" tab.
        /// </summary>
        private void ViewModel_OnDroidNavigate(string nFragment)
        {
            (Activity as MainActivity).OnTabChanged("DraftIdeas");
        }

        #endregion interaction event handler methods

        /// <summary>
        /// Toolbar back arrow; same effect as the buttonBack click.
        /// </summary>
        private void BackButtonClick(object sender, Toolbar.NavigationClickEventArgs e)
        {
            ViewModel?.BackCommand.Execute();
        }

        /// <summary>
        /// Opens the sort popup. A failure to show it is logged by message instead of being thrown
        /// from the click.
        /// </summary>
        private void IbMenuFilter_Click(object sender, EventArgs e)
        {
            try
            {
                if (f_menu != null)
                {
                    f_menu.Show();
                }
            }
            catch (Exception ex)
            {
                if (ex != null)
                    Core.Logger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Acts on the item's menu order: 0 selects recent and applies SortType.Descendant, 1
        /// selects popular and applies SortType.Ascendant. Any other order is ignored. Each case
        /// sets the label and bolds the chosen item while setting the other to normal weight.
        /// </summary>
        private void Filter_Menu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            string populartitle = "Most Popular";
            string recenttitle = "Most Recent";
            int recentId = Resource.Id.recent;
            int popularId = Resource.Id.popular;
            switch (e.Item.Order)
            {
                case 0:
                    tvActiveFilter.Text = "RECENT";
                    MarkActiveFilter(recentId, recenttitle, Android.Graphics.TypefaceStyle.Bold);
                    MarkActiveFilter(popularId, populartitle, Android.Graphics.TypefaceStyle.Normal);
                    ViewModel.ApplyFilter.Execute(Core.Models.SortType.Descendant);
                    break;
                case 1:
                    tvActiveFilter.Text = "POPULAR";
                    MarkActiveFilter(recentId, recenttitle, Android.Graphics.TypefaceStyle.Normal);
                    MarkActiveFilter(popularId, populartitle, Android.Graphics.TypefaceStyle.Bold);
                    ViewModel.ApplyFilter.Execute(Core.Models.SortType.Ascendant);
                    break;
            }
        }

        /// <summary>
        /// Restyles one popup item by id with a span over its whole title. Example: "Most Recent"
        /// gets a span from 0 to 11. A missing item is skipped.
        /// </summary>
        private void MarkActiveFilter(int menuOption, string title, Android.Graphics.TypefaceStyle style)
        {
            var item = f_menu.Menu.FindItem(menuOption);
            var spannableText = SetCustomFontTypeSpan(title, 0, title.Length, style);
            if (item != null)
            {
                item.SetTitle(spannableText);
            }
        }

        /// <summary>
        /// Wraps the text in a SpannableString with a style span over [startIndex, endIndex).
        /// ExclusiveExclusive keeps text inserted at either edge from taking the style.
        /// </summary>
        private Android.Text.SpannableString SetCustomFontTypeSpan(string source, int startIndex, int endIndex, Android.Graphics.TypefaceStyle style)
        {
            Android.Text.SpannableString Result = new Android.Text.SpannableString(source);
            Result.SetSpan(new Android.Text.Style.StyleSpan(style), startIndex, endIndex, Android.Text.SpanTypes.ExclusiveExclusive);
            return Result;
        }
    }
}
