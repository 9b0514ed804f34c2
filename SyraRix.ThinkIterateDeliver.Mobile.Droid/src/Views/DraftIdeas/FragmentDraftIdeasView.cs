/*
 * Shows the draft ideas list in an MvvmCross fragment hosted by MainActivity. It binds a recycler
 * view, swipe-to-refresh, zero-state, error and search widgets to DraftIdeasViewModel. A floating
 * add button opens a menu of ways to create an idea: text, gallery, other files, photo, video and
 * voice. File and photo routes pick media through FileProcessManager and pass it via the
 * OnSaveFileData event to the view model's SetSaveFileData, while video and voice give a new
 * queued idea to embedded camera and microphone widgets. OnCreateView finds views, wires handlers
 * and subscribes to the messenger and sync progress, and OnDestroyView undoes most of that wiring.
 */
using System;
using System.IO;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using Android.Content;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using System.Threading.Tasks;
using Xamarin.Essentials;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using Android.Net;
using System.Collections.Generic;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using Android.Graphics;
using FFImageLoading.Cross;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.DraftIdeas;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;
using File = Java.IO.File;
using Android.Animation;
using Android.Runtime;
using Android.Views.InputMethods;
using AndroidX.RecyclerView.Widget;
using System.Linq;
using Google.Android.Material.FloatingActionButton;
using Java.Security;
using Color = Android.Graphics.Color;
using MvvmCross.DroidX;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.News;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Deliver;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.More;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using MvvmCross.Views;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.DraftIdeas
{
    /// <summary>
    /// Presented inside the content_frame of the MainViewModel host, pushed onto the back stack so
    /// Back returns to the previous screen, and shown with popup_show_animation.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame,
        AddToBackStack = true,
        EnterAnimation = Resource.Animation.popup_show_animation)]
    [Register(nameof(FragmentDraftIdeasView))]
    public class FragmentDraftIdeasView : MvxFragment<DraftIdeasViewModel>
    {
        #region Controls

        /// <summary>
        /// Created in OnCreateView and also read by UpdateBindings and
        /// ViewModel_RefreshDraftIdeaUI, so those only work after the view exists.
        /// </summary>
        private MvxRecyclerView recyclerView;
        private MvxSwipeRefreshLayout lRefresh;
        private FragmentInfoView infoView;
        private ProgressBar progressIndicator;

        private ImageButton ibSearch;
        
        LinearLayout llSearchContainer;
        RelativeLayout llDefaultTitleContainer;
        EditText etSearchValue;
        ImageButton bntClearSearchField;
        ImageButton btnBack;

        #region Popup

        /// <summary>
        /// Overlay that shows one idea's title and description; tapping anywhere on it closes it
        /// through RlPopupInfoContainer_Click.
        /// </summary>
        RelativeLayout rlPopupInfoContainer;
        ImageButton ibClose;

        TextView tvDraftName;
        RichTextEditor tvDraftDescription;

        #endregion

        /// <summary>
        /// Resolved in SetupFloatingMenu and used to show the action sheets for the gallery and
        /// photo routes.
        /// </summary>
        private IDialogService _dialogService;
        
        /// <summary>
        /// Static, so every instance of this fragment shares one value, and FabAnimatorListener
        /// reads it to decide whether the sub-buttons may be set to Gone when the closing animation
        /// ends.
        /// </summary>
        private static bool isFabOpen = false;
        
        private FloatingActionButton fabAddIdeaLikeTapToSpeech;

        private FloatingActionButton fabAddIdeaFromCamera;

        private FloatingActionButton fabAddIdeaFromVideo;

        private FloatingActionButton fabAddIdeaFromAtherFiles;

        private FloatingActionButton fabAddIdeaFromGallery;

        private FloatingActionButton fabAddIdeaWithText;

        private FloatingActionButton fabAddIdea;

        private TextView tvAddDraftMessage;

        private View bgFabMenu;
        
        DialogCameraView vCameraDialog;
        MicrophoneWidget vMicWidget;

        /// <summary>
        /// Set by the gallery route; nothing shown here reads it.
        /// </summary>
        MediaSelectionTypes _activeSelectionMediaType;
        /// <summary>
        /// Read by ExecuteCameraAction to choose between the video capture intent and the photo
        /// action sheet; the gallery and text routes overwrite it, so the camera route depends on
        /// whichever route ran last.
        /// </summary>
        MediaTypes _activeMediaType;

        #endregion
        #region Const

        /// <summary>
        /// Request codes for StartActivityForResult; VIDEO_RESULT_CODE is also stored in
        /// _selectedResultCode by the video route.
        /// </summary>
        private const int IMAGE_RESULT_CODE = 1;
        private const int VIDEO_RESULT_CODE = 2;
        const int FILES_RESULT_CODE = 4;
        const int GALLERY_RESULT_CODE = 5;
        const int PERMISSION_REQUEST_CODE = 6;
        /// <summary>
        /// Compared with settings.CurentTheme in OnCreateView to choose the tint of the search
        /// clear icon.
        /// </summary>
        const int DARK_THEME = 4;

        #endregion

        event Action<string> OnSaveAttachmentFileUrl;
        /// <summary>
        /// Passed as a callback to FileProcessManager.PrepareFileParams; SetupFloatingMenu
        /// subscribes ViewModel.SetSaveFileData, so picked file data reaches the view model through
        /// it.
        /// </summary>
        event Action<FileParams> OnSaveFileData;
        event Action<string> OnSaveCoverImageUrl;
        event Action<object> OnSaveCoverImageData;
        event Action<FileParams> OnSaveCoverFileParams;

        File _photoFormCamera;
        int _selectedResultCode = -1;
        string _pathAttachmentFile = string.Empty;

        /// <summary>
        /// Fresh model made before each pick and assigned to ViewModel.NewDraftIdea, so the data
        /// saved afterwards belongs to a new idea and not to a previous one.
        /// </summary>
        DraftIdeaListItemModel _newIdeaOrSuggestionItem;

        private IImageFileService imageFileService;
        private ISettings settings;
        
        /// <summary>
        /// Kept so OnDestroyView can remove the ShowDraftIdeaInfoMessage subscription with
        /// _tokenOpenDraftInfo.
        /// </summary>
        private IMvxMessenger _messenger { get; set; }
        private MvxSubscriptionToken _tokenOpenDraftInfo;

        int _challengesCountToBackground;

        public FragmentDraftIdeasView()
        {

        }

        /// <summary>
        /// Bound to DraftIdeas.Count in OnCreateView, so every change in the list count goes
        /// through this setter and recolors the list background.
        /// </summary>
        public int ChallengesCountToBackground
        {
            get => _challengesCountToBackground;
            set
            {
                _challengesCountToBackground = value;
                UpdateBindings(_challengesCountToBackground);
            }
        }

        /// <summary>
        /// With zero items both list views become transparent so the zero-state layout behind them
        /// shows; with one or more items they get white in the light theme, otherwise a fixed color
        /// parsed from a hex string.
        /// </summary>
        void UpdateBindings(int count)
        {
            if (count == 0)
            {
                recyclerView.SetBackgroundColor(Color.Transparent);
                lRefresh.SetBackgroundColor(Color.Transparent);
            }
            else
            {
                var theme = ThemesDecorator.Instance().GetCurentTheme();

                if (theme == Themes.Light)
                {
                    recyclerView.SetBackgroundColor(Color.White);
                    lRefresh.SetBackgroundColor(Color.White);
                }
                else
                {
                    recyclerView.SetBackgroundColor(Color.ParseColor("#1d2733"));
                    lRefresh.SetBackgroundColor(Color.ParseColor("#1d2733"));
                }

            }
        }

        #region Lifecycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Order matters here: the theme is applied before inflation, views are found before
        /// SetupFloatingMenu attaches click handlers, and the bindings are applied last.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ThemesDecorator.Instance().SetAppTheme(Activity);
            base.OnCreateView(inflater, container, savedInstanceState);
            // Read at the end of this method to pick the clear icon tint.
            settings = Mvx.IoCProvider.Resolve<ISettings>();
            // BindingInflate, not the base result, gives the view that is returned; it is inflated
            // with no parent.
            var content = this.BindingInflate(Resource.Layout.fragment_draft_ideas, null);

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // The token is kept so OnDestroyView can unsubscribe; without that, a destroyed view
            // would still receive popup requests.
            _tokenOpenDraftInfo = _messenger.Subscribe<ShowDraftIdeaInfoMessage>(ShowDraftInfo);

            imageFileService = Mvx.IoCProvider.Resolve<IImageFileService>();

            fabAddIdeaLikeTapToSpeech = content.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_with_mice_reader);
            fabAddIdeaFromCamera = content.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_from_camera);
            fabAddIdeaFromVideo = content.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_with_video);
            fabAddIdeaFromGallery = content.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_from_gallery);
            fabAddIdeaFromAtherFiles = content.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_with_another_file);
            fabAddIdeaWithText = content.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea_with_text);
            fabAddIdea = content.FindViewById<FloatingActionButton>(Resource.Id.fab_add_idea);
            bgFabMenu = content.FindViewById<View>(Resource.Id.bg_fab_menu);
            tvAddDraftMessage = content.FindViewById<TextView>(Resource.Id.tv_add_draft_message);

            vCameraDialog = content.FindViewById<DialogCameraView>(Resource.Id.vCameraDialog);
            vMicWidget = content.FindViewById<MicrophoneWidget>(Resource.Id.vMicWidget);

            //Popup
            rlPopupInfoContainer = content.FindViewById<RelativeLayout>(Resource.Id.rl_draft_popup_container);
            ibClose = content.FindViewById<ImageButton>(Resource.Id.ib_close);

            tvDraftName = content.FindViewById<TextView>(Resource.Id.tv_draft_name);
            tvDraftDescription = content.FindViewById<RichTextEditor>(Resource.Id.tv_draft_description);
            // A tap on the overlay closes it, in addition to the close button wired in SetupPopup.
            rlPopupInfoContainer.Click += RlPopupInfoContainer_Click;

            // Must run after all the floating buttons and bgFabMenu are found, since it subscribes
            // to their events.
            SetupFloatingMenu();

            progressIndicator = content.FindViewById<ProgressBar>(Resource.Id.pg);
            // Progress updates are only subscribed when the layout contains the bar, and
            // OnDestroyView unsubscribes under the same check.
            if (progressIndicator != null)
                (Activity as MainActivity).InitialSyncState.SyncProgressChanged += SetProgress;

            llDefaultTitleContainer = content.FindViewById<RelativeLayout>(Resource.Id.rlDefaultTitleContainer);
            llSearchContainer = content.FindViewById<LinearLayout>(Resource.Id.llSearchContainer);
            etSearchValue = content.FindViewById<EditText>(Resource.Id.search_value);
            bntClearSearchField = content.FindViewById<ImageButton>(Resource.Id.btn_clear_search_field);
            btnBack = content.FindViewById<ImageButton>(Resource.Id.btn_back);

            var IbClearIcon = content.FindViewById<MvxSvgCachedImageView>(Resource.Id.ib_clear_search_icon);

            lRefresh = content.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.refresher);
            recyclerView = content.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.recyclerViewDraftIdeas);
            // Runs alongside the Refresh binding below; this handler only clears the spinner while
            // search is active.
            lRefresh.Refresh += LRefresh_Refresh;
            var ProgressTotal = content.FindViewById<ProgressBar>(Resource.Id.pgTotal);

            ibSearch = content.FindViewById<ImageButton>(Resource.Id.ib_search);
            ibSearch.Click += IbSearch_Click;

            bntClearSearchField.Click += BntClearSearchField_Click;
            btnBack.Click += BtnBack_Click;

            

            #region Recyclerview setup

            if (recyclerView != null)
            {
                // Tells RecyclerView that item changes do not alter the list's own size, so it can
                // skip full relayouts.
                recyclerView.HasFixedSize = true;

                var sample2ViewDraftIdeasZeroState = content.FindViewById<RelativeLayout>(Resource.Id.zeroStateFeed);
                var sample2ViewDraftIdeasErrorContainer = content.FindViewById<RelativeLayout>(Resource.Id.errMsgFeeds);
                var rlNoSearchsult = content.FindViewById<RelativeLayout>(Resource.Id.rl_no_search_result);
                var rlLoadMore = content.FindViewById<RelativeLayout>(Resource.Id.rl_load_more);
                var viewToBeInvisible = content.FindViewById<View>(Resource.Id.viewToBeInvisibleFeeds);
                Button btnRefresh = content.FindViewById<Button>(Resource.Id.btnRefreshFeeds);
                Button btnRefreshNSR = content.FindViewById<Button>(Resource.Id.btn_refreshFeeds);
                var layoutManager = new LinearLayoutManager(Activity);
                // Shares the same LinearLayoutManager as the recycler view and carries the view
                // model's LoadMoreCommand.
                var loadMoreScrollListener = new LoadMoreOnScrollListener(layoutManager, null)
                {
                    LoadMoreCommand = ViewModel.LoadMoreCommand
                };
                recyclerView.AddOnScrollListener(loadMoreScrollListener);

                var adapter = new MvxDraftIdeasAdapter((IMvxAndroidBindingContext)BindingContext);
                recyclerView.SetLayoutManager(layoutManager);

                recyclerView.Adapter = adapter;

                // Removed again in OnDestroyView so the view model does not call into a destroyed
                // view.
                ViewModel.RefreshDraftIdeaUI += ViewModel_RefreshDraftIdeaUI;

                var set = this.CreateBindingSet<FragmentDraftIdeasView, DraftIdeasViewModel>();

                // InverseValueBooleanConverter flips the flag, so the total progress bar is hidden
                // while IsLoadingMore is false and shown while it is true.
                set.Bind(ProgressTotal)
                    .For("Hidden")
                    .To(vm => vm.IsLoadingMore)
                    .WithConversion<InverseValueBooleanConverter>();
                set.Bind(viewToBeInvisible)
                    .For(v => v.Visibility)
                    .To(vm => vm.ShowTableBackground)
                    .WithConversion<BoolToGoneVisibilityConverter>();
                set.Bind(sample2ViewDraftIdeasZeroState)
                    .For("Hidden")
                    .To(vm => vm.IsZeroStateHidden);
                // The error container is hidden while IsInitialSyncFailed is false; the refresh
                // layout below is hidden for the opposite value, so only one of them shows.
                set.Bind(sample2ViewDraftIdeasErrorContainer)
                    .For("Hidden")
                    .To(vm => vm.IsInitialSyncFailed)
                    .WithConversion<InverseValueBooleanConverter>();
                set.Bind(rlLoadMore)
                    .For("Hidden")
                    .To(vm => vm.EverythingIsOk);
                set.Bind(rlNoSearchsult)
                    .For("Hidden")
                    .To(vm => vm.IsNoSearchResultHidden);
                // Binding to this fragment's own property routes count changes into
                // UpdateBindings.
                set.Bind(this)
                    .For(v => v.ChallengesCountToBackground)
                    .To(vm => vm.DraftIdeas.Count);
                set.Bind(btnRefresh)
                    .For("Click")
                    .To(vm => vm.RefreshChallengesCommand);
                set.Bind(btnRefreshNSR)
                    .For("Click")
                    .To(vm => vm.RefreshChallengesCommand);

                set.Bind(etSearchValue)
                    .For(x => x.Text)
                    .To(vm => vm.SearchKey);

                // Hidden when CanSearch is false and enabled only when it is true, so the search
                // button cannot be tapped while it is hidden.
                set.Bind(ibSearch).For("Hidden")
                    .To(vm => vm.CanSearch)
                    .WithConversion<InverseValueBooleanConverter>();

                set.Bind(ibSearch).For(x => x.Enabled)
                    .To(vm => vm.CanSearch);

                set.Bind(IbClearIcon).For(x => x.ImagePath)
                    .To(vm => vm.CloseIcon);
                set.Bind(IbClearIcon)
                    .For("Click").To(vm => vm.CloseViewCommand);
                set.Bind(lRefresh).For(x => x.Refreshing).To(vm => vm.IsLoading);
                set.Bind(lRefresh).For("Refresh").To(vm => vm.RefreshChallengesCommand);
                set.Bind(lRefresh).For("Hidden").To(vm => vm.IsInitialSyncFailed);
                set.Bind(recyclerView).For(x => x.ItemsSource).To(vm => vm.DraftIdeas);

                // Nothing above takes effect until Apply runs.
                set.Apply();

            }

            #endregion
            
            // The clear icon is tinted white when the stored theme equals DARK_THEME and black for
            // any other value, with SrcIn so only the icon's shape takes the color.
            if (settings.CurentTheme == DARK_THEME)
            {
                IbClearIcon.SetColorFilter(Color.White, PorterDuff.Mode.SrcIn);
            }
            else
            {
                IbClearIcon.SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);
            }
            
            
            return content;
        }

        /// <summary>
        /// The view model may raise this off the UI thread, so the work is sent to the UI thread;
        /// the items source is assigned again and the list redrawn and laid out.
        /// </summary>
        void ViewModel_RefreshDraftIdeaUI()
        {
            Activity.RunOnUiThread(() =>
            {
                recyclerView.ItemsSource = ViewModel.DraftIdeas;
                recyclerView.Invalidate();
                recyclerView.RequestLayout();
            });
        }

        /// <summary>
        /// Restores the tab bar and add button that SetupPopup hid; it sets Invisible rather than
        /// Gone, so the overlay keeps its place in the layout.
        /// </summary>
        void ClosePopupInfo()
        {
            (Activity as MainActivity).IsTabBarVisible = true;
            rlPopupInfoContainer.Visibility = ViewStates.Invisible;
            fabAddIdea.Visibility = ViewStates.Visible;
        }

        void ShowDraftInfo(ShowDraftIdeaInfoMessage message)
        {
            // The idea comes from the message sender; when the sender is not a
            // DraftIdeaCellViewModel the null-conditional gives null.
            DraftIdeaListItemModel draft = ((message as MvxMessage).Sender as DraftIdeaCellViewModel)?.Idea;

            SetupPopup(draft);
        }

        /// <summary>
        /// Messenger callbacks can arrive off the UI thread, so all view changes are sent to it.
        /// </summary>
        void SetupPopup(DraftIdeaListItemModel idea)
        {
            Activity.RunOnUiThread(() =>
            {
                // Removing before adding keeps exactly one close handler however many times the
                // popup is opened.
                ibClose.Click -= BtnClosePopup_TouchUpInside;
                ibClose.Click += BtnClosePopup_TouchUpInside;
                tvDraftName.Text = idea.Title;
                // The description is rendered as HTML by RichTextEditor, not set as plain text.
                tvDraftDescription.SetHTML(idea.Description);
                ((MainActivity)this.Activity).IsTabBarVisible = false;
                rlPopupInfoContainer.Visibility = ViewStates.Visible;
                fabAddIdea.Visibility = ViewStates.Gone;
            });
        }


        /// <summary>
        /// Same steps as ClosePopupInfo: shows the tab bar, makes the overlay invisible and brings
        /// back the add button.
        /// </summary>
        void BtnClosePopup_TouchUpInside(object sender, EventArgs e)
        {
            (Activity as MainActivity).IsTabBarVisible = true;
            rlPopupInfoContainer.Visibility = ViewStates.Invisible;
            fabAddIdea.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Progress changes raised while paused may have been missed, so the current value is read
        /// again; the tab bar is then hidden on every resume.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            SetProgress((Activity as MainActivity).InitialSyncState.LoadingProgress);

            (Activity as MainActivity).IsTabBarVisible = false;
        }

        /// <summary>
        /// Sync progress arrives as a fraction and the bar takes an int, e.g. 0.456 gives 45.6,
        /// truncated to 45; a missing bar makes this do nothing.
        /// </summary>
        public void SetProgress(float progress)
        {
            if (progressIndicator != null)
            {
                progressIndicator.Progress = (int)(progress * 100);
            }
        }

        /// <summary>
        /// Detaches the handlers added in OnCreateView and SetupFloatingMenu and resets the shared
        /// isFabOpen, so a new view starts with the menu closed.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            bntClearSearchField.Click -= BntClearSearchField_Click;
            lRefresh.Refresh -= LRefresh_Refresh;
            ibSearch.Click -= IbSearch_Click;
            btnBack.Click -= BtnBack_Click;
            
            // The sub-buttons are made invisible at once, with no animation, so a later view does
            // not see a half-open menu.
            fabAddIdeaWithText.Visibility = ViewStates.Invisible;
            fabAddIdeaFromGallery.Visibility = ViewStates.Invisible;
            fabAddIdeaFromAtherFiles.Visibility = ViewStates.Invisible;
            fabAddIdeaFromCamera.Visibility = ViewStates.Invisible;
            fabAddIdeaFromVideo.Visibility = ViewStates.Invisible;
            
            fabAddIdea.Click -= FabAddIdea_Click;
            fabAddIdeaWithText.Click -= FabAddIdeaWithText_Click;
            fabAddIdeaFromGallery.Click -= FabAddIdeaFromGallery_Click;
            fabAddIdeaFromAtherFiles.Click -= FabAddIdeaFromAtherFiles_Click;
            fabAddIdeaFromVideo.Click -= FabAddIdeaWithVideo_Click;
            fabAddIdeaFromCamera.Click -= FabAddIdeaFromCamera_Click;
            fabAddIdeaLikeTapToSpeech.Touch -= FabAddIdeaLikeTapToSpeech_Touch;

            // Unsubscribes SetSaveFileData from the event that carries picked file data.
            OnSaveFileData -= ViewModel.SetSaveFileData;

            ViewModel.RefreshDraftIdeaUI -= ViewModel_RefreshDraftIdeaUI;

            _messenger.Unsubscribe<ShowDraftIdeaInfoMessage>(_tokenOpenDraftInfo);
            if (progressIndicator != null)
                (Activity as MainActivity).InitialSyncState.SyncProgressChanged -= SetProgress;
            isFabOpen = false;
            // The keyboard may still be open from the search field, so it is closed here too.
            if (ViewModel.IsSearchEnable)
            {
                HideSoftwareKeyboard();
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Called from OnCreateView after the buttons are found; it also resolves _dialogService
        /// and links OnSaveFileData to the view model.
        /// </summary>
        private void SetupFloatingMenu()
        {
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            fabAddIdea.Click += FabAddIdea_Click;
            fabAddIdeaWithText.Click += FabAddIdeaWithText_Click;
            fabAddIdeaFromGallery.Click += FabAddIdeaFromGallery_Click;
            fabAddIdeaFromAtherFiles.Click += FabAddIdeaFromAtherFiles_Click;
            fabAddIdeaFromVideo.Click += FabAddIdeaWithVideo_Click;
            fabAddIdeaFromCamera.Click += FabAddIdeaFromCamera_Click;
            fabAddIdeaLikeTapToSpeech.Touch += FabAddIdeaLikeTapToSpeech_Touch;
            bgFabMenu.Click += BgFabMenu_Click;
            OnSaveFileData += ViewModel.SetSaveFileData;

        }
        /// <summary>
        /// The main button works as a toggle on the shared isFabOpen flag.
        /// </summary>
        private void FabAddIdea_Click(object sender, EventArgs e)
        {
            if (!isFabOpen) ShowFabMenu();
            else CloseFabMenu();
        }

        /// <summary>
        /// Leaves search mode: clears the key without raising a property change, so the bound text
        /// field is not updated from here, then reloads the list and swaps the title back.
        /// </summary>
        private void BtnBack_Click(object sender, EventArgs e)
        {
            ViewModel.IsSearchEnable = false;
            ViewModel.SetSearchKeyWithoutChangePropertyNotification(string.Empty);
            ViewModel.InitialRefresh(true,true);
            ShowHideSearchContainer();
        }

        /// <summary>
        /// Does nothing when the key is already null or empty; otherwise clearing SearchKey also
        /// empties the bound text field.
        /// </summary>
        private void BntClearSearchField_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ViewModel.SearchKey))
            {
                ViewModel.SearchKey = string.Empty;
            }
        }

        /// <summary>
        /// The non-short-circuit or evaluates both operands, so the search bar shows when
        /// IsSearchEnable is true or inverse is true, e.g. false and true shows it.
        /// </summary>
        private void ShowHideSearchContainer(bool inverse = false)
        {
            if (ViewModel.IsSearchEnable | inverse)
            {
                llSearchContainer.Visibility = ViewStates.Visible;
                // The bar starts transparent and fades in over 1000 ms, while the title container
                // is set to Gone at once.
                llSearchContainer.Alpha = 0;
                llSearchContainer.Animate().Alpha(1).SetDuration(1000);
                llDefaultTitleContainer.Animate().Alpha(0).SetDuration(1000);
                llDefaultTitleContainer.Visibility = ViewStates.Gone;
                // Focus goes to the search field first so that ShowSoftwareKeyboard opens the
                // keyboard for the focused view.
                etSearchValue.RequestFocus();
                ShowSoftwareKeyboard();
            }
            else
            {
                llSearchContainer.Animate().Alpha(0).SetDuration(1000);
                llSearchContainer.Visibility = ViewStates.Gone;
                llDefaultTitleContainer.Animate().Alpha(1).SetDuration(1000);
                llDefaultTitleContainer.Visibility = ViewStates.Visible;
                etSearchValue.ClearFocus();
                HideSoftwareKeyboard();
            }
        }

        /// <summary>
        /// Skipped when the fragment has no view; it targets whatever view currently has focus in
        /// the activity.
        /// </summary>
        private void ShowSoftwareKeyboard()
        {
            if (View != null)
            {
                var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.ShowSoftInput(Activity.CurrentFocus, 0);
            }
        }

        /// <summary>
        /// Skipped when the fragment has no view; hides the keyboard from this view's window.
        /// </summary>
        private void HideSoftwareKeyboard()
        {
            if (View != null)
            {
                var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(View.WindowToken, HideSoftInputFlags.None);

                // BuildVersionCodes.O is API 26, so this branch runs only on later releases.
                if (Build.VERSION.SdkInt > BuildVersionCodes.O)
                {
                    // The tab bar comes back only when the fragment manager holds one of the
                    // listed top-level fragments; this fragment's own type is in the list.
                    if (
                        (this.FragmentManager.Fragments.Any(f => f is FragmentDashboardView) ||
                         this.FragmentManager.Fragments.Any(f => f is FragmentVPDashboardView)) ||
                        this.FragmentManager.Fragments.Any(f => f is FragmentNewsView) ||
                        this.FragmentManager.Fragments.Any(f => f is FragmentDeliverView) ||
                        this.FragmentManager.Fragments.Any(f => f is FragmentMoreView) ||
                        this.FragmentManager.Fragments.Any(f => f is FragmentThinkView) ||
                        this.FragmentManager.Fragments.Any(f => f is FragmentDraftIdeasView))
                    {
                        (Activity as MainActivity).IsTabBarVisible = true;
                    }
                }
            }
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Toggles search mode in the view model and then shows or hides the search bar to match.
        /// </summary>
        private void IbSearch_Click(object sender, EventArgs e)
        {
            ViewModel.IsSearchEnable = !ViewModel.IsSearchEnable;
            ShowHideSearchContainer();
        }

        /// <summary>
        /// While search is active the spinner is turned off straight away.
        /// </summary>
        private void LRefresh_Refresh(object sender, EventArgs e)
        {
            if (ViewModel.IsSearchEnable)
            {
                (sender as MvxSwipeRefreshLayout).Refreshing = false;
            }
        }

        #endregion
        
        #region FabButtons event handlers

        void FabAddIdeaFromGallery_Click(object sender, EventArgs e)
        {
            ExecuteGalleryAction();
        }

        /// <summary>
        /// Closes the menu, creates a new idea and shows an action sheet with two choices: any file
        /// as an attachment, or an image-only pick as the cover.
        /// </summary>
        void ExecuteGalleryAction()
        {
            CloseFabMenu();

            _activeSelectionMediaType = MediaSelectionTypes.Gallery;
            _activeMediaType = MediaTypes.Image;
            _newIdeaOrSuggestionItem= new DraftIdeaListItemModel();
            ViewModel.NewDraftIdea = _newIdeaOrSuggestionItem;

            var actions = new Dictionary<string, Action>
            {
                {
                    "AS ATTACHMENT", async () =>
                    {
                        var result = await FileProcessManager.SelectFile("Pick a file", null);
                        // A null result means the picker was cancelled, so nothing is prepared or
                        // saved.
                        if (result != null)
                        {
                            await FileProcessManager.PrepareFileParams(result, OnSaveFileData, AttachingMode.Attachment);
                        }
                    }
                },
                {
                    "AS COVER", async () =>
                    {
                        var result = await FileProcessManager.SelectFile("Select picture", FilePickerFileType.Images);

                        if (result != null)
                        {
                            await FileProcessManager.PrepareFileParams(result, OnSaveFileData, AttachingMode.Cover);
                        }
                    }
                }
            };

            // The dictionary keys are the button labels and the values run when chosen.
            _dialogService.ActionSheet(actions, "Add media file");
        }

        /// <summary>
        /// Awaits the pick before closing the menu, so the menu stays open until the picker
        /// returns.
        /// </summary>
        async void FabAddIdeaFromAtherFiles_Click(object sender, EventArgs e)
        {
            await ExecuteOtherFileAction();
            CloseFabMenu();
        }

        /// <summary>
        /// Same path as the gallery attachment choice but without an action sheet: new idea, pick
        /// any file type, prepare it as an attachment unless cancelled.
        /// </summary>
        async Task ExecuteOtherFileAction()
        {
            _newIdeaOrSuggestionItem = new DraftIdeaListItemModel();
            ViewModel.NewDraftIdea = _newIdeaOrSuggestionItem;

            var result = await FileProcessManager.SelectFile("Pick a file", null);

            if (result != null)
            {
                await FileProcessManager.PrepareFileParams(result, OnSaveFileData, AttachingMode.Attachment);
            }
            CloseFabMenu();
        }

        /// <summary>
        /// Both permission requests run before either result is checked; the camera widget opens
        /// only when both report true, and the menu closes in either case.
        /// </summary>
        void FabAddIdeaWithVideo_Click(object sender, EventArgs e)
        {
            _selectedResultCode = VIDEO_RESULT_CODE;
            var videoPermissionResult = FileProcessManager.RequestPermissionsIfNeeded(Activity);
            var soundPermissionResult = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);

            if (videoPermissionResult && soundPermissionResult)
            {
                // The camera widget gets this fragment and the hidden add button so it can refer
                // to them after recording.
                vCameraDialog.ParentFragment = this;
                fabAddIdea.Visibility = ViewStates.Gone;
                vCameraDialog.AddButton = fabAddIdea;

                (this.Activity as MainActivity).IsTabBarVisible = false;

                // The widget gets a new idea with Status Queued, the PreDeliver phase and the view
                // model's name; the other arguments are null.
                vCameraDialog.SetupCamera(null, null, null, new DraftIdeaListItemModel { Status = IdeaStatuses.Queued },
                                                        null, ChallengePhases.PreDeliver, null, nameof(DraftIdeasViewModel));

                vCameraDialog.Visibility = ViewStates.Visible;
            }
            CloseFabMenu();
        }

        /// <summary>
        /// ExecuteCameraAction decides between video and photo from _activeMediaType.
        /// </summary>
        void FabAddIdeaFromCamera_Click(object sender, EventArgs e)
        {
            ExecuteCameraAction();
            CloseFabMenu();
        }

        void ExecuteCameraAction()
        {
            PickImageFromCamera(_activeMediaType);
            CloseFabMenu();
        }

        /// <summary>
        /// The text route opens the add idea screen through the view model command and hides the
        /// tab bar first.
        /// </summary>
        void FabAddIdeaWithText_Click(object sender, EventArgs e)
        {
            CloseFabMenu();
            _activeMediaType = MediaTypes.Text;
            (this.Activity as MainActivity).IsTabBarVisible = false;
            ViewModel.ShowAddIdeaViewCommand.Execute(null);
        }


        /// <summary>
        /// Touch fires for every motion event, so only the finger-up event goes on; down and move
        /// events return at once.
        /// </summary>
        void FabAddIdeaLikeTapToSpeech_Touch(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action != MotionEventActions.Up)
                return;
            var permissionSound = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);

            // Without sound permission only the menu closes; with it, the microphone widget opens
            // in the same way as the camera widget in the video route.
            if (permissionSound)
            {
                vMicWidget.ParentFragment = this;
                fabAddIdea.Visibility = ViewStates.Gone;
                vMicWidget.AddButton = fabAddIdea;

                (this.Activity as MainActivity).IsTabBarVisible = false;

                vMicWidget.SetupMic(null, null, null, new DraftIdeaListItemModel { Status = IdeaStatuses.Queued },
                                                        ChallengePhases.PreDeliver, null, nameof(DraftIdeasViewModel));

                vMicWidget.Visibility = ViewStates.Visible;
            }

            CloseFabMenu();
        }

        /// <summary>
        /// Sets the flag first, shows the sub-buttons, dims the background and slides each button
        /// up by its own dimension resource.
        /// </summary>
        void ShowFabMenu()
        {
            isFabOpen = true;
            fabAddIdeaWithText.Visibility = ViewStates.Visible;
            fabAddIdeaFromGallery.Visibility = ViewStates.Visible;
            fabAddIdeaFromAtherFiles.Visibility = ViewStates.Visible;
            fabAddIdeaFromCamera.Visibility = ViewStates.Visible;
            fabAddIdeaFromVideo.Visibility = ViewStates.Visible;
            fabAddIdeaLikeTapToSpeech.Visibility = ViewStates.Visible;

            bgFabMenu.Visibility = ViewStates.Visible;
            tvAddDraftMessage.Visibility = ViewStates.Visible;

            // The main button turns 135 degrees and shows the close icon while the menu is open.
            fabAddIdea.Animate().Rotation(135);
            fabAddIdea.SetImageResource(Resource.Drawable.ic_close);
            bgFabMenu.Animate().Alpha(1);

            // Each button has a different offset, from standard_75 to standard_125, so they stack
            // above the main button without overlapping.
            fabAddIdeaWithText.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_115)).Rotation(0);
            fabAddIdeaFromGallery.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_75)).Rotation(0);
            fabAddIdeaFromAtherFiles.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_85)).Rotation(0);
            fabAddIdeaFromCamera.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_95)).Rotation(0);
            fabAddIdeaFromVideo.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_105)).Rotation(0);
            fabAddIdeaLikeTapToSpeech.Animate().TranslationY(-Resources.GetDimension(Resource.Dimension.standard_125)).Rotation(0);
        }

        /// <summary>
        /// Clears the flag at once, so a closing animation that ends after the menu has been
        /// reopened leaves the buttons alone.
        /// </summary>
        void CloseFabMenu()
        {
            isFabOpen = false;
            fabAddIdea.Animate().Rotation(0);
            fabAddIdea.SetImageResource(Resource.Drawable.ic_plus_main);
            bgFabMenu.Animate().Alpha(0);

            fabAddIdeaWithText.Animate().TranslationY(0).Rotation(90);
            fabAddIdeaFromGallery.Animate().TranslationY(0).Rotation(90);
            fabAddIdeaFromAtherFiles.Animate().TranslationY(0).Rotation(90);
            fabAddIdeaFromCamera.Animate().TranslationY(0).Rotation(90);
            fabAddIdeaFromVideo.Animate().TranslationY(0).Rotation(90);
            // Only the last button's animation carries the listener; when it ends, the background
            // and all six sub-buttons are set to Gone if the menu is still closed.
            fabAddIdeaLikeTapToSpeech.Animate().TranslationY(0).Rotation(90)
                .SetListener(new FabAnimatorListener(bgFabMenu, fabAddIdeaWithText, fabAddIdeaFromGallery, fabAddIdeaFromAtherFiles,
                    fabAddIdeaFromCamera, fabAddIdeaFromVideo,fabAddIdeaLikeTapToSpeech)); //pass all the view objects to be hiden on animation end.

            //HIDE THOSE VIEWS
            fabAddIdeaWithText.Visibility = ViewStates.Invisible;
            // The buttons are made invisible right away, so they cannot be tapped while they slide
            // back.
            fabAddIdeaFromGallery.Visibility = ViewStates.Invisible;
            fabAddIdeaFromAtherFiles.Visibility = ViewStates.Invisible;
            fabAddIdeaFromCamera.Visibility = ViewStates.Invisible;
            fabAddIdeaFromVideo.Visibility = ViewStates.Invisible;
            fabAddIdeaLikeTapToSpeech.Visibility = ViewStates.Invisible;
            tvAddDraftMessage.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Video opens the system video capture activity with VIDEO_RESULT_CODE, only when attached
        /// to an activity; any other type shows a photo action sheet.
        /// </summary>
        private void PickImageFromCamera(MediaTypes type)
        {
            if (type == MediaTypes.Video)
            {
                Intent intent = new Intent(Android.Provider.MediaStore.ActionVideoCapture);

                if (Activity != null)
                    StartActivityForResult(intent, VIDEO_RESULT_CODE);
            }
            else
            {
                // A new idea is created before the sheet, so the captured photo belongs to a fresh
                // draft.
                _newIdeaOrSuggestionItem = new DraftIdeaListItemModel();
                ViewModel.NewDraftIdea = _newIdeaOrSuggestionItem;

                var actions = new Dictionary<string, Action>
                    {
                        {
                            "AS ATTACHMENT",
                            async () =>
                            {
                                // CapturePhotoAsync opens the camera; a cancelled capture gives
                                // null and is ignored.
                                var result =  await MediaPicker.CapturePhotoAsync(new MediaPickerOptions()
                                {
                                    Title = "Take a picture"
                                });

                                if (result != null)
                                {
                                    await FileProcessManager.PrepareFileParams(result, OnSaveFileData, AttachingMode.Attachment);
                                }
                            }
                        },
                        {
                            "AS COVER",
                            async () =>
                            {
                                var result =  await MediaPicker.CapturePhotoAsync(new MediaPickerOptions()
                                {
                                    Title = "Take a picture"
                                });

                                if (result != null)
                                {
                                    await FileProcessManager.PrepareFileParams(result, OnSaveFileData, AttachingMode.Cover);
                                }
                            }
                        }
                    };

                // The two choices differ only in AttachingMode, attachment or cover.
                _dialogService.ActionSheet(actions, "Add Photo");
            }


        }


        #endregion

        /// <summary>
        /// Animation listener that hides the views it was given when a closing animation ends; its
        /// other callbacks do nothing.
        /// </summary>
        class FabAnimatorListener : Java.Lang.Object, Animator.IAnimatorListener
        {
            private View[] viewsToHide;

            public FabAnimatorListener(params View[] viewsToHide) : base()
            {
                this.viewsToHide = viewsToHide;
            }

            public void OnAnimationCancel(Animator animation)
            {

            }

            /// <summary>
            /// Checks the shared static flag so views stay visible when the menu was reopened
            /// before the animation finished.
            /// </summary>
            public void OnAnimationEnd(Animator animation)
            {
                if (!FragmentDraftIdeasView.isFabOpen)
                    foreach (var v in viewsToHide)
                        v.Visibility = ViewStates.Gone;
            }

            public void OnAnimationRepeat(Animator animation)
            {

            }

            public void OnAnimationStart(Animator animation)
            {

            }
        }
        /// <summary>
        /// A tap anywhere on the overlay closes the popup.
        /// </summary>
        void RlPopupInfoContainer_Click(object o, EventArgs e)
        {
            ClosePopupInfo();
        }
        /// <summary>
        /// A tap on the dimmed background closes the floating menu.
        /// </summary>
        void BgFabMenu_Click(object o, EventArgs e)
        {
            CloseFabMenu();
        }
    }
}
