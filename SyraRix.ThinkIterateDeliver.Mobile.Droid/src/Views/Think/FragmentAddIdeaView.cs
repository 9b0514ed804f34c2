/*
 * Builds and runs the Android screen for composing an idea: it inflates the layout, looks up its
 * views, and binds them to AddIdeaViewModel through an MvvmCross binding set that takes effect
 * only at set.Apply. Title, description, cover image and lists reach the view model through those
 * bindings. Template metric inputs are created in code, and PrepareMetricsTemplates reads them
 * back into ViewModel.IdeaTemplateMetrix just before PostCommand runs. Attachments arrive from the
 * camera, the gallery, the file picker and a microphone widget, and are collected in
 * _unsavedAttachments and the view model's lists. Messenger tokens and event handlers attached in
 * OnCreateView are released in OnDestroyView.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using FFImageLoading;
using Java.IO;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Attachments;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using Xamarin.Essentials;
using Color = Android.Graphics.Color;
using File = Java.IO.File;
using View = Android.Views.View;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think
{
    /// <summary>
    /// MvvmCross shows this fragment inside MainViewModel's content_frame and adds it to the back
    /// stack, so back navigation returns to the previous fragment. It uses a slide-in enter
    /// animation, and the class also acts as the focus listener for the description editor and as
    /// the IMentionsView host.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame,
        AddToBackStack = true, EnterAnimation = Resource.Animation.slide_left_in)]
    [Register("FragmentAddIdeaView")]
    public class FragmentAddIdeaView : MvxFragment<AddIdeaViewModel>, View.IOnFocusChangeListener, IMentionsView
    {
        #region Private variables
        private IDialogService _dialogService;
        private File _photoFormCamera;
        private RichTextEditor eDescription;
        private LinearLayout vRichTextFormatter;
        private MentionsView vMentions;
        private HashTagsView vHashTags;
        private MediaSelectionTypes _activeSelectionMediaType;
        private MediaTypes _activeMediaType;
        private MvxRecyclerView rvChallengeItemAttachments;
        /// <summary>
        /// Holds attachment cells gathered from the camera and microphone flows and from
        /// ViewModel.NewAttachment. When this list is non-empty at publish time, it replaces
        /// ViewModel.BaseAttachments, and removal messages take items out of it.
        /// </summary>
        private List<AttachmentCellViewModel> _unsavedAttachments = new List<AttachmentCellViewModel>();
        private ImageButton ibAttachTapAndSpeech, ibAttachVideo, ibAttachImage, ibAttachOtherFiles, ibAttachFromGallery;
        private const int IMAGE_RESULT_CODE = 1;
        private const int VIDEO_RESULT_CODE = 2;
        private const int AUDIO_RESULT_CODE = 3;
        private const int FILES_RESULT_CODE = 4;
        private const int GALLERY_RESULT_CODE = 5;
        private const int PERMISSION_REQUEST_CODE = 6;

        private const string MENU_PUBLISH_TO_CHALLENGE = "Publish to Challenge";
        private const string MENU_SAVE_AS_DRAFT = "Save as Draft";
        private const string MENU_UPDATE = "Update Draft Idea";

        private Button btnPublish;
        private MvxSubscriptionToken _tokenOpenAttachment, _tokenDeleteAttachment;
        private RelativeLayout vDraftsPopupOverlay;
        private MvxSwipeRefreshLayout lRefresh;
        private MvxRecyclerView recyclerView;
        private Button btnClosePopup, btnCancel, btnClearAll;
        private View vTableBackgroung;
        private EditText etSearchKey;
        /// <summary>
        /// These lists run in parallel, index by index: uiNumericMetricsElements[i] is the input
        /// for numericMetrics[i], and uiQuestionsMetricsElements[i] is the input for
        /// quastionMetrics[i], because each pair is filled in the same loop.
        /// PrepareMetricsTemplates depends on that alignment. All four lists stay null when the
        /// idea has no templates.
        /// </summary>
        private List<EditText> uiNumericMetricsElements, uiQuestionsMetricsElements;
        private List<IdeaTemplateBasicModel> numericMetrics, quastionMetrics;
        private MvxRecyclerView rvTemplateMetrics;
        private RelativeLayout rlPopupDraftInfoContainer;
        private ImageButton ibClosePopupDraftInfo;
        private TextView tvDraftName;
        private RichTextEditor tvDraftDescription;
        private EditText eTitle;
        private AttachingMode _attachMode;
        private RelativeLayout rlChallengesContainer;
        private TextView tvTitleChallengePopup;
        private Button btnChallengePopupBack, btnPostPopupChallenge;
        private EditText etChallengeSearchKey;
        private MvxRecyclerView rvChallenges;
        private RelativeLayout rlChallengePopupContainer, rlStage;
        private TextView tvStage;
        private ImageButton ibCloseChallengeDetail;
        private TextView tvChallengeName_popupInfo;
        private RichTextEditor tvChallengeDescription_popupInfo;
        private MvxSubscriptionToken _tokenOpenChallengeInfo, _tokenPublishDraftIdeaToSelectedChallenge;
        /// <summary>
        /// Set once in OnCreateView from whether IdeaDetail has any ChallengeIdeaTemplates.
        /// BtnPublish_Click checks it so that PrepareMetricsTemplates never indexes the metric
        /// lists while they are still null.
        /// </summary>
        private bool _isIdeaTemplateMetricsEnable;
        private RelativeLayout rlOpenContextMenu;
        /// <summary>
        /// Kept as a field, unlike the drafts list listener, so that OnDestroyView can detach its
        /// keyboard-hiding handler.
        /// </summary>
        private LoadMoreOnScrollListener onChallengeScrollListener;
        
        private LinearLayout llNumericMetricsContainer,
            llQuestionsContainer,
            llBigWarningMessage;
        private RelativeLayout rlContextMenuContainer;
        public bool _isPostOptionVisible = false;
        private DialogCameraView vCameraDialog;
        private MicrophoneWidget vMicWidget;
        private ChallengeDetailsViewModel _challengeDetailsViewModel;
        private GenericChallengeItem _idea;
        private const string POST_LIKE_DRAFT = "Save as Draft";
        private const string POST_LIKE_LIFE_IDEA = "Publish to Challenge";

        /// <summary>
        /// File results from FileProcessManager reach the view model through these events.
        /// OnSaveAttachmentFileData is forwarded to ViewModel.SetFileData and is handed over for
        /// both attachment and cover picks; the AttachingMode argument passed alongside tells the
        /// two apart.
        /// </summary>
        private event Action<string> OnSaveCoverImageUrl;
        private event Action<object> OnSaveCoverImageData;
        private event Action<FileParams> OnSaveCoverImageParams;
        private event Action<string> OnSaveAttachmentFileUrl;
        private event Action<FileParams> OnSaveAttachmentFileData;

        #endregion

        #region Properties
        /// <summary>
        /// Bound to vm.IsPostMenuOptionsVisible. Each set builds fresh layout params for
        /// btnPublish. When the options menu is visible, the button gets a right margin of 60 raw
        /// pixels (not dp) so it clears the menu button. When hidden, it sits flush right with no
        /// margin.
        /// </summary>
        public bool IsPostOptionVisible
        {
            get => _isPostOptionVisible;
            set
            {
                _isPostOptionVisible = value;
                if (_isPostOptionVisible)
                {
                    rlContextMenuContainer.Visibility = ViewStates.Visible;
                    var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    layoutParams.AddRule(LayoutRules.AlignParentRight);
                    layoutParams.SetMargins(0, 0, 60, 0);
                    btnPublish.LayoutParameters = layoutParams;
                }
                else
                {
                    rlContextMenuContainer.Visibility = ViewStates.Gone;
                    var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    layoutParams.AddRule(LayoutRules.AlignParentRight);
                    btnPublish.LayoutParameters = layoutParams;
                }
            }
        }
        public ChallengeDetailsViewModel ChallengeDetailsViewModel { get => _challengeDetailsViewModel; set => _challengeDetailsViewModel = value; }
        public GenericChallengeItem Idea { get => _idea; set => _idea = value; }
        private string imgBase64;
        /// <summary>
        /// Bound to vm.CoverImageBase64. The setter copies the value into Img_params, which is the
        /// conversion parameter of the cover image binding, so the FFImageConverter sees the latest
        /// base64 data. Img_params is created before set.Apply, so it already exists when the
        /// binding first pushes a value.
        /// </summary>
        public string ImgBase64
        {
            get
            {
                return imgBase64;
            }
            set
            {
                imgBase64 = value;
                UpdateBindings(imgBase64);
            }
        }

        public ImageConvertionParameters Img_params { get; set; }

        /// <summary>
        /// Part of IMentionsView. It is true while either the mentions list or the hashtags list is
        /// visible, and CloseSearchMentions turns both off.
        /// </summary>
        public bool IsSearchMentionsActive => vMentions.Visibility == ViewStates.Visible || vHashTags.Visibility == ViewStates.Visible;

        private IMvxMessenger _messenger { get; set; }
      

        private void UpdateBindings(string data)
        {
            Img_params.ImageBase64 = data;
        }

        #endregion

        #region Lifecycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

       
        private int _challengesCountToBackground;
        /// <summary>
        /// Bound to vm.ChallengesForPublish.Count. Every change repaints the background of
        /// recyclerView, the draft ideas list, through the int overload of UpdateBindings.
        /// </summary>
        public int ChallengesCountToBackground { get => _challengesCountToBackground; set { _challengesCountToBackground = value; UpdateBindings(_challengesCountToBackground); } }

        /// <summary>
        /// With zero items the list background is transparent. Otherwise it follows the theme. For
        /// example, count 3 under Themes.Light gives white, and count 3 under any other theme gives
        /// the fixed colour parsed from the hex string.
        /// </summary>
        private void UpdateBindings(int count)
        {
            if (count == 0)
            {
                recyclerView.SetBackgroundColor(Color.Transparent);
                return;
            }
            if (ThemesDecorator.Instance().GetCurentTheme() == Themes.Light)
            {
                recyclerView.SetBackgroundColor(Color.White);
                return;
            }
            recyclerView.SetBackgroundColor(Color.ParseColor("#1d2733"));
        }

        /// <summary>
        /// The order matters here. Services are resolved first, then views are found and handlers
        /// attached, then the template metric inputs are built. The binding set is applied after
        /// that, and only then are leftover unsaved attachments restored, so they land in lists the
        /// bindings already observe.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // BindingInflate attaches the layout's own bindings to this fragment's binding
            // context. The views found below rely on that context for their adapters.
            var view = this.BindingInflate(Resource.Layout.layout_fragment_add_idea, null);
            var widgetHolder = view.FindViewById<RelativeLayout>(Resource.Id.widget_holder);
            // The same profile widget is shared by the avatar and the "post like" text view, so
            // both react to the same widget; it is shown as a row.
            var widget = this.AddUserProfileWidget(widgetHolder, this);
            widget.IsRow = true;
            var tvDisplayTitle = view.FindViewById<TextView>(Resource.Id.tvDisplayTitle);
            btnPublish = view.FindViewById<Button>(Resource.Id.btnPublish);
            btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Click += BtnCancel_Click;
            var avatarView = view.FindViewById<AvatarView>(Resource.Id.avatarView);
            avatarView.UserProfileWidget = widget;
            ibAttachTapAndSpeech = view.FindViewById<ImageButton>(Resource.Id.ibAttachTapAndSpeech);
            ibAttachVideo = view.FindViewById<ImageButton>(Resource.Id.ibAttachVideo);
            ibAttachImage = view.FindViewById<ImageButton>(Resource.Id.ibAttachImage);
            ibAttachOtherFiles = view.FindViewById<ImageButton>(Resource.Id.ibAttachOtherFiles);
            ibAttachFromGallery = view.FindViewById<ImageButton>(Resource.Id.ibAttachFromGallery);
            btnClearAll = view.FindViewById<Button>(Resource.Id.btnClearAll);
            rlOpenContextMenu = view.FindViewById<RelativeLayout>(Resource.Id.rlOpenContextMenu);
            rlOpenContextMenu.Click += BtnOpenContextMenu_Click;

            var tvPostLike = view.FindViewById<ExtendedPopupTextView>(Resource.Id.tvPostLike);
            tvPostLike.UserProfileWidget = widget;

            eTitle = view.FindViewById<EditText>(Resource.Id.eTitle);
            eDescription = view.FindViewById<RichTextEditor>(Resource.Id.eDescription);
            vRichTextFormatter = view.FindViewById<LinearLayout>(Resource.Id.vRichTextFormatter);
            var richTextFormatter = view.FindViewById<RichTextFormatter>(Resource.Id.richTextFormatter);
            var overlay = view.FindViewById<RelativeLayout>(Resource.Id.vOverlay);
            var vTableBackgroundMentions = view.FindViewById<RelativeLayout>(Resource.Id.rlMentionsTableBackground);
            var vTableBackgroundHashtags = view.FindViewById<RelativeLayout>(Resource.Id.vMentionsAndHashtagsListContainer2);
            rlContextMenuContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlContextMenuContainer);
            var rlNumericMetricsTitle = view.FindViewById<RelativeLayout>(Resource.Id.rlNumericMetricsTitle);
            var rlQuestionsTitle = view.FindViewById<RelativeLayout>(Resource.Id.rlQuestionsTitle);
            vCameraDialog = view.FindViewById<DialogCameraView>(Resource.Id.vDialogCamera);
            vMicWidget = view.FindViewById<MicrophoneWidget>(Resource.Id.vMicWidget);
            lRefresh = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.lRefresh);
            recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            btnClosePopup = view.FindViewById<Button>(Resource.Id.btnClosePopup);
            vTableBackgroung = view.FindViewById<View>(Resource.Id.vMentionsAndHashtagsListContainer);
            etSearchKey = view.FindViewById<EditText>(Resource.Id.etSearchKey);
            vTableBackgroung = view.FindViewById<View>(Resource.Id.vMentionsAndHashtagsListContainer);
            btnClosePopup.Click += BtnBack_Click;
            // These view model events are detached in OnDestroyView. Without that, the view model
            // would keep calling into a destroyed view.
            ViewModel.OnShowDraftInfo += ViewModel_OnShowDraftInfo;
            ViewModel.OnClosePopupInfoAndFillData += ViewModel_OnClosePopupInfo;
            ViewModel.OnInvalidateDraftListHeight += ViewModel_OnInvalidateDraftListHeight;

            // Sets up the draft ideas popup list. Its LoadMoreOnScrollListener gets no
            // LoadMoreCommand, unlike the challenges list below. The adapter receives the view
            // model as ParentViewModel so its cells can reach it.
            if (recyclerView != null)
            {
                recyclerView.HasFixedSize = true;
                recyclerView.AddItemDecoration(new RecycleViewItemOffsetDecoration(1, 8));
                var layoutManager = new LinearLayoutManager(Activity);
                var onScrollListener = new LoadMoreOnScrollListener(layoutManager);
                recyclerView.AddOnScrollListener(onScrollListener);
                MvxDraftIdeasPopupAdapter mvxDraftIdeasPopupAdapter = new MvxDraftIdeasPopupAdapter((IMvxAndroidBindingContext)BindingContext);
                mvxDraftIdeasPopupAdapter.ParentViewModel = ViewModel;
                recyclerView.SetLayoutManager(layoutManager);
                recyclerView.Adapter = mvxDraftIdeasPopupAdapter;
            }
            rlPopupDraftInfoContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlPopupDraftInfoContainer);
            ibClosePopupDraftInfo = view.FindViewById<ImageButton>(Resource.Id.ibClosePopupDraftInfo);
            tvDraftName = view.FindViewById<TextView>(Resource.Id.tvDraftName);
            tvDraftDescription = view.FindViewById<RichTextEditor>(Resource.Id.tvDraftDescription);
            ibClosePopupDraftInfo.Click += IbClosePopupDraftInfo_Click;
            vDraftsPopupOverlay = view.FindViewById<RelativeLayout>(Resource.Id.vDraftsPopupOverlay);

            rlChallengesContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlChallengeContainer);
            tvTitleChallengePopup = view.FindViewById<TextView>(Resource.Id.tvTitleChallengePopup);
            btnPostPopupChallenge = view.FindViewById<Button>(Resource.Id.btnPostPopupChallenge);
            etChallengeSearchKey = view.FindViewById<EditText>(Resource.Id.etSeartkey);
            rlChallengePopupContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlPopupChallengeInfoContainer);
            rlStage = view.FindViewById<RelativeLayout>(Resource.Id.rlStage);
            tvStage = view.FindViewById<TextView>(Resource.Id.tvStage);
            ibCloseChallengeDetail = view.FindViewById<ImageButton>(Resource.Id.ibCloseChallengeDetail);
            tvChallengeName_popupInfo = view.FindViewById<TextView>(Resource.Id.tvChallengeName_popupInfo);
            tvChallengeDescription_popupInfo = view.FindViewById<RichTextEditor>(Resource.Id.tvChallengeDescription_popupInfo);
            btnChallengePopupBack = view.FindViewById<Button>(Resource.Id.btnChallengePopupBack);
            btnChallengePopupBack.Click += BtnChallengePopupBack_Click;
            ViewModel.OnOpenChallengeList += ViewModel_OnOpenChallengeList;
            rvChallenges = view.FindViewById<MvxRecyclerView>(Resource.Id.rvChallenges);
            // Sets up the list of challenges a draft can be published to. Scrolling near the end
            // runs LoadMoreChallengesCommand for the next page, and scrolling down hides the
            // keyboard through the listener's event.
            if (rvChallenges != null)
            {
                rvChallenges.HasFixedSize = true;
                rvChallenges.AddItemDecoration(new RecycleViewItemOffsetDecoration(1, 8));
                var layoutManager = new LinearLayoutManager(Activity);
                onChallengeScrollListener = new LoadMoreOnScrollListener(layoutManager) { LoadMoreCommand = ViewModel.LoadMoreChallengesCommand };
                onChallengeScrollListener.OnScrolledDownHideKeyboard += OnScrollListener_OnScrolledDownHideKeyboard;
                rvChallenges.AddOnScrollListener(onChallengeScrollListener);
                MvxChallengesToPublishDraftIdeaAdapter mvxChallengesToPublishAdapter = new MvxChallengesToPublishDraftIdeaAdapter((IMvxAndroidBindingContext)BindingContext);
                rvChallenges.Adapter = mvxChallengesToPublishAdapter;
                rvChallenges.SetLayoutManager(layoutManager);
            }
            etChallengeSearchKey.EditorAction += EtSearchKey_EditorAction;

            // MvxMessenger subscriptions normally live only as long as their token is referenced.
            // Storing the tokens in fields keeps them alive until OnDestroyView unsubscribes them.
            _tokenOpenChallengeInfo = _messenger.Subscribe<ShowChallengeInfoMessage>(ShowChellengeInfo);
            _tokenPublishDraftIdeaToSelectedChallenge = _messenger.Subscribe<PublishDraftIdeaMessage>(ExecutePuplishDraftIdea);
            
            // ConfigureViews must run before TableViewResults is used, since the adapter is
            // assigned to it and it is bound later in the set.
            vMentions = view.FindViewById<MentionsView>(Resource.Id.vMentions);
            vMentions.ConfigureViews();
            vMentions.TableViewResults.Adapter = new MentionsAdapter((IMvxAndroidBindingContext)BindingContext, vMentions);

            vHashTags = view.FindViewById<HashTagsView>(Resource.Id.vHashTags); vHashTags.ConfigureViews();
            vHashTags.TableViewResults.Adapter =
                new HashTagsAdapter((IMvxAndroidBindingContext)BindingContext, vHashTags);

            // The cover image view is wrapped in conversion parameters with fixed sizing off. The
            // same object is the parameter of the ivCoverImage binding and the target of the
            // ImgBase64 setter.
            var ivCoverImage = view.FindViewById<CoverImageView>(Resource.Id.ivCoverImage);
            Img_params = new ImageConvertionParameters()
            {
                Img_ref = ivCoverImage,
                IsFixedSizeEnable = false
            };
            var btnRemove = view.FindViewById<Button>(Resource.Id.btnRemove);

            var ibShowDrafts = view.FindViewById<ImageButton>(Resource.Id.ibShowDrafts);
            ibShowDrafts.Click += BtnShowDrafts_Click;
            var rlDescriptionMentionsAndHashTagsHolder = view.FindViewById<RelativeLayout>(Resource.Id.rlDescriptionMentionsAndHashTagsHolder);

            rvChallengeItemAttachments = view.FindViewById<MvxRecyclerView>(Resource.Id.rvChallengeItemAttachments);
            if (rvChallengeItemAttachments != null)
            {
                var attachmentsLayoutManager = new CustomLinearLayoutManager(Activity, LinearLayoutManager.Horizontal, false);
                var attachmentsAdapter = new MvxIdeaSuggestionAttachmentAdapter((IMvxAndroidBindingContext)BindingContext);
                rvChallengeItemAttachments.SetLayoutManager(attachmentsLayoutManager);
                rvChallengeItemAttachments.Adapter = attachmentsAdapter;
            }

            _isIdeaTemplateMetricsEnable = ViewModel.IdeaDetail.ChallengeIdeaTemplates != null &&
                                           ViewModel.IdeaDetail.ChallengeIdeaTemplates.Any();


            llNumericMetricsContainer = view.FindViewById<LinearLayout>(Resource.Id.llNumericMetricsContainer);
            llQuestionsContainer = view.FindViewById<LinearLayout>(Resource.Id.llQuestionsContainer);
            llBigWarningMessage = view.FindViewById<LinearLayout>(Resource.Id.llBigWarningMessage);
            // Builds one input per template entry, split by DataType. Numeric entries become
            // decimal inputs hinted with FormDisplayMetricName. Question entries become text
            // inputs hinted with Name and limited to five lines. Each input is prefilled from
            // TemplateAnswers, matched by question id.
            if (ViewModel.IdeaDetail.ChallengeIdeaTemplates != null && ViewModel.IdeaDetail.ChallengeIdeaTemplates.Any())
            {
                var templateAnswers = ViewModel.IdeaDetail.TemplateAnswers;

                uiNumericMetricsElements = new List<EditText>();
                uiQuestionsMetricsElements = new List<EditText>();
                numericMetrics = ViewModel.IdeaDetail.ChallengeIdeaTemplates.Where(m => m.DataType == IdeaTemplateDataTypes.Numeric).ToList();
                quastionMetrics = ViewModel.IdeaDetail.ChallengeIdeaTemplates.Where(m => m.DataType == IdeaTemplateDataTypes.Question).ToList();
                if (numericMetrics.Any())
                {
                    foreach (var item in numericMetrics)
                    {
                        var iltMetric = new ValidatableTextInputLayout(Activity);
                        var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        iltMetric.LayoutParameters = layoutParams;
                        var eMetricValue = new EditText(Activity)
                        {
                            ImportantForAutofill = ImportantForAutofill.No,
                            InputType = Android.Text.InputTypes.NumberFlagDecimal,
                            Hint = item.FormDisplayMetricName,
                            TextSize = 15,
                            Text = templateAnswers.FirstOrDefault(ta => ta.Question.Id == item.Id)?.MetricValue?.ToString(CultureInfo.InvariantCulture)
                        };

                        // The handler is attached after the initializer sets Text, so prefilling
                        // does not mark the metrics as changed or toggle the warning.
                        eMetricValue.TextChanged += EText_NumericTextChanged;
                        var lParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        eMetricValue.LayoutParameters = lParams;
                        iltMetric.AddView(eMetricValue);
                        llNumericMetricsContainer.AddView(iltMetric);
                        uiNumericMetricsElements.Add(eMetricValue);
                    }
                }
                else
                {
                    // With templates present but no numeric entries, only the numeric container is
                    // hidden; the question container keeps the inputs built below.
                    llNumericMetricsContainer.Visibility = ViewStates.Gone;
                }
                if (quastionMetrics.Any())
                {
                    foreach (var item in quastionMetrics)
                    {
                        var iltQuestion = new ValidatableTextInputLayout(Activity);
                        var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        iltQuestion.LayoutParameters = layoutParams;
                        var eQuestionValue = new EditText(Activity)
                        {
                            ImportantForAutofill = ImportantForAutofill.No,
                            Hint = item.Name,
                            TextSize = 15,
                            Text = templateAnswers.FirstOrDefault(ta => ta.Question.Id == item.Id)?.QuestionValue
                        };
                        eQuestionValue.TextChanged += EText_QuestionTextChanged;
                        eQuestionValue.SetMaxLines(5);
                        var lParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        eQuestionValue.LayoutParameters = lParams;
                        iltQuestion.AddView(eQuestionValue);
                        llQuestionsContainer.AddView(iltQuestion);
                        uiQuestionsMetricsElements.Add(eQuestionValue);
                    }
                }
            }
            else
            {
                llNumericMetricsContainer.Visibility = ViewStates.Gone;
                llQuestionsContainer.Visibility = ViewStates.Gone;
            }

            // Nothing in this set is live until set.Apply. "Hidden" is a named custom binding, and
            // several bindings use converters: an empty cover path hides the overlay, the
            // attachment count drives list visibility, and the inverse of
            // IsDraftIdeaSelectorVisible hides the drafts button.
            var set = this.CreateBindingSet<FragmentAddIdeaView, AddIdeaViewModel>();
            set.Bind(tvDisplayTitle).To(vm => vm.Title);
            set.Bind(tvPostLike).To(vm => vm.Fullname);
            set.Bind(tvPostLike).For(v => v.UserId).To(vm => vm.UserId);
            set.Bind(avatarView).For(v => v.ImagePath).To(vm => vm.Avatar);
            set.Bind(avatarView).For(v => v.UserId).To(vm => vm.UserId);
            set.Bind(avatarView).For(v => v.FullName).To(vm => vm.Fullname);
            set.Bind(btnPublish).For(v => v.Text).To(vm => vm.BtnPostText);
            set.Bind(btnPublish).For(v => v.Enabled).To(vm => vm.IsPostEnabled);
            set.Bind(this).For(v => v.IsPostOptionVisible).To(vm => vm.IsPostMenuOptionsVisible);
            set.Bind(rlOpenContextMenu).For(v => v.Enabled).To(vm => vm.IsOptionsEnabled);
            set.Bind(eTitle).To(vm => vm.IdeaTitle);
            set.Bind(eDescription).For("HTMLAttributedText").To(vm => vm.Description);
            set.Bind(eDescription).For(RichTextEditorFormattingChangedBinding.Property).To(vm => vm.IsDescriptionFormattingChanged);
            set.Bind(overlay).For("Hidden").To(vm => vm.CoverImagePath).WithConversion<StringToBooleanConverter>();
            set.Bind(this).For(x => x.ImgBase64).To(x => x.CoverImageBase64);
            set.Bind(ivCoverImage).For(v => v.ImagePath).To(vm => vm.CoverImagePath).WithConversion<FFImageConverter>(Img_params);
            set.Bind(btnRemove).To(vm => vm.RemoveImageCommand);
            set.Bind(vMentions.SearchField).To(vm => vm.MentionSearchKey);
            set.Bind(vMentions.TableViewResults).For(v => v.ItemsSource).To(vm => vm.SearchUsers);
            set.Bind(vHashTags.SearchField).To(vm => vm.TagSearchKey);
            set.Bind(vHashTags.TableViewResults).For(v => v.ItemsSource).To(vm => vm.SearchTags);
            set.Bind(rvChallengeItemAttachments).For(v => v.Visibility).To(vm => vm.AttachmentItemViewModels.Count).WithConversion<IntToVisiblityConverter>();
            set.Bind(rvChallengeItemAttachments).For(v => v.ItemsSource).To(vm => vm.AttachmentItemViewModels);
            set.Bind(this).For(v => v.Idea).To(vm => vm.IdeaDetail);
            set.Bind(this).For(v => v.ChallengeDetailsViewModel).To(vm => vm._challengeDetailViewModel);
            // When the idea comes from a draft, the description mentions and hashtag holder and
            // both metric titles are hidden together.
            set.Bind(rlDescriptionMentionsAndHashTagsHolder).For("Hidden").To(vm => vm.IdeaDetail.IsFromDraftIdea);
            set.Bind(rlNumericMetricsTitle).For("Hidden").To(vm => vm.IdeaDetail.IsFromDraftIdea);
            set.Bind(rlQuestionsTitle).For("Hidden").To(vm => vm.IdeaDetail.IsFromDraftIdea);
            set.Bind(etSearchKey).To(vm => vm.DraftsSearchKey);
            set.Bind(recyclerView).For(v => v.ItemsSource).To(vm => vm.DraftIdeas);
            set.Bind(ibShowDrafts).For("Hidden").To(vm => vm.IsDraftIdeaSelectorVisible).WithConversion<InverseValueBooleanConverter>();
            set.Bind(etChallengeSearchKey).To(vm => vm.ChallengeSearchKey);
            set.Bind(btnPostPopupChallenge).For("Click").To(vm => vm.PublishCommand);
            set.Bind(btnPostPopupChallenge).For(v => v.Enabled).To(vm => vm.IsPublishCanExecute);
            set.Bind(rvChallenges).For(v => v.ItemsSource).To(vm => vm.ChallengesForPublish);
            set.Bind(rvChallenges).For("Hidden").To(vm => vm.IsChallengesTableHidden);
            set.Bind(this).For(v => v.ChallengesCountToBackground).To(vm => vm.ChallengesForPublish.Count);

            // Links the description editor to the mentions and hashtag pickers and to the
            // formatting toolbar. The toolbar starts hidden, and OnFocusChange shows it only while
            // the editor has focus.
            vMentions.BackgroundView = vTableBackgroundMentions;
            vHashTags.BackgroundView = vTableBackgroundHashtags;
            eDescription.MentionsView = vMentions;
            eDescription.HashTagsView = vHashTags;
            richTextFormatter.TextView = eDescription;
            eDescription.OnFocusChangeListener = this;
            vRichTextFormatter.Visibility = ViewStates.Gone;

            ibAttachImage.Click += IbAttachImage_Click;
            ibAttachFromGallery.Click += IbAttachFromGallery_Click;
            ibAttachVideo.Click += IbAttachVideo_Click;
            ibAttachOtherFiles.Click += IbAttachOtherFiles_Click;
            ibAttachTapAndSpeech.Touch += FabAddIdeaLikeTapToSpeech_Touch;
            OnSaveAttachmentFileData += ViewModel.SetFileData;
            OnSaveCoverImageParams += ViewModel.SetCoverFileParams;
            btnPublish.Click += BtnPublish_Click;
            btnClearAll.Click += BtnClearAll_Click;

            _tokenOpenAttachment = _messenger.Subscribe<OpenFileMessage>(OpenFile);
            _tokenDeleteAttachment = _messenger.Subscribe<RemoveUnsavedAttachment>(Adapter_OnInvalidateAttachments);

            // OnInfoSet lets the view model replace the description HTML later. The current
            // description is also pushed into the editor directly, before the bindings are
            // applied.
            ViewModel.OnInfoSet += OnInfoSet;
            if (!string.IsNullOrEmpty(ViewModel.Description))
            {
                eDescription.SetHTML(ViewModel.Description);
            }


            set.Apply();

            // AddIdeaViewModel.UnSavedAttachments is read through the type, not the instance, so
            // attachments from a previous instance of this screen come back when the view is
            // recreated. The Contains check skips cells already present, and each added cell also
            // puts its Attachment into BaseAttachments so the two lists stay in step.
            if (AddIdeaViewModel.UnSavedAttachments?.Count > 0)
            {
                foreach (var attachment in AddIdeaViewModel.UnSavedAttachments)
                {
                    if (!ViewModel.AttachmentItemViewModels.Contains(attachment))
                    {
                        ViewModel.AttachmentItemViewModels.Add(attachment);
                        ViewModel.BaseAttachments.Add(attachment.Attachment);
                    }
                }
                rvChallengeItemAttachments.ItemsSource = ViewModel.AttachmentItemViewModels;
                rvChallengeItemAttachments.Visibility = ViewStates.Visible;
            }
            return view;
        }

        /// <summary>
        /// Runs the view model's clear command, then empties every metric input. Clearing a numeric
        /// input fires its handler, which returns early on empty text. Clearing a question input
        /// sets IsQuestionMetricsChanged through EText_QuestionTextChanged.
        /// </summary>
        private void BtnClearAll_Click(object sender, EventArgs e)
        {
            ViewModel.ClearAllCommand.Execute();
            if (uiQuestionsMetricsElements != null && uiQuestionsMetricsElements.Any())
            {
                foreach (var item in uiQuestionsMetricsElements)
                {
                    item.Text = string.Empty;
                }
            }
            if (uiNumericMetricsElements != null && uiNumericMetricsElements.Any())
            {
                foreach (var item in uiNumericMetricsElements)
                {
                    item.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Keeps numeric input to an optional sign, digits and an optional fraction. A lone "+" or
        /// "-" is allowed to stay while typing. Invalid text loses its last character, and because
        /// setting Text fires this handler again, trimming repeats until the text is valid or
        /// empty. For example, "1a2" becomes "1a", then "1".
        /// </summary>
        private void EText_NumericTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            var input = "";

            // Empty text ends the handler before the changed flag is set, so clearing a field
            // alone does not mark numeric metrics as changed.
            if (string.IsNullOrEmpty((sender as TextView).Text))
            {
                return;
            }
            else if ((sender as EditText).Text[0] == '-' || (sender as EditText).Text[0] == '+')
            {
                if ((sender as EditText).Text.Length == 1)
                    return;
                input = (sender as EditText).Text;
            }
            else
            {
                input = (sender as EditText).Text;
            }

            var value_present = Regex.IsMatch(input, "^(\\+|-)?\\d+(\\.\\d+)?$");

            if (!value_present)
            {
                // A trailing dot is tolerated only after a plain signed integer, so "12." stays
                // while the user is typing the fraction. "1.2." fails the integer check on "1.2"
                // and is cut back to "1.2". A lone "." is cut to "". The cursor is then moved to
                // the end of the shortened text.
                if (input[input.Length - 1] != '.' || !Regex.IsMatch(input.Substring(0, input.Length - 1), "^(\\+|-)?\\d+$"))
                {
                    (sender as EditText).Text = input.Substring(0, input.Length - 1);
                    (sender as EditText).SetSelection((sender as EditText).Text.Length);
                }
            }

            // This line runs even after a trim, once per handler call, so nested calls set the
            // flag and re-check the warning more than once.
            ViewModel.IsNumericMetricsChanged = true;
            CheckValidationMessageVisibility();
        }
        /// <summary>
        /// Counts the numeric inputs with any text and shows the warning unless every numeric
        /// metric has a value. With 3 metrics and 2 filled, the warning is visible; with 3 filled,
        /// it is gone.
        /// </summary>
        private void CheckValidationMessageVisibility()
        {
            var valueEntered = uiNumericMetricsElements.ToList().Where(et => et.Text != string.Empty).Count();
            llBigWarningMessage.Visibility = valueEntered == numericMetrics.Count ? ViewStates.Gone : ViewStates.Visible;
            ViewModel.IsNumericMetricsChanged = true;
        }

        private void EText_QuestionTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            ViewModel.IsQuestionMetricsChanged = true;
        }

        /// <summary>
        /// Rebuilds the full answer list from the inputs and assigns it to
        /// ViewModel.IdeaTemplateMetrix, replacing the previous list. Answers whose question id
        /// matches an existing answer reuse that object, so its Id is kept. New answers get
        /// Guid.Empty. Old answers for questions no longer in the templates are left out of the new
        /// list.
        /// </summary>
        private void PrepareMetricsTemplates()
        {
            var newTemplateValues = new List<IdeaTemplateAnswerModel>();
            var oldTemplateValues = ViewModel.IdeaDetail.TemplateAnswers;

            for (int i = 0; i < uiNumericMetricsElements.Count; i++)
            {
                // Numeric text is parsed with the invariant culture: "12.5" becomes 12.5m, and
                // blank text becomes a null MetricValue. Every numeric answer has a null
                // QuestionValue, and every question answer has a null MetricValue.
                if (oldTemplateValues.Any())
                {
                    var existingValue = oldTemplateValues.FirstOrDefault(a => a.Question.Id == numericMetrics[i].Id);
                    if (existingValue == null)
                    {
                        var templateValue = new IdeaTemplateAnswerModel()
                        {
                            Id = Guid.Empty,
                            QuestionId = numericMetrics[i].Id,
                            QuestionValue = null,
                            Question = numericMetrics[i]
                        };
                        if (string.IsNullOrWhiteSpace(uiNumericMetricsElements[i].Text))
                        {
                            templateValue.MetricValue = null;
                        }
                        else
                        {
                            templateValue.MetricValue = Convert.ToDecimal(uiNumericMetricsElements[i].Text, CultureInfo.InvariantCulture);
                        }

                        newTemplateValues.Add(templateValue);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(uiNumericMetricsElements[i].Text))
                        {
                            existingValue.MetricValue = null;
                        }
                        else
                        {
                            existingValue.MetricValue = Convert.ToDecimal(uiNumericMetricsElements[i].Text, CultureInfo.InvariantCulture);
                        }
                        newTemplateValues.Add(existingValue);
                    }

                }
                else
                {
                    var templateValue = new IdeaTemplateAnswerModel()
                    {
                        Id = Guid.Empty,
                        Question = numericMetrics[i],
                        QuestionId = numericMetrics[i].Id,
                        QuestionValue = null,
                    };
                    if (string.IsNullOrWhiteSpace(uiNumericMetricsElements[i].Text))
                    {
                        templateValue.MetricValue = null;
                    }
                    else
                    {
                        templateValue.MetricValue = Convert.ToDecimal(uiNumericMetricsElements[i].Text, CultureInfo.InvariantCulture);
                    }
                    newTemplateValues.Add(templateValue);
                }
            }
            // Question answers copy the input text as-is, including empty strings, into
            // QuestionValue. They are matched to earlier answers by question id, in the same way
            // as the numeric ones.
            for (int i = 0; i < uiQuestionsMetricsElements.Count; i++)
            {
                if (oldTemplateValues.Any())
                {
                    var existingValue = oldTemplateValues.FirstOrDefault(a => a.Question.Id == quastionMetrics[i].Id);
                    if (existingValue == null)
                    {
                        var templateValue = new IdeaTemplateAnswerModel()
                        {
                            Id = Guid.Empty,
                            QuestionId = quastionMetrics[i].Id,
                            QuestionValue = uiQuestionsMetricsElements[i].Text,
                            Question = quastionMetrics[i],
                            MetricValue = null
                        };
                        newTemplateValues.Add(templateValue);
                    }
                    else
                    {
                        existingValue.QuestionValue = uiQuestionsMetricsElements[i].Text;
                        newTemplateValues.Add(existingValue);
                    }
                }
                else
                {
                    var templateValue = new IdeaTemplateAnswerModel()
                    {
                        Id = Guid.Empty,
                        QuestionId = quastionMetrics[i].Id,
                        QuestionValue = uiQuestionsMetricsElements[i].Text,
                        Question = quastionMetrics[i],
                        MetricValue = null
                    };
                    newTemplateValues.Add(templateValue);
                }
            }
            ViewModel.IdeaTemplateMetrix = newTemplateValues;
        }

        /// <summary>
        /// A new PopupMenu is built on every click, anchored to the tapped layout and inflated from
        /// the menu resource. Its first item is retitled with the save-as-draft label. The click
        /// handler compares the item's Order with 0 and runs SaveAsDraftCommand only for that item.
        /// </summary>
        private void BtnOpenContextMenu_Click(object sender, EventArgs e)
        {
            var popUpMenu = new PopupMenu(Context, sender as RelativeLayout);
            var challengeId = ViewModel.ChallengeId;
            var stringMenuKey = MENU_SAVE_AS_DRAFT;
            popUpMenu.MenuInflater.Inflate(Resource.Menu.add_idea_options_layout, popUpMenu.Menu);
            popUpMenu.Menu.GetItem(0).SetTitle(stringMenuKey);
            popUpMenu.MenuItemClick += (s, arg) =>
            {
                var order_id = arg.Item.Order;
                if (order_id == 0)
                {
                    var id = ViewModel.ChallengeId;
                    ViewModel.SaveAsDraftCommand?.Execute();
                }
            };
            popUpMenu.Show();
        }

        /// <summary>
        /// The view model supplies the height, and it is applied as the draft list's minimum
        /// height.
        /// </summary>
        private void ViewModel_OnInvalidateDraftListHeight(int height)
        {
            recyclerView.SetMinimumHeight(height);
        }

        /// <summary>
        /// Makes the challenge picker visible and fades it in. The hide path sets Gone before
        /// fading to zero alpha, so the picker vanishes at once and the next open animates alpha
        /// back from 0 to 1.
        /// </summary>
        private void ViewModel_OnOpenChallengeList()
        {
            rlChallengesContainer.Visibility = ViewStates.Visible;
            rlChallengesContainer.Animate().Alpha(1f);
        }
        /// <summary>
        /// Besides hiding the picker, it clears the adapter's selected challenge so that reopening
        /// the picker starts with nothing chosen.
        /// </summary>
        private void BtnChallengePopupBack_Click(object sender, EventArgs e)
        {
            AnimateHidePopupChallengesList();
            (rvChallenges.Adapter as MvxChallengesToPublishDraftIdeaAdapter).DeselectItem();
        }
        private void AnimateHidePopupChallengesList()
        {
            rlChallengesContainer.Visibility = ViewStates.Gone;
            rlChallengesContainer.Animate().Alpha(0f);
        }
        private void EtSearchKey_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Done)
            {
                HideSoftwareKeyboard();
            }
        }
        /// <summary>
        /// The message sender is expected to be a ThinkItemCellViewModel. The info popup shows that
        /// cell's Challenge.
        /// </summary>
        private void ShowChellengeInfo(ShowChallengeInfoMessage message)
        {
            var challenge = (message.Sender as ThinkItemCellViewModel)?.Challenge;
            SetupChallengeInfoPopup(challenge);
        }
        /// <summary>
        /// Stores the challenge picked in a list cell as the publish target. The microphone flow
        /// later reads its Phase from here.
        /// </summary>
        private void ExecutePuplishDraftIdea(PublishDraftIdeaMessage message)
        {
            ViewModel.ChallengeForPublish = (message?.Sender as ThinkItemCellViewModel).Challenge;
        }
        /// <summary>
        /// Fills and shows the challenge info popup: the stage colour comes from the phase
        /// converter, and the stage text is shown in upper case. Removing the close handler before
        /// adding it keeps exactly one handler, however many times the popup opens.
        /// </summary>
        private void SetupChallengeInfoPopup(ChallengeListItemModel challenge)
        {
            HideSoftwareKeyboard();
            rlStage.SetBackgroundResource(ChallengePhasesToBackgroundColorConverter.ConvertTo(challenge.Phase, null, null, null));
            tvStage.Text = challenge.Stage.ToString().ToUpper();
            ibCloseChallengeDetail.Click -= HidePopupChallengeInfo;
            ibCloseChallengeDetail.Click += HidePopupChallengeInfo;
            tvChallengeName_popupInfo.Text = challenge.Name;
            tvChallengeDescription_popupInfo.SetHTML(challenge.Description);
            rlChallengePopupContainer.Visibility = ViewStates.Visible;
        }
        private void HidePopupChallengeInfo(object sender, EventArgs e)
        {
            rlChallengePopupContainer.Visibility = ViewStates.Gone;
        }
        private void OnScrollListener_OnScrolledDownHideKeyboard()
        {
            HideSoftwareKeyboard();
        }
        /// <summary>
        /// Raised after the view model takes data from a chosen draft; the view then only closes
        /// the draft list.
        /// </summary>
        private void ViewModel_OnClosePopupInfo(DraftIdeaListItemModel idea)
        {
            AnimateHidePopupDraftList();
        }
        private void IbClosePopupDraftInfo_Click(object sender, EventArgs e)
        {
            rlPopupDraftInfoContainer.Visibility = ViewStates.Gone;
            rlPopupDraftInfoContainer.Animate().Alpha(0f);
        }

        /// <summary>
        /// Alpha is set to 1 directly because the close path animates it to 0. Without this reset,
        /// a reopened popup would stay invisible.
        /// </summary>
        private void ViewModel_OnShowDraftInfo(DraftIdeaListItemModel idea)
        {
            rlPopupDraftInfoContainer.Visibility = ViewStates.Visible;
            rlPopupDraftInfoContainer.Alpha = 1f;
            tvDraftName.Text = idea.Title;
            tvDraftDescription.SetHTML(idea.Description);
        }

        private void BtnBack_Click(object sender, EventArgs e)
        {
            AnimateHidePopupDraftList();
        }
        private void AnimateHidePopupDraftList()
        {
            vDraftsPopupOverlay.Visibility = ViewStates.Gone;
            vDraftsPopupOverlay.Animate().Alpha(0f);
        }

        /// <summary>
        /// isUnSavedData is true when title, description and cover path are all blank and there are
        /// no attachments. In that case the draft list opens at once. Otherwise a confirmation is
        /// shown first. For example, after typing only a title, the user must choose "Use Draft
        /// Idea"; "Cancel" leaves the form as it is.
        /// </summary>
        private async void BtnShowDrafts_Click(object sender, EventArgs e)
        {
            var isUnSavedData = string.IsNullOrWhiteSpace(eDescription.Text) &&
                string.IsNullOrWhiteSpace(eTitle.Text) &&
                string.IsNullOrWhiteSpace(ViewModel.CoverImagePath) &&
                ViewModel.AttachmentItemViewModels.Count == 0;

            if (isUnSavedData)
            {
                vDraftsPopupOverlay.Visibility = ViewStates.Visible;
                vDraftsPopupOverlay.Animate().Alpha(1f);
                recyclerView.ItemsSource = ViewModel.DraftIdeas;
                return;
            }
            var result = await _dialogService.ConfirmAsync("If you use a draft idea now, all the info you added before will be lost.", "ARE YOU SURE?", "Use Draft Idea", "Cancel");

            if (result)
            {
                vDraftsPopupOverlay.Visibility = ViewStates.Visible;
                vDraftsPopupOverlay.Animate().Alpha(1f);
                recyclerView.ItemsSource = ViewModel.DraftIdeas;
                return;
            }
        }

        /// <summary>
        /// Order matters. First, BaseAttachments is replaced by the unsaved attachment cells when
        /// there are any. Next, the metric inputs are copied into IdeaTemplateMetrix if templates
        /// exist. Only then does PostCommand run, so it sees both. The keyboard is hidden
        /// afterwards.
        /// </summary>
        private void BtnPublish_Click(object sender, EventArgs e)
        {
            if (_unsavedAttachments != null && _unsavedAttachments.Count > 0)
            {
                ViewModel.BaseAttachments.Clear();
                foreach (var item in _unsavedAttachments)
                {
                    ViewModel.BaseAttachments.Add(item.Attachment);
                }
            }
            var id = ViewModel.ChallengeId;
            if (_isIdeaTemplateMetricsEnable)
            {
                PrepareMetricsTemplates();
            }
            ViewModel.PostCommand?.Execute();
            HideSoftwareKeyboard();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            var id = ViewModel.IdeaDetail.Id;
            ViewModel?.CancelCommand.Execute();
        }

        /// <summary>
        /// The Uri and file path cases are checked separately, so a message carrying both opens the
        /// file twice, once through each path.
        /// </summary>
        private void OpenFile(OpenFileMessage message)
        {
            if (message.Uri != null)
            {
                FileOpener.OpenFileFromIntent(Activity, (Android.Net.Uri)message.Uri);
            }
            if (!string.IsNullOrWhiteSpace(message.FilePath))
            {
                FileOpener.OpenFile(message.FilePath, Activity);
            }
        }
        /// <summary>
        /// Acts only when the removed cell is still in AttachmentItemViewModels. It then drops the
        /// cell from that list, from IdeaDetail.Attachments and from _unsavedAttachments, marks
        /// attachments as changed and recomputes whether posting is enabled.
        /// </summary>
        private void Adapter_OnInvalidateAttachments(object item)
        {
            var message = item as RemoveUnsavedAttachment;
            var message2 = message.Sender as AttachmentCellViewModel;
            var index = ViewModel.AttachmentItemViewModels.IndexOf(message2);
            if (index >= 0)
            {
                ViewModel.AttachmentItemViewModels.RemoveAt(index);
                ViewModel.IsAttachmentsChanged = true;
                ViewModel.UpdatePostEnabled();
                ViewModel.IdeaDetail.Attachments.Remove(message2.Attachment);
                _unsavedAttachments.Remove(message2);
            }
        }

        /// <summary>
        /// Converts density-independent pixels to pixels, rounding to the nearest integer. For
        /// example, 8 dp at density 2.75 gives 22 px.
        /// </summary>
        private int DpToPx(int dp)
        {
            var density = Context.Resources.DisplayMetrics.Density;
            return (int)Math.Round(dp * density);
        }

        /// <summary>
        /// Reacts only to the finger-up event, so one press opens the microphone widget once. The
        /// widget is set up only when the permission helper returns true.
        /// </summary>
        private void FabAddIdeaLikeTapToSpeech_Touch(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action != MotionEventActions.Up)
            {
                return;
            }
            // ask permissions for read/write and file manager
            var isPermissionsDenied = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);
            if (isPermissionsDenied)
            {
                vMicWidget.ParentFragment = this;
                vMicWidget.AttachmentItemViewModels = ViewModel.AttachmentItemViewModels;
                // Fills a blank idea title and description from the inputs. Text equal to the
                // literal prompt strings is stored as null.
                if (Idea.Title == null)
                {
                    Idea.Title = eTitle.Text == "Idea title" ? null : eTitle.Text;
                    Idea.Description = eDescription.Text == "Add a description and add @username" ? null : eDescription.Text;
                }
                vMicWidget.IdeaOrPost = Idea;
                if (ViewModel.NewAttachment != null && !_unsavedAttachments.Contains(ViewModel.NewAttachment))
                {
                    _unsavedAttachments.Add(ViewModel.NewAttachment);
                }
                // The challenge comes from IdeaDetail.ParentChallenge, falling back to the
                // published idea's parent challenge. The phase is the chosen publish challenge's
                // phase, or Think when none is chosen.
                var publishedIdeaChallenge = ChallengeDetailsViewModel._publishedIdea.ParentChallenge;
                vMicWidget.SetupMic(ViewModel.IdeaDetail.ParentChallenge ?? publishedIdeaChallenge, ViewModel._challengeItemDetails, ChallengeDetailsViewModel, Idea, ViewModel.ChallengeForPublish != null ? ViewModel.ChallengeForPublish.Phase : ChallengePhases.Think, _unsavedAttachments, "AddIdeaViewModel");
                vMicWidget.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Both permission helpers are called before the combined check, so both requests are
        /// issued on every tap. The camera opens only when both return true. The idea is marked
        /// Created, and the camera is set up with the published idea's parent challenge and the
        /// Think phase.
        /// </summary>
        private void IbAttachVideo_Click(object sender, EventArgs e)
        {
            // ask permissions for read/write and file manager
            var isPermissionsDeniedPhoto = FileProcessManager.RequestPermissionsIfNeeded(Activity);
            var isPermissionsDeniedSound = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);
            if (isPermissionsDeniedPhoto && isPermissionsDeniedSound)
            {
                vCameraDialog.ParentFragment = this;
                vCameraDialog.AttachmentItemViewModels = ViewModel.AttachmentItemViewModels;
                (Idea as IdeaExtendedDetails).Status = IdeaStatuses.Created;
                if (Idea.Title == null)
                {
                    Idea.Title = eTitle.Text == "Idea title" ? null : eTitle.Text;
                    Idea.Description = eDescription.Text == "Add a description and add @username" ? null : eDescription.Text;
                }
                vCameraDialog.IdeaOrPost = Idea;
                if (ViewModel.NewAttachment != null && !_unsavedAttachments.Contains(ViewModel.NewAttachment))
                {
                    _unsavedAttachments.Add(ViewModel.NewAttachment);
                }
                vCameraDialog.SetupCamera(ViewModel._challengeDetailViewModel._publishedIdea.ParentChallenge, ViewModel._challengeItemDetails, ViewModel._challengeDetailViewModel, Idea, null, ChallengePhases.Think, _unsavedAttachments, "AddIdeaViewModel");
                vCameraDialog.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// The picked file goes through PrepareFileParams in attachment mode, which reports back
        /// through OnSaveAttachmentFileData and so reaches ViewModel.SetFileData.
        /// </summary>
        private async void IbAttachOtherFiles_Click(object sender, EventArgs e)
        {
            var result = await FileProcessManager.SelectFile("Pick a file");
            await FileProcessManager.PrepareFileParams(result,
                OnSaveAttachmentFileData, AttachingMode.Attachment);
        }
        /// <summary>
        /// The action sheet offering a cover appears only when the idea has neither a CoverUrl nor
        /// a local CoverImagePath; otherwise the file picker opens directly for an attachment. The
        /// async lambdas run as Action delegates, so the action sheet does not wait for them to
        /// finish.
        /// </summary>
        private async void IbAttachFromGallery_Click(object sender, EventArgs e)
        {
            Dictionary<string, Action> actions = null;
            if (string.IsNullOrEmpty(ViewModel.IdeaDetail.CoverUrl) && string.IsNullOrEmpty(ViewModel.CoverImagePath))
            {
               
                actions = new Dictionary<string, Action>
                {
                    {"AS ATTACHMENT", async() =>
                    {
                        var result = await FileProcessManager.SelectFile("Pick a file");
                        await FileProcessManager.PrepareFileParams(result, OnSaveAttachmentFileData, AttachingMode.Attachment);
                    }},
                    {"AS COVER", async() =>
                    {
                        // AttachMode is set to cover before picking, and the picker is limited to
                        // images. IsPhotoChanged is set only after PrepareFileParams completes.
                        ViewModel.AttachMode = AttachingMode.CoverImage;
                        var resultFromGallery = await FileProcessManager.SelectFile("Select picture", FilePickerFileType.Images);
                        await FileProcessManager.PrepareFileParams(resultFromGallery,
                            OnSaveAttachmentFileData, AttachingMode.CoverImage);
                        ViewModel.IsPhotoChanged = true;
                    }}
                };
                _dialogService.ActionSheet(actions, "Add media file");
            }
            else
            {
                var result = await FileProcessManager.SelectFile("Pick a file");
                await FileProcessManager.PrepareFileParams(result,
                    OnSaveAttachmentFileData, AttachingMode.Attachment);
            }


        }

        /// <summary>
        /// Both camera options are always offered. If the capture is cancelled, the result is null
        /// and nothing changes. An attachment records AttachFilePath. A cover sets CoverImagePath
        /// before preparing the file, which, through the bindings, updates the cover image and its
        /// overlay.
        /// </summary>
        private void IbAttachImage_Click(object sender, EventArgs e)
        {

            var actions = new Dictionary<string, Action>
            {
                {"AS ATTACHMENT", async () =>
                 {
                     var resultPhotoData = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions(){Title = "Take a picture"});
                     if (resultPhotoData == null)
                     {
                         return;
                     }
                     ViewModel.AttachFilePath = resultPhotoData.FullPath;
                     await FileProcessManager.PrepareFileParams(resultPhotoData, OnSaveAttachmentFileData, AttachingMode.Attachment);
                 }},
                {"AS COVER", async () =>
                 {
                     var resultPhotoData = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions(){Title = "Take a picture"});
                     if (resultPhotoData == null)
                     {
                         return;
                     }
                     ViewModel.CoverImagePath = resultPhotoData.FullPath;
                     await FileProcessManager.PrepareFileParams(resultPhotoData, OnSaveAttachmentFileData, AttachingMode.CoverImage);
                 }}
            };

            _dialogService.ActionSheet(actions, "Add media file");
        }
        /// <summary>
        /// Looks for the focused view inside this fragment's root view and hides the soft keyboard
        /// using that view's window token. If nothing has focus, it does nothing.
        /// </summary>
        private void HideSoftwareKeyboard()
        {
            var view = View.FindFocus();
            if (view != null)
            {
                var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
            }
        }

        /// <summary>
        /// Undoes the subscriptions and handlers made in OnCreateView. The keyboard is hidden
        /// before base.OnDestroyView, while the fragment's View can still be searched for focus.
        /// </summary>
        public override void OnDestroyView()
        {
            _messenger.Unsubscribe<OpenFileMessage>(_tokenOpenAttachment);
            _messenger.Unsubscribe<RemoveUnsavedAttachment>(_tokenDeleteAttachment);
            ibAttachImage.Click -= IbAttachImage_Click;
            ibAttachFromGallery.Click -= IbAttachFromGallery_Click;
            ibAttachVideo.Click -= IbAttachVideo_Click;
            ibAttachOtherFiles.Click -= IbAttachOtherFiles_Click;
            ibAttachTapAndSpeech.Touch -= FabAddIdeaLikeTapToSpeech_Touch;
            OnSaveAttachmentFileData -= ViewModel.SetFileData;
            btnCancel.Click -= BtnCancel_Click;
            btnPublish.Click -= BtnPublish_Click;
            btnClosePopup.Click -= BtnBack_Click;
            
            ViewModel.OnShowDraftInfo -= ViewModel_OnShowDraftInfo;
            ViewModel.OnClosePopupInfoAndFillData -= ViewModel_OnClosePopupInfo;
            ViewModel.OnOpenChallengeList -= ViewModel_OnOpenChallengeList;
            ViewModel.OnInvalidateDraftListHeight -= ViewModel_OnInvalidateDraftListHeight;
            ViewModel.OnInfoSet -= OnInfoSet;
            btnClearAll.Click -= BtnClearAll_Click;
            _messenger.Unsubscribe<ShowChallengeInfoMessage>(_tokenOpenChallengeInfo);
            _messenger.Unsubscribe<PublishDraftIdeaMessage>(_tokenPublishDraftIdeaToSelectedChallenge);
            onChallengeScrollListener.OnScrolledDownHideKeyboard -= OnScrollListener_OnScrolledDownHideKeyboard;
            etChallengeSearchKey.EditorAction -= EtSearchKey_EditorAction;
            ibCloseChallengeDetail.Click -= HidePopupChallengeInfo;
            btnChallengePopupBack.Click -= BtnChallengePopupBack_Click;
            HideSoftwareKeyboard();
            base.OnDestroyView();
        }

        /// <summary>
        /// The event may be raised off the UI thread, so the editor update is posted to the UI
        /// thread before setting the HTML.
        /// </summary>
        private void OnInfoSet(string information)
        {
            Activity.RunOnUiThread(() =>
            {
                eDescription.SetHTML(information);
            });
        }

        #endregion

        /// <summary>
        /// This fragment is the description editor's focus listener, so the formatting toolbar is
        /// visible only while that editor has focus.
        /// </summary>
        public void OnFocusChange(View v, bool hasFocus)
        {
            vRichTextFormatter.Visibility = hasFocus ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Part of IMentionsView. It hides both the mentions list and the hashtags list, which
        /// makes IsSearchMentionsActive false.
        /// </summary>
        public void CloseSearchMentions()
        {
            vMentions.Visibility = ViewStates.Gone;
            vHashTags.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Returns each frame bitmap unchanged.
        /// </summary>
        public Bitmap OnFrameAvailable(Bitmap bitmap) => bitmap;
    }
}
