/*
 * Android fragment that shows one challenge's chat: it inflates the layout, binds its views to
 * ChallengeChatViewModel, and handles the announcement menu, the announcement compose and edit
 * panel, and the editing of an existing message. Input flows from taps and the text editors into
 * view-model commands, and view-model events come back to refresh the list, scroll it to the
 * bottom, clear the input or raise the announcement field. An edit starts when a
 * ShowEditedInfoMessage arrives through the messenger, which stores the message in
 * ChatItemCellViewModel for the next send. Messages are marked read once, on the first focus of
 * the input or on a later scroll, and whichever fires first detaches both handlers. OnCreateView
 * attaches every view-model event and the messenger subscription, and OnDestroyView removes them.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using FFImageLoading;
using FFImageLoading.Cross;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.LiveChat;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think.Chat
{
    /// <summary>
    /// Presented in MainViewModel's content frame and added to the back stack; the second base type
    /// argument is a tuple of a Guid, idea details, a timestamp, header details and vote info.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true, EnterAnimation = Resource.Animation.translate_slide_in)]
    [Register(nameof(FragmentChallengeChatView))]
    public class FragmentChallengeChatView :
        TIDGenericBaseMvxFragment<
            ChallengeChatViewModel,
            System.Tuple<
                System.Guid,
                IdeaExtendedDetails,
                DateTimeOffset,
                ChallengeHeaderDetailsModel,
                ChallengeVoteInfo>>
    {
        /// <summary>
        /// Kept so OnDestroyView can dispose it and stop ShowEditInfoWindow calls; the MvvmCross
        /// messenger holds subscriptions weakly by default, so the token must stay referenced for
        /// the subscription to last.
        /// </summary>
        private MvxSubscriptionToken _tokenOpenAchievementInfo;
        private IMvxMessenger _messenger;
        /// <summary>
        /// Resolved when the fragment is constructed; its CurentTheme value picks colours in the
        /// bound setters, OnCreateView and ShowEditInfoWindow.
        /// </summary>
        ISettings settings = Mvx.IoCProvider.Resolve<ISettings>();

        private RelativeLayout rlAnnouncementField, rlEditedMessage, fragmentContainer;
        LinearLayout separator;
        RelativeLayout edit_menu_announcement;
        MvxRecyclerView rvChatMessages;
        RichTextEditor etMessage;
        MvxChallengeChatAdapter chatAdapter;
        LinearLayoutManager layoutManager;

        MvxSwipeRefreshLayout lRefresh;
        FragmentInfoView infoView;

        private FragmentUserProfileWidget vUserProfile;

        private MvxSvgCachedImageView ivPeopleIcon, ivMoreIcon, ivArrowIcon;
        private TextView tvEditedMessage, tvAnnouncement, tvPost, tvEditAnnouncement, tvMake_announcement,
            tvUnacceptableAnnouncementLength;
        private LinearLayout llPost, llNotifyParticipants;
        private RelativeLayout rlMakeEditAnnouncement;
        private RichTextEditor etAnnouncement;
        private RelativeLayout rlErrorMessage, rlErrorMessage2, rlEditedMessageLayout;
        private LinearLayout
            llErrorMessageSeparator,
            llErrorMessageSeparator2;

        private CheckBox checkbox_notify_participants;
        /// <summary>
        /// Message under edit, set by ShowEditInfoWindow and passed to SendMessageCommand by both
        /// send handlers; it stays null until an edit message arrives.
        /// </summary>
        ChatItemCellViewModel chatItemCellViewModel;

        public ChatItemCellViewModel ChatItemCellViewModel
        {
            set => chatItemCellViewModel = value;
            get => chatItemCellViewModel;
        }

        private string CloseIconWhite => "close_icon_white.svg";
        private string CloseIcon => "close_icon.svg";

        /// <summary>
        /// Compared with ivArrowIcon.ImagePath in the AnnouncementText setter to decide whether the
        /// announcement is shown shortened.
        /// </summary>
        private string ArrowDown => "arrow_down.svg";


        /// <summary>
        /// Backing flags for properties that the binding set writes from the view model; most
        /// setters also repaint views, so they need the view fields assigned first.
        /// </summary>
        bool _isAnouncementUpdate, _isAnnouncement, _canSendAnnouncement;
        string _announcementText;

        public bool IsAnouncementUpdate
        {
            set
            {
                _isAnouncementUpdate = value;
            }
            get => _isAnouncementUpdate;
        }

        /// <summary>
        /// Bound to IsAnnouncementVisible, the same flag that shows rlAnnouncementField. When true
        /// it recolours the field and the menu by theme and relabels the menu entry for a new
        /// announcement; when false it restores the plain label.
        /// </summary>
        public bool IsAnnouncement
        {
            set
            {
                _isAnnouncement = value;
                if (value)
                {
                    if (settings.CurentTheme == 4)
                    {
                        rlAnnouncementField.SetBackgroundColor(Color.ParseColor("#212E3F"));
                        edit_menu_announcement.SetBackgroundColor(Color.ParseColor("#213D59"));
                    }
                    else
                    {
                        rlAnnouncementField.SetBackgroundColor(Color.White);
                        edit_menu_announcement.SetBackgroundColor(Color.White);
                        separator.Visibility = ViewStates.Gone;
                    }

                    tvMake_announcement.Text = "Make new announcement";
                }
                else
                {
                    tvMake_announcement.Text = "Make announcement";

                    if(settings.CurentTheme == 8)
                    {
                        separator.Visibility = ViewStates.Visible;
                    }
                }
            }
            get => _isAnnouncement;
        }

        /// <summary>
        /// Bound to the view model's CanSendAnnouncement. The grey #A3A3A3 set here when sending is
        /// not allowed is the exact colour LlPost_Click checks to ignore taps, so the two must
        /// change together.
        /// </summary>
        public bool CanSendAnnouncement
        {
            set
            {
                _canSendAnnouncement = value;
                if (value)
                {
                    if (settings.CurentTheme == 4)
                    {
                        tvPost.SetTextColor(Color.White);
                    }
                    else
                    {
                        tvPost.SetTextColor(Color.Black);
                    }

                    llPost.Clickable = true;
                }
                else
                {
                    tvPost.SetTextColor(Color.ParseColor("#A3A3A3"));
                    llPost.Clickable = false;
                }
            }
            get => _canSendAnnouncement;
        }

        /// <summary>
        /// While the arrow shows ArrowDown, only the first 41 characters are shown, followed by
        /// "..."; a 50-character text displays as 41 characters plus "...", while 41 characters or
        /// fewer display whole. The choice is made when the text is pushed, from the arrow image
        /// shown at that moment. The full text stays in _announcementText for editing.
        /// </summary>
        public string AnnouncementText
        {
            set
            {
                _announcementText = value;
                if ((string)ivArrowIcon.ImagePath == ArrowDown)
                {
                    tvAnnouncement.Text = value.Length > 41 ? value.Substring(0, 41) + "..." : value;
                }
                else
                {
                    tvAnnouncement.Text = value;
                }
            }
            get => _announcementText;
        }

        /// <summary>
        /// counter lets RvChatMessages_ScrollChange skip the first scroll event it receives; it is
        /// only ever incremented from 0 to 1.
        /// </summary>
        int rlBackground, counter;
        /// <summary>
        /// Bound to PreperedMessages.Count, so every change in the message count recolours the list
        /// through UpdateBindings.
        /// </summary>
        public int RlBackground
        {
            set
            {
                rlBackground = value;
                UpdateBindings(value);
            }
            get => rlBackground;
        }

        /// <summary>
        /// Order matters: the messenger subscription, then the base call, then BindingInflate, then
        /// control lookups, the adapter and the binding set. Click handlers, the info view and the
        /// theme colours come last. Bound setters touch fields assigned here, so the lookups must
        /// run before set.Apply.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            _tokenOpenAchievementInfo = _messenger.Subscribe<ShowEditedInfoMessage>(ShowEditInfoWindow);

            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate inflates the layout with MvvmCross binding support against this
            // fragment's binding context; the root is null, so the view is not attached here.
            var view = this.BindingInflate(Resource.Layout.fragment_chat_challenge_view, null);

            fragmentContainer = view.FindViewById<RelativeLayout>(Resource.Id.fragment_container);
            //User profile widget (based on fragment)
            vUserProfile = UIExtensions.AddUserProfileWidget(this, fragmentContainer, this);
            vUserProfile.IsRow = true;

            #region Getting all the controlls

            //RelativeLayouts
            RelativeLayout rlEditProject = view.FindViewById<RelativeLayout>(Resource.Id.edit_menu_project);
            
            LinearLayout llAnnouncementPlus = view.FindViewById<LinearLayout>(Resource.Id.llAnnouncementPlus); 
            tvAnnouncement = view.FindViewById<TextView>(Resource.Id.tvAnnouncement);
            TextView tvEdit_project = view.FindViewById<TextView>(Resource.Id.tvEdit_project);
            TextView tvEdit_announcement = view.FindViewById<TextView>(Resource.Id.tvEdit_announcement);
            TextView tvDelete_announcement = view.FindViewById<TextView>(Resource.Id.tvDelete_announcement);
            tvMake_announcement = view.FindViewById<TextView>(Resource.Id.tvMake_announcement);
            edit_menu_announcement = view.FindViewById<RelativeLayout>(Resource.Id.edit_menu_announcement);
            separator = view.FindViewById<LinearLayout>(Resource.Id.separator);
            TextView tvClose = view.FindViewById<TextView>(Resource.Id.tvClose);

            LinearLayout llSendMessage = view.FindViewById<LinearLayout>(Resource.Id.llSendMessage);
            RelativeLayout rlNoInternetConnection = view.FindViewById<RelativeLayout>(Resource.Id.rlNoInternetConnection);
            RelativeLayout rlChatNotPosibble = view.FindViewById<RelativeLayout>(Resource.Id.rlChatNotPosibble);
            Button btnSendMessage = view.FindViewById<Button>(Resource.Id.btnSendMessage);

            RelativeLayout rlZeroState = view.FindViewById<RelativeLayout>(Resource.Id.rlZeroState);
            Button btnReloadData = view.FindViewById<Button>(Resource.Id.btnReloadData);

            AppImageView ivReloadData = view.FindViewById<AppImageView>(Resource.Id.ivReloadData);

            RelativeLayout rlLoadingErrorMessage = view.FindViewById<RelativeLayout>(Resource.Id.rlLoadingErrorMessage);
            tvEditAnnouncement = view.FindViewById<TextView>(Resource.Id.tvEditAnnouncement);

            llNotifyParticipants = view.FindViewById<LinearLayout>(Resource.Id.llNotifyParticipants);

            //MvxSwipeRefreshLayout
            lRefresh = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.lRefresh);

            //MvxSvgCachedImageViews
            ivPeopleIcon = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivPeopleIcon);
            ivMoreIcon = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivMoreIcon);

            LinearLayout llAvatarRight = view.FindViewById<LinearLayout>(Resource.Id.llAvatarRight);
            MvxSvgCachedImageView ivMoreIconRight = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivMoreIconRight);
            ivArrowIcon = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivArrowIcon);
            MvxSvgCachedImageView ivCloseIcon = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivCloseIcon);
            MvxSvgCachedImageView ivAchievementIcon = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAchievementIcon);

            RelativeLayout rlDeleteAnnouncement = view.FindViewById<RelativeLayout>(Resource.Id.rlDeleteAnnouncement);

            MvxSvgCachedImageView ivBellIcon = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivBellIcon);
            MvxSvgCachedImageView ivAchievementIconRight = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAchievementIconRight);

            rlErrorMessage = view.FindViewById<RelativeLayout>(Resource.Id.rlErrorMessage);
            rlErrorMessage2 = view.FindViewById<RelativeLayout>(Resource.Id.rlErrorMessage2);
            rlEditedMessageLayout = view.FindViewById<RelativeLayout>(Resource.Id.rlEditedMessageLayout);

            //Buttons
            Button bEditedMessage = view.FindViewById<Button>(Resource.Id.bEditedMessage);

            //TextViews
            TextView tvAChallengeHasEnded = view.FindViewById<TextView>(Resource.Id.tvAChallengeHasEnded);
            tvEditedMessage = view.FindViewById<TextView>(Resource.Id.tvEditedMessage);

            //RichTextEditors
            etMessage = view.FindViewById<RichTextEditor>(Resource.Id.etMessage);

            //Buttons
            Button bPostAnnouncement = view.FindViewById<Button>(Resource.Id.bPostAnnouncement);

            TextView tvZeroStateText = view.FindViewById<TextView>(Resource.Id.tvZeroStateText);
            TextView tvZeroStateDescription = view.FindViewById<TextView>(Resource.Id.tvZeroStateDescription);

            //LinearLayouts
            LinearLayout
                llSendMessageCenter = view.FindViewById<LinearLayout>(Resource.Id.llSendMessageCenter),
                llSendMessageRight = view.FindViewById<LinearLayout>(Resource.Id.llSendMessageRight);

            checkbox_notify_participants = view.FindViewById<CheckBox>(Resource.Id.checkbox_notify_participants);


            LinearLayout llMessageLimitationRow = view.FindViewById<LinearLayout>(Resource.Id.llMessageLimitationRow);
            llErrorMessageSeparator = view.FindViewById<LinearLayout>(Resource.Id.llErrorMessageSeparator);
            llErrorMessageSeparator2 = view.FindViewById<LinearLayout>(Resource.Id.llErrorMessageSeparator2);
            LinearLayout llSeparator = view.FindViewById<LinearLayout>(Resource.Id.llSeparator);
            LinearLayout llSeparator2 = view.FindViewById<LinearLayout>(Resource.Id.llSeparator2);
            rlEditedMessage = view.FindViewById<RelativeLayout>(Resource.Id.rlEditedMessage);

            rlAnnouncementField = view.FindViewById<RelativeLayout>(Resource.Id.rlAnnouncementField);

            LinearLayout llDeleteAnnouncement = view.FindViewById<LinearLayout>(Resource.Id.llDeleteAnnouncement);

            MvxSvgCachedImageView ivCloseMessageError2 = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivCloseMessageError2);

            rlMakeEditAnnouncement = view.FindViewById<RelativeLayout>(Resource.Id.rlMakeEditAnnouncement);
            llPost = view.FindViewById<LinearLayout>(Resource.Id.llPost);
            tvPost = view.FindViewById<TextView>(Resource.Id.tvPost);

            LinearLayout llСtionsAnnouncementField = view.FindViewById<LinearLayout>(Resource.Id.llСtionsAnnouncementField);

            MvxSvgCachedImageView ivXAnnouncementField = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivXAnnouncementField);
            etAnnouncement = view.FindViewById<RichTextEditor>(Resource.Id.etAnnouncement);

            //RelativeLayouts
            RelativeLayout rlYouFilledEnoughButton = view.FindViewById<RelativeLayout>(Resource.Id.rlYouFilledEnoughButton);

            LinearLayout llIconButtonCenter = view.FindViewById<LinearLayout>(Resource.Id.llIconButtonCenter);

            tvUnacceptableAnnouncementLength = view.FindViewById<TextView>(Resource.Id.tvUnacceptableAnnouncementLength);

            #endregion

            // Paired with the removals in OnDestroyView; both handlers use chatAdapter and
            // rvChatMessages.
            base.ViewModel.OnSendCompleted += OnSendCompleted;
            base.ViewModel.OnDataLoaded += ViewModel_OnDataLoaded;

            rvChatMessages = view.FindViewById<MvxRecyclerView>(Resource.Id.rvChatMessages);

            if (rvChatMessages != null)
            {
                // StackFromEnd fills the list from the bottom, so the latest messages sit next to
                // the input even when the list is short.
                layoutManager = new LinearLayoutManager(Activity)
                {
                    StackFromEnd = true
                };

                // The adapter shares the fragment's binding context so its cells bind through it;
                // when it reports all messages drawn, the list scrolls to the bottom.
                chatAdapter = new MvxChallengeChatAdapter(this.BindingContext as IMvxAndroidBindingContext);
                chatAdapter.vUserInfo = vUserProfile;

                chatAdapter.OnAllMessageDrowed += ChatAdapter_OnAllMessageDrowed;

                rvChatMessages.SetLayoutManager(layoutManager);
                rvChatMessages.Adapter = chatAdapter;
            }

            var set = this.CreateBindingSet<FragmentChallengeChatView, ChallengeChatViewModel>();

            // A "Hidden" binding with InverseValueBooleanConverter shows a view when its flag is
            // true; for example, IsErrorMessageVisible true becomes Hidden false.
            set.Bind(bEditedMessage).To(v => v.CloseViewCommand);
            set.Bind(tvAChallengeHasEnded).For(v => v.Text).To(v => v.Title);

            set.Bind(ivPeopleIcon).For(v => v.ImagePath).To(v => v.PeopleImage);
            set.Bind(ivMoreIcon).For(v => v.ImagePath).To(v => v.MoreImage);

            // llSendMessage is hidden while the challenge is closed; its click opens the
            // announcement menu through IvMoreIcon_Click.
            set.Bind(llSendMessage).For("Hidden").To(v => v.IsChallengeClosed);

            set.Bind(ivMoreIconRight).For(v => v.ImagePath).To(v => v.LoudSpeakerImage);

            set.Bind(tvClose).To(v => v.ProjectHeaderInfo.ParticipantsCount);
            set.Bind(rvChatMessages).For(v => v.ItemsSource).To(v => v.PreperedMessages);

            // The list is visible only while IsAllDataFilled is true.
            set.Bind(rvChatMessages).For("Hidden").To(v => v.IsAllDataFilled).WithConversion<InverseValueBooleanConverter>();

            
            // Binding the count rather than the list makes RlBackground's setter rerun each time
            // messages are added or removed.
            set.Bind(this).For(v => v.RlBackground).To(vm => vm.PreperedMessages.Count);

            set.Bind(ivCloseIcon).For(v => v.ImagePath).To(v => v.CloseBlueImage);
            set.Bind(ivAchievementIcon).For(v => v.ImagePath).To(v => v.CheckBlueImage);

            // The edit cancel and confirm groups show only while IsEditing is true;
            // rlDeleteAnnouncement below uses the plain flag, so it hides during editing.
            set.Bind(llSendMessageCenter).For("Hidden").To(v => v.IsEditing).WithConversion<InverseValueBooleanConverter>();
            set.Bind(llSendMessageRight).For("Hidden").To(v => v.IsEditing).WithConversion<InverseValueBooleanConverter>();

            set.Bind(rlDeleteAnnouncement).For("Hidden").To(v => v.IsEditing);

            set.Bind(ivBellIcon).For(v => v.ImagePath).To(v => v.ErrorImage);
            set.Bind(ivAchievementIconRight).For(v => v.ImagePath).To(v => v.ErrorImage);

            set.Bind(rlErrorMessage).For("Hidden").To(v => v.IsErrorMessageVisible).WithConversion<InverseValueBooleanConverter>();
            set.Bind(rlErrorMessage2).For("Hidden").To(v => v.IsSendEmptyMessageErrorVisible).WithConversion<InverseValueBooleanConverter>();

            set.Bind(tvZeroStateDescription).For(v => v.Text).To(v => v.ZeroStateDescription);
            set.Bind(tvZeroStateText).For(v => v.Text).To(v => v.ZeroStateText);
            
            // Pulling to refresh runs LoadMoreCommand, the spinner follows IsLoadingData, and the
            // whole layout hides when the initial sync failed.
            set.Bind(lRefresh).For(v => v.Refreshing).To(v => v.IsLoadingData);
            set.Bind(lRefresh).For("Refresh").To(vm => vm.LoadMoreCommand);
            set.Bind(lRefresh).For("Hidden").To(v => v.IsInitialSyncFailed);

            //Announcement

            set.Bind(rlAnnouncementField).For("Hidden").To(v => v.IsAnnouncementVisible).WithConversion<InverseValueBooleanConverter>();

            //Menu to edit the message
            set.Bind(tvEdit_announcement).For("Hidden").To(v => v.IsEditAnnouncementPossible).WithConversion<InverseValueBooleanConverter>();
            set.Bind(tvDelete_announcement).For("Hidden").To(v => v.IsDeleteAnnouncementPossible).WithConversion<InverseValueBooleanConverter>();
            set.Bind(tvMake_announcement).For("Hidden").To(v => v.IsMakeAnnouncementPossible).WithConversion<InverseValueBooleanConverter>();
            
            // Drives the IsAnnouncement setter, which repaints the field and relabels the make
            // entry.
            set.Bind(this).For(v => v.IsAnnouncement).To(vm => vm.IsAnnouncementVisible);

            //state AnnouncementArrow Image
            set.Bind(ivArrowIcon).For("Hidden").To(v => v.IsAnnouncementArrowVisible).WithConversion<InverseValueBooleanConverter>();
            set.Bind(ivArrowIcon).For(v => v.ImagePath).To(v => v.ArrowImage);

            // Bound to this property rather than to tvAnnouncement so the setter can apply the
            // 41-character shortening.
            set.Bind(this).For(v => v.AnnouncementText).To(vm => vm.AnnouncementText);

            set.Bind(etMessage).To(v => v.SendingMessage);

            #region // Message

            set.Bind(etMessage).For(v => v.Hint).To(vm => vm.Placeholder);

            #endregion

            #region // Announcement

            set.Bind(ivCloseMessageError2).For(v => v.ImagePath).To(v => v.CloseImage);
            set.Bind(ivXAnnouncementField).For(v => v.ImagePath).To(v => v.MoreImage);

            set.Bind(etAnnouncement).For(v => v.Hint).To(vm => vm.AnnouncementPlaceholder);
            set.Bind(etAnnouncement).To(v => v.SendingAnnouncement);

            #endregion

            set.Bind(this).For(v => v.CanSendAnnouncement).To(vm => vm.CanSendAnnouncement);

            // Declared TwoWay; the click handlers write "Update" or "Post" here, and LlPost_Click
            // reads this text to choose between updating and posting.
            set.Bind(tvPost).For(v => v.Text).To(v => v.ButtonPostUpdateAnnouncementText).TwoWay();
            set.Bind(tvUnacceptableAnnouncementLength).For(v => v.Text).To(v => v.UnacceptableAnnouncement);

            // Full-screen states: loading error when chat is not possible, no-connection panel,
            // zero state, and chat-not-possible panel.
            set.Bind(rlLoadingErrorMessage).For("Hidden").To(v => v.IsChatPossible).WithConversion<InverseValueBooleanConverter>();
            set.Bind(rlNoInternetConnection).For("Hidden").To(v => v.IsZeroStateHidden);

            set.Bind(rlZeroState).For("Hidden").To(v => v.IsAllDataFilledFullScreen).WithConversion<InverseValueBooleanConverter>();
            set.Bind(rlChatNotPosibble).For("Hidden").To(v => v.IsConnectedToInternetFullScreen).WithConversion<InverseValueBooleanConverter>();

            // Bindings take effect here, so bound setters such as IsAnnouncement and
            // AnnouncementText can run from this point on, using fields assigned above.
            set.Apply();

            #region Mannual control to set focus to edittext

            // First focus of the input marks all messages read; the scroll handler is attached
            // later, when the view model raises OnTimeForScrollListener.
            etMessage.FocusChange += FocusChange;
            base.ViewModel.OnTimeForScrollListener += ViewModel_OnTimeForScrollListener;
            base.ViewModel.OnSendMessageCommandExecuted += ViewModel_OnSendMessageCommandExecuted;
            base.ViewModel.OnAnnouncementVisible += ViewModel_OnAnnouncementVisible;
            base.ViewModel.OnLoadMore += ViewModel_OnLoadMore;

            // bPostAnnouncement sends the chat input, with the message under edit if any, through
            // SendMessageCommand.
            bPostAnnouncement.Click += BtnSendMessage_Click;
            ivArrowIcon.Click += IvArrowIcon_Click;
            tvDelete_announcement.Click += TvDelete_announcement_Click;
            tvMake_announcement.Click += TvMake_announcement_Click;
            ivCloseMessageError2.Click += IvCloseIcon_Click;
            llPost.Click += LlPost_Click;
            tvEdit_announcement.Click += TvEdit_announcement_Click;
            llSendMessageCenter.Click += IvCloseBlueIcon_Click;
            llSendMessageRight.Click += IvCheckBlueIcon_Click;
            checkbox_notify_participants.Click += Checkbox_notify_participants_Click;

            #endregion
            // The info view's snackbar action reruns the initial load with InitialRefresh(true).
            infoView = UIExtensions.AddInfoView(this);
            infoView.IsChatConnectionMessageSupport = true;
            infoView.OnSnackbarAction += () =>
            {
                base.ViewModel.InitialRefresh(true);
            };

            // llSendMessage opens the announcement menu, the right avatar opens challenge details,
            // and the project edit entry closes this view.
            llSendMessage.Click += IvMoreIcon_Click;
            llAvatarRight.Click += TvParticipantsCount_Click;
            tvEdit_project.Click += Edit_menu_project_Click;

            ivReloadData.SetColorFilter(Color.ParseColor("#2893D8"));

            #region Theme setting

            // Only CurentTheme 4 takes the first branch; every other value gets the second set of
            // colours and visibilities.
            if (settings.CurentTheme == 4)
            {
                llMessageLimitationRow.SetBackgroundColor(Color.ParseColor("#213D59"));
                rlErrorMessage.SetBackgroundColor(Color.ParseColor("#4B4842"));
                rlErrorMessage2.SetBackgroundColor(Color.ParseColor("#4B4842"));
                rlNoInternetConnection.SetBackgroundColor(Color.ParseColor("#1B232D"));
                separator.Visibility = ViewStates.Gone;
                rlMakeEditAnnouncement.SetBackgroundColor(Color.ParseColor("#1B232D"));
                rlYouFilledEnoughButton.SetBackgroundColor(Color.ParseColor("#212E3F"));
                llIconButtonCenter.Visibility = ViewStates.Gone;
                ivCloseMessageError2.ImagePath = CloseIconWhite;
                llAnnouncementPlus.Visibility = ViewStates.Gone;
                llDeleteAnnouncement.SetBackgroundColor(Color.ParseColor("#A3A3A3"));
                rlEditProject.SetBackgroundColor(Color.ParseColor("#212E3F"));

            }
            else
            {
                llMessageLimitationRow.SetBackgroundResource(Resource.Drawable.AnnouncementLayoutBackground);
                rlErrorMessage.SetBackgroundColor(Color.ParseColor("#FFECC6"));
                rlErrorMessage2.SetBackgroundColor(Color.ParseColor("#FFECC6"));
                rlNoInternetConnection.SetBackgroundColor(Color.White);
                separator.Visibility = ViewStates.Visible;
                rlMakeEditAnnouncement.SetBackgroundColor(Color.White);
                rlYouFilledEnoughButton.SetBackgroundColor(Color.White);
                llIconButtonCenter.Visibility = ViewStates.Visible;
                ivCloseMessageError2.ImagePath = CloseIcon;
                llAnnouncementPlus.Visibility = ViewStates.Visible;
                llDeleteAnnouncement.SetBackgroundColor(Color.ParseColor("#DEDFE1"));
                rlEditProject.SetBackgroundColor(Color.White);

            }

            #endregion

            return view;
        }

        /// <summary>
        /// Passes the checkbox's new checked state to NotifyParticipants after each tap.
        /// </summary>
        private void Checkbox_notify_participants_Click(object sender, EventArgs e)
        {
            if ((sender as CheckBox).Checked)
                base.ViewModel.NotifyParticipants.Execute(true);
            else
                base.ViewModel.NotifyParticipants.Execute(false);
        }

        /// <summary>
        /// Detaches both read-marking handlers after a load-more; only the scroll handler comes
        /// back, when OnTimeForScrollListener fires again.
        /// </summary>
        private void ViewModel_OnLoadMore()
        {
            rvChatMessages.ScrollChange -= RvChatMessages_ScrollChange;
            etMessage.FocusChange -= FocusChange;
        }

        //Event for setting edit message event
        void IvCheckBlueIcon_Click(object sender, EventArgs e)
        {
            if (etMessage.Text != "")
            {
                rlEditedMessage.Visibility = ViewStates.Gone;
            }
            base.ViewModel.SendMessageCommand.Execute(ChatItemCellViewModel);
        }

        //Event for setting edit message event
        void IvCloseBlueIcon_Click(object sender, EventArgs e)
        {
            rlEditedMessage.Visibility = ViewStates.Gone;
            etMessage.Text = "";

            base.ViewModel.ShowHideEditingControllsCommand.Execute(null);
        }

        //Event for editing the announcement event
        void TvEdit_announcement_Click(object sender, EventArgs e)
        {
            edit_menu_announcement.Visibility = ViewStates.Gone;

            rlMakeEditAnnouncement.BringToFront();
            rlMakeEditAnnouncement.Visibility = ViewStates.Visible;

            etAnnouncement.Text = AnnouncementText;

            etAnnouncement.RequestFocus();
            etAnnouncement.SetSelection(AnnouncementText.Length);

            tvPost.Text = "Update";

            tvEditAnnouncement.Text = "Write your announcement";

            llNotifyParticipants.Visibility = ViewStates.Visible;
            checkbox_notify_participants.Checked = false;
        }

        //Event for announcement event
        void LlPost_Click(object sender, EventArgs e)
        {
            if(tvPost.CurrentTextColor == Color.ParseColor("#A3A3A3"))
            { 
                return;
            }

            if(etAnnouncement.Text.Length < 3)
            {
                tvUnacceptableAnnouncementLength.Text = "Description must be at least 3 characters long.";
                return;
            }

            if (etAnnouncement.Text.Length > 1000)
            {
                tvUnacceptableAnnouncementLength.Text = "The message is too long, optimize the content or its formatting";
                return;
            }

            rlMakeEditAnnouncement.Visibility = ViewStates.Gone;

            var value = tvPost.Text == "Update";

            base.ViewModel.SendAnnouncementCommand.Execute(value);
        }

        //Event to close the editing board event
        void IvCloseIcon_Click(object sender, EventArgs e)
        {
            rlMakeEditAnnouncement.Visibility = ViewStates.Gone;
        }

        //Event for setting the announcement event
        void TvMake_announcement_Click(object sender, EventArgs e)
        {
            edit_menu_announcement.Visibility = ViewStates.Gone;

            rlMakeEditAnnouncement.BringToFront();
            rlMakeEditAnnouncement.Visibility = ViewStates.Visible;

            etAnnouncement.Text = "";

            etAnnouncement.RequestFocus();

            tvPost.Text = "Post";

            tvEditAnnouncement.Text = "";

            llNotifyParticipants.Visibility = ViewStates.Gone;
        }

        //Event for setting the announcement event
        void TvDelete_announcement_Click(object sender, EventArgs e)
        {
            edit_menu_announcement.Visibility = ViewStates.Gone;

            base.ViewModel.DeleteAnnouncementCommand.Execute(null);
        }

        //Event to collapse and expand the field event
        void IvArrowIcon_Click(object sender, EventArgs e)
        {
            base.ViewModel.OpenCloseAnnouncementCommand.Execute(null);
        }

        //Event for dropup of announcement event
        void ViewModel_OnAnnouncementVisible()
        {
            rlAnnouncementField.BringToFront();
        }

        //Event to clear a message when sending it event
        void ViewModel_OnSendMessageCommandExecuted()
        {
            etMessage.Text = "";
            rlEditedMessage.Visibility = ViewStates.Gone;
        }

        //Button send message event
        void BtnSendMessage_Click(object sender, EventArgs e)
        {
            base.ViewModel.SendMessageCommand.Execute(ChatItemCellViewModel);
        }

        /// <summary>
        /// Attached while the menu is open; losing focus hides it, and focus events while it is
        /// already hidden are ignored.
        /// </summary>
        void Edit_menu_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (edit_menu_announcement.Visibility == ViewStates.Gone)
            {
                return;
            }

            if (!e.HasFocus)
            {

                edit_menu_announcement.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// An outside tap closes the menu and detaches both outside-tap handlers, so they are
        /// active only while the menu is open.
        /// </summary>
        void FragmentContainer_Click(object sender, EventArgs e)
        {
            edit_menu_announcement.Visibility = ViewStates.Gone;

            lRefresh.Click -= LRefresh_Click;
            fragmentContainer.Click -= FragmentContainer_Click;
        }

        //Edit project click event
        void Edit_menu_project_Click(object sender, EventArgs e)
        {
            base.ViewModel.CloseViewCommand.Execute(null);
        }

        void TvParticipantsCount_Click(object sender, EventArgs e)
        {
            base.ViewModel.ShowMoreChallengeDetailsCommand.Execute(null);
        }

        //Expand the edit menu event
        void IvMoreIcon_Click(object sender, EventArgs e)
        {
            edit_menu_announcement.FocusChange -= Edit_menu_FocusChange;
            edit_menu_announcement.FocusChange += Edit_menu_FocusChange;

            edit_menu_announcement.Visibility = ViewStates.Visible;

            edit_menu_announcement.BringToFront();
            edit_menu_announcement.RequestFocus();

            lRefresh.Click += LRefresh_Click;
            fragmentContainer.Click += FragmentContainer_Click;
        }

        void LRefresh_Click(object sender, EventArgs e)
        {
            edit_menu_announcement.Visibility = ViewStates.Gone;

            lRefresh.Click -= LRefresh_Click;
            fragmentContainer.Click -= FragmentContainer_Click;
        }

        /// <summary>
        /// Only when the view model reports more than 25 messages is the adapter refreshed and the
        /// list scrolled to the end; 25 or fewer leave the list as it is.
        /// </summary>
        void ViewModel_OnDataLoaded()
        {
            if (base.ViewModel.GetMessagesCount() > 25)
            {
                chatAdapter.NotifyDataSetChanged();
                rvChatMessages.SmoothScrollToPosition(chatAdapter.ItemCount);
            }
        }

        /// <summary>
        /// Starts watching scrolls so a user scroll can mark messages read.
        /// </summary>
        void ViewModel_OnTimeForScrollListener()
        {
            rvChatMessages.ScrollChange += RvChatMessages_ScrollChange;        }

        /// <summary>
        /// Marshalled with RunOnUiThread so the adapter refresh and scroll run on the UI thread
        /// even when the event is raised elsewhere.
        /// </summary>
        void OnSendCompleted()
        {
            Activity.RunOnUiThread(() =>
            {
                chatAdapter.NotifyDataSetChanged();
                rvChatMessages.SmoothScrollToPosition(chatAdapter.ItemCount);
            });
        }

        /// <summary>
        /// Raised by the adapter once all messages are drawn; the list then scrolls to the newest
        /// message.
        /// </summary>
        void ChatAdapter_OnAllMessageDrowed()
        {
            ScrollToBottom();
        }

        /// <summary>
        /// Scrolls to the adapter's item count on the UI thread, reaching the end of the list.
        /// </summary>
        void ScrollToBottom()
        {
            Activity.RunOnUiThread(() =>
            {
                rvChatMessages.SmoothScrollToPosition(chatAdapter.ItemCount);

            });
        }

        /// <summary>
        /// With counter at 0, the first event only increments it; every later event detaches both
        /// read handlers and marks all read. Since counter never returns to 0, a handler attached
        /// again later acts on its first event.
        /// </summary>
        void RvChatMessages_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            if(counter == 0)
            {
                counter++;
                return;
            }

            etMessage.FocusChange -= FocusChange;
            rvChatMessages.ScrollChange -= RvChatMessages_ScrollChange;

            base.ViewModel.SetAllMessagesRead?.Execute(null);
        }

        /// <summary>
        /// Removes every view-model handler added in OnCreateView so the view model no longer calls
        /// into this destroyed view, disposes the messenger token, hides the keyboard and calls the
        /// base last.
        /// </summary>
        public override void OnDestroyView()
        {
            base.ViewModel.OnSendCompleted -= OnSendCompleted;
            base.ViewModel.OnDataLoaded -= ViewModel_OnDataLoaded;
            base.ViewModel.OnTimeForScrollListener -= ViewModel_OnTimeForScrollListener;
            base.ViewModel.OnSendMessageCommandExecuted -= ViewModel_OnSendMessageCommandExecuted;
            base.ViewModel.OnAnnouncementVisible -= ViewModel_OnAnnouncementVisible;
            base.ViewModel.OnLoadMore -= ViewModel_OnLoadMore;

            _tokenOpenAchievementInfo?.Dispose();
            _tokenOpenAchievementInfo = null;

            etMessage.FocusChange -= FocusChange;

            HideSoftwareKeyboard();

            base.OnDestroyView();
        }

        /// <summary>
        /// Reacts only to gaining focus; it detaches both read handlers first so the mark-read
        /// command runs once for this attachment.
        /// </summary>
        void FocusChange(object sender, View.FocusChangeEventArgs focusChangeEventArgs)
        {
            if (focusChangeEventArgs.HasFocus)
            {
                rvChatMessages.ScrollChange -= RvChatMessages_ScrollChange;
                etMessage.FocusChange -= FocusChange;

                base.ViewModel.SetAllMessagesRead?.Execute(null);
            }
        }

        /// <summary>
        /// The keyboard is hidden through the focused view's window token; with nothing focused,
        /// nothing is done.
        /// </summary>
        void HideSoftwareKeyboard()
        {
            View currentFocus = View.FindFocus();

            if (currentFocus != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService
                    (Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(currentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// The theme comes from ThemesDecorator rather than settings. A non-empty list gets white
        /// for Default and #1d2733 otherwise, while an empty list goes transparent so the layer
        /// beneath shows through.
        /// </summary>
        void UpdateBindings(int count)
        {
            if (count > 0)
            {
                if (ThemesDecorator.Instance().GetCurentTheme() == Themes.Default)
                {
                    lRefresh.SetBackgroundColor(Color.White);
                    rvChatMessages.SetBackgroundColor(Color.White);
                }
                else
                {
                    lRefresh.SetBackgroundColor(Color.ParseColor("#1d2733"));
                    rvChatMessages.SetBackgroundColor(Color.ParseColor("#1d2733"));
                }

            }
            else
            {
                lRefresh.SetBackgroundColor(Color.Transparent);
                rvChatMessages.SetBackgroundColor(Color.Transparent);
            }
        }

        /// <summary>
        /// The sender must be a ChatItemCellViewModel, which is stored for the next send. Its text
        /// fills the banner and the input, the banner is coloured by theme, and the editor takes
        /// focus. The cursor is moved to the end only for texts of 500 characters or fewer, so a
        /// 600-character text keeps the editor's default selection. Finally the editing controls
        /// are toggled through the view model.
        /// </summary>
        void ShowEditInfoWindow(ShowEditedInfoMessage message)
        {
            ChatItemCellViewModel = (message.Sender as ChatItemCellViewModel);
            tvEditedMessage.Text = ChatItemCellViewModel.Message;
            rlEditedMessage.Visibility = ViewStates.Visible;

            if (settings.CurentTheme == 4)
            { 
                rlEditedMessage.SetBackgroundColor(Color.ParseColor("#1B232D"));
                rlEditedMessageLayout.SetBackgroundColor(Color.ParseColor("#213D59"));
                llErrorMessageSeparator.SetBackgroundColor(Color.ParseColor("#A3A3A3"));
                llErrorMessageSeparator2.SetBackgroundColor(Color.ParseColor("#A3A3A3"));
            }
            else
            {
                llErrorMessageSeparator.SetBackgroundColor(Color.ParseColor("#DEDFE1"));
                llErrorMessageSeparator2.SetBackgroundColor(Color.ParseColor("#DEDFE1"));
                rlEditedMessage.SetBackgroundColor(Color.White);
                rlEditedMessageLayout.SetBackgroundColor(Color.ParseColor("#EEF8FF"));
            }

            rlEditedMessage.BringToFront();

            etMessage.Text = ChatItemCellViewModel.Message;

            etMessage.RequestFocus();

            if (ChatItemCellViewModel.Message.Length <= 500)
            {
                etMessage.SetSelection(ChatItemCellViewModel.Message.Length);
            }

            var count = etMessage.Height;

            base.ViewModel.ShowHideEditingControllsCommand.Execute(null);
        }


    }
}
