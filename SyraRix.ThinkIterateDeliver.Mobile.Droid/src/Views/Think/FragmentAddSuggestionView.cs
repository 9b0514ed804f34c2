/*
 * Runs the screen for writing a suggestion. It inflates a layout and binds the title, the
 * rich-text description, the cover image, the mention and hashtag searches and the attachment list
 * to AddSuggestionViewModel. The attach buttons open the microphone widget, the camera dialog, a
 * file picker, the gallery or the photo camera. The picker, gallery and photo flows end in
 * FileProcessManager.PrepareFileParams, which is handed OnSaveFileData, an event wired to
 * ViewModel.SetFileData. OnCreateView takes messenger subscriptions, click handlers and the
 * OnInfoSet handler, and OnDestroyView releases each of them, so the two methods must stay paired.
 * Items held in the static AddSuggestionViewModel.UnSavedAttachments are added back into the view
 * model's lists each time the view is created.
 */
using System;

using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Messenger;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.IO;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Attachments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using Xamarin.Essentials;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think
{
    /// <summary>
    /// Shown inside the fragmentOpinions container of the MainViewModel host and added to the back
    /// stack, so Back returns to the previous fragment. The second generic argument is the tuple
    /// type of the navigation parameter that the base fragment takes.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.fragmentOpinions,
        AddToBackStack = true,
        EnterAnimation = Resource.Animation.enter)]

    [Register(nameof(FragmentAddSuggestionView))]
    public class FragmentAddSuggestionView : TIDGenericBaseMvxFragment<
       AddSuggestionViewModel,
       Tuple<Guid, System.Collections.ObjectModel.ObservableCollection<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, SuggestionDetails, ChallengePhases, AttachmentCellViewModel>>,
       View.IOnFocusChangeListener,
       IMentionsView
    {
        /// <summary>
        /// Resolved from the IoC container in OnCreateView and used only to show the attach action
        /// sheets.
        /// </summary>
        private IDialogService _dialogService;
        private Java.IO.File _photoFormCamera = null;
        
        /// <summary>
        /// Edit Text Fields
        /// </summary>
        private RichTextEditor eDescription = null;
        private LinearLayout vRichTextFormatter = null;
        private MentionsView vMentions;
        private HashTagsView vHashTags;

        private MediaSelectionTypes _activeSelectionMediaType;
        private MediaTypes _activeMediaType;

        /// <summary>
        /// RecyclerView
        /// </summary>
        private MvvmCross.DroidX.RecyclerView.MvxRecyclerView rvChallengeItemAttachments = null;


        /// <summary>
        /// ImageButtons
        /// </summary>
        private ImageButton ibAttachTapAndSpeech = null;
        private ImageButton ibAttachVideo = null;
        private ImageButton ibAttachImage = null;
        private ImageButton ibAttachOtherFiles = null;
        private ImageButton ibAttachFromGallery = null;

        /// <summary>
        /// Buttons
        /// </summary>
        private Button btnPublish;
        private MvvmCross.DroidX.MvxSwipeRefreshLayout lRefresh;
        private MvvmCross.DroidX.RecyclerView.MvxRecyclerView recyclerView;
        private Button btnClosePopup;

        private View vTableBackgroung;
        private EditText eTitle;

        private RelativeLayout rlOpenContextMenu;
        private RelativeLayout rlContextMenuContainer;

        private DialogCameraView vCameraDialog;
        private MicrophoneWidget vMicWidget;

        private const int IMAGE_RESULT_CODE = 1;
        private const int VIDEO_RESULT_CODE = 2;
        private const int AUDIO_RESULT_CODE = 3;
        private const int FILES_RESULT_CODE = 4;
        private const int GALLERY_RESULT_CODE = 5;
        private const int PERMISSION_REQUEST_CODE = 6;

        private const string MENU_PUBLISH_TO_CHALLENGE = "Publish to Challenge";

        /// <summary>
        /// Tokens from the two messenger subscriptions made in OnCreateView, kept so that
        /// OnDestroyView can pass them to Unsubscribe.
        /// </summary>
        private MvxSubscriptionToken _tokenOpenAttachment, _tokenDeleteAttachment;

        private Button btnCancel;

        /// <summary>
        /// Conversion parameter handed to FFImageConverter for the cover image. It holds the
        /// CoverImageView and the current base64 data, and it must exist before the bindings that
        /// use it are applied.
        /// </summary>
        public UIConverters.ImageConvertionParameters Img_params { get; set; }
        private IMvxMessenger _messenger { get; set; }
        
        /// <summary>
        /// Backing field for Suggestion, which the binding set fills one-way from the view model's
        /// Suggestion.
        /// </summary>
        GenericChallengeItem _suggestion;
        /// <summary>
        /// Passed to the camera dialog as IdeaOrPost and to the mic and camera setup calls as the
        /// item being edited.
        /// </summary>
        public GenericChallengeItem Suggestion
        {
            get
            {
                return _suggestion;
            }

            set
            {
                _suggestion = value;
            }
        }

        /// <summary>
        /// IsPostOptionVisible : Show Post Only to Challenge or Base Challenge
        /// </summary>
        public bool _isPostOptionVisible = false;
        /// <summary>
        /// The setter touches rlContextMenuContainer and btnPublish, so it can only run after
        /// OnCreateView has found those views.
        /// </summary>
        public bool IsPostOptionVisible
        {
            get
            {
                return _isPostOptionVisible;
            }

            set
            {
                _isPostOptionVisible = value;
                if (_isPostOptionVisible)
                {
                    // When the option is visible, the context menu container is shown and the
                    // publish button is pinned right with a right margin so it leaves room beside
                    // the menu.
                    rlContextMenuContainer.Visibility = ViewStates.Visible;
                    RelativeLayout.LayoutParams parms1 = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    parms1.AddRule(LayoutRules.AlignParentRight);

                    // 20 / 0.3333333 is 60.000006…, which the int cast truncates to 60 px of right
                    // margin.
                    parms1.SetMargins(0, 0, (int)(20/0.3333333d), 0);

                    btnPublish.LayoutParameters = parms1;
                }
                else
                {
                    // When hidden, the container is removed from layout and the button gets new
                    // right-aligned params with no margin, so it sits flush right.
                    rlContextMenuContainer.Visibility = ViewStates.Gone;
                    RelativeLayout.LayoutParams parms1 = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    parms1.AddRule(LayoutRules.AlignParentRight);
                    btnPublish.LayoutParameters = parms1;
                }
            }
        }
    
        private string imgBase64;
        /// <summary>
        /// Bound from CoverImageBase64; every set copies the value into Img_params so the image
        /// conversion parameters carry the base64 data alongside the cover path.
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

        /// <summary>
        /// True while either the mentions popup or the hashtags popup is on screen.
        /// </summary>
        public bool IsSearchMentionsActive
        { 
            get
            {
                return vMentions.Visibility == ViewStates.Visible || vHashTags.Visibility == ViewStates.Visible;
            }
        }

        /// <summary>
        /// String overload, used only by ImgBase64, and it requires Img_params to be non-null.
        /// </summary>
        void UpdateBindings(string data)
        {
            (this.Img_params).ImageBase64 = data;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        private int _challengesCountToBackground = 0;
        /// <summary>
        /// Setter recolours the list background through the int overload of UpdateBindings.
        /// </summary>
        public int ChallengesCountToBackground
        {
            get
            {
                return _challengesCountToBackground;
            }
            set
            {
                _challengesCountToBackground = value;
                UpdateBindings(_challengesCountToBackground);
            }
        }
        /// <summary>
        /// A count of 0 gives a transparent background. Any other count gives white under the
        /// R_LifeLoveHappiness_Light theme and #1d2733 under every other theme. For example, a
        /// count of 3 with a dark theme gives #1d2733.
        /// </summary>
        void UpdateBindings(int count)
        {
            if (count == 0)
            {
                this.recyclerView.SetBackgroundColor(Android.Graphics.Color.Transparent);
            }
            else if (ThemesDecorator.Instance().GetCurentTheme() == Themes.R_LifeLoveHappiness_Light)
            {
                this.recyclerView.SetBackgroundColor(Android.Graphics.Color.White);
            }
            else
            {
                this.recyclerView.SetBackgroundColor(Android.Graphics.Color.ParseColor("#1d2733"));
            }


        }

        private event Action<string> OnSaveCoverImageUrl;
        private event Action<object> OnSaveCoverImageData;
        private event Action<FileParams> OnSaveCoverFileParams;
        /// <summary>
        /// Callback handed to PrepareFileParams by every picker and camera flow.
        /// ViewModel.SetFileData is subscribed to it in OnCreateView and removed in OnDestroyView.
        /// </summary>
        private event Action<FileParams> OnSaveFileData;
        /// <summary>
        /// Builds the view, wires every child view, binds it to the view model through one binding
        /// set applied near the end, and then merges in unsaved attachments.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Both services are resolved each time the view is created; the messenger must be set
            // before the subscriptions further down.
            this._dialogService = MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();
            this._messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();

            // Inflated with a null parent; the base class's OnCreateView result is not used.
            var view = this.BindingInflate(Resource.Layout.FragmentOpinionAdd, null);

            /// Create Profile Widget to show user's information
            var vUserProfile = view.FindViewById<RelativeLayout>(Resource.Id.vUserProfile);
            // One profile widget is shared by the avatar and the name view so both open the same
            // user information.
            var widget = this.AddUserProfileWidget(vUserProfile, this);
            widget.IsRow = true;

            /// TextView which indicates the number of points from challenge
            var tvPoints = view.FindViewById<TextView>(Resource.Id.tvPoints);
            this.btnPublish = view.FindViewById<Button>(Resource.Id.btnPublish);

            this.btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
            // Removed again in OnDestroyView, like every click handler added in this method.
            btnCancel.Click += BtnCancel_Click;

            /// Avatar user view 
            var vNewPostAvatarView = view.FindViewById<AvatarView>(Resource.Id.vNewPostAvatarView);
            vNewPostAvatarView.UserProfileWidget = widget;

            this.ibAttachTapAndSpeech = view.FindViewById<ImageButton>(Resource.Id.ibAttachTapAndSpeech);
            this.ibAttachVideo = view.FindViewById<ImageButton>(Resource.Id.ibAttachVideo);
            this.ibAttachImage = view.FindViewById<ImageButton>(Resource.Id.ibAttachImage);
            this.ibAttachOtherFiles = view.FindViewById<ImageButton>(Resource.Id.ibAttachOtherFiles);
            this.ibAttachFromGallery = view.FindViewById<ImageButton>(Resource.Id.ibAttachFromGallery);

            /// Button to set context menu
            var btnContextMenu = view.FindViewById<Button>(Resource.Id.btnContextMenu);
            this.rlOpenContextMenu = view.FindViewById<RelativeLayout>(Resource.Id.rlOpenContextMenu);

            /// TextView which indicates user 
            var vFullName = view.FindViewById<ExtendedPopupTextView>(Resource.Id.tvUserName);
            vFullName.UserProfileWidget = widget;

            this.eTitle = view.FindViewById<EditText>(Resource.Id.eTitle);
            this.eDescription = view.FindViewById<RichTextEditor>(Resource.Id.eDescription);
            this.vRichTextFormatter = view.FindViewById<LinearLayout>(Resource.Id.vRichTextFormatter);
            var vHashTagsViewTwo = view.FindViewById<Android.Widget.RelativeLayout>(Resource.Id.vHashTagsViewTwo);
            var vFormatterContainer = view.FindViewById<RichTextFormatter>(Resource.Id.vFormatterContainer);

            vMentions = view.FindViewById<MentionsView>(Resource.Id.vMentionsView);
            vMentions.ConfigureViews();
            // Both result adapters share the fragment's binding context, so their rows bind
            // against the same data source as the rest of the screen.
            vMentions.TableViewResults.Adapter = new MentionsAdapter((IMvxAndroidBindingContext)this.BindingContext, vMentions);
            vHashTags = view.FindViewById<HashTagsView>(Resource.Id.vHashTagsView);
            vHashTags.ConfigureViews();
            vHashTags.TableViewResults.Adapter = new HashTagsAdapter((IMvxAndroidBindingContext)this.BindingContext, vHashTags);

            var vCoverPictureContainer = view.FindViewById<CoverImageView>(Resource.Id.vCoverPictureContainer);
            // Created before the binding set is applied, because the ImgBase64 binding and the
            // FFImageConverter binding both read it.
            Img_params = new UIConverters.ImageConvertionParameters
            {
                Img_ref = vCoverPictureContainer,
                IsFixedSizeEnable = false
            };

            var btnRemoveIdeaImage = view.FindViewById<Button>(Resource.Id.btnRemoveIdeaImage);

            this.rlContextMenuContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlContextMenuContainer);

            this.vCameraDialog = view.FindViewById<DialogCameraView>(Resource.Id.vDialogCamera);

            this.vMicWidget = view.FindViewById<MicrophoneWidget>(Resource.Id.vMicWidget);

            this.rvChallengeItemAttachments = view.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.rvChallengeItemAttachments);
            // The attachment list is set up only when the layout contains it: horizontal scrolling
            // through CustomLinearLayoutManager, with rows from
            // MvxIdeaSuggestionAttachmentAdapter.
            if (rvChallengeItemAttachments != null)
            {
                var layoutManager = new CustomLinearLayoutManager(Activity, LinearLayoutManager.Horizontal, false);
                var attachmentAdapter = new MvxIdeaSuggestionAttachmentAdapter((IMvxAndroidBindingContext)this.BindingContext);

                this.rvChallengeItemAttachments.SetLayoutManager(layoutManager);
                this.rvChallengeItemAttachments.Adapter = attachmentAdapter;
            }
            #region Set Bindings
            // None of the Bind calls below take effect until set.Apply() runs near the end of this
            // method.
            var set = this.CreateBindingSet<FragmentAddSuggestionView, AddSuggestionViewModel>();
            
            /// Title
            set.Bind(tvPoints)
                .For(v => v.Text)
                .To(vm => vm.Title);

            /// From Alias
            set.Bind(vFullName)
                .For(v => v.Text)
                .To(vm => vm.Fullname);
            /// UserId -->  It is Required to Send loned tag from here.
            set.Bind(vFullName)
                .For(v => v.UserId)
                .To(vm => vm.UserId);

            /// User avatar
            set.Bind(vNewPostAvatarView)
                .For(v => v.ImagePath)
                .To(vm => vm.Avatar);
            set.Bind(vNewPostAvatarView)
                .For(v => v.UserId)
                .To(vm => vm.UserId);
            set.Bind(vNewPostAvatarView)
                .For(v => v.FullName)
                .To(vm => vm.Fullname);
            set.Bind(btnPublish)
                .For(v => v.Text).To(vm => vm.BtnPostText);
            set.Bind(btnPublish)
                .For(v =>v.Enabled)
                .To(vm => vm.IsPostEnabled);
            /// Title
            set.Bind(eTitle)
                .For(v => v.Text)
                .To(vm => vm.IdeaTitle);
            /// Title placeholder
            set.Bind(eTitle)
                .For(v => v.Hint)
                .To(vm => vm.TitlePlaceholder);
            /// Description
            set.Bind(eDescription)
                .For("HTMLAttributedText").To(vm => vm.Description);
            
            // Two-way formatting flag passed through a custom target binding property rather than
            // a named property.
            set.Bind(eDescription)
                .For(RichTextEditorFormattingChangedBinding.Property).To(vm => vm.IsDescriptionFormattingChanged);

            set.Bind(eDescription)
                .For(v => v.Hint)
                .To(vm => vm.Placeholder);
            // The Hidden state is derived from CoverImagePath through StringToBooleanConverter.
            set.Bind(vHashTagsViewTwo)
                .For("Hidden")
                .To(vm => vm.CoverImagePath).WithConversion<StringToBooleanConverter>();

            // Binds a property of the fragment itself, so the ImgBase64 setter runs whenever the
            // view model's CoverImageBase64 changes.
            set.Bind(this)
                .For(x => x.ImgBase64)
                .To(vm => vm.CoverImageBase64);

            // The cover image path goes through FFImageConverter with Img_params as parameter, so
            // the converter also sees the current base64 data.
            set.Bind(vCoverPictureContainer)
                .For(v => v.ImagePath)
                .To(vm => vm.CoverImagePath).WithConversion<FFImageConverter>(Img_params);

            set.Bind(btnRemoveIdeaImage)
                .To(vm => vm.RemoveImageCommand);

            set.Bind(vMentions.SearchField)
                .For(v => v.Text)
                .To(vm => vm.MentionSearchKey);

            set.Bind(vMentions.TableViewResults)
                .For(v => v.ItemsSource)
                .To(vm => vm.SearchUsers);

            set.Bind(vHashTags.SearchField)
                .For(v => v.Text)
                .To(vm => vm.TagSearchKey);

            set.Bind(vHashTags.TableViewResults)
                .For(v => v.ItemsSource)
                .To(vm => vm.SearchTags);

            // Visibility follows the attachment count through IntToVisiblityConverter; ItemsSource
            // is bound to the same collection just below.
            set.Bind(rvChallengeItemAttachments)
                .For(v => v.Visibility)
                .To(vm => vm.AttachmentItemViewModels.Count)
                .WithConversion<IntToVisiblityConverter>();
            
            set.Bind(rvChallengeItemAttachments)
                .For(v => v.ItemsSource)
                .To(vm => vm.AttachmentItemViewModels);

            // The context menu button runs ClearAllCommand rather than opening a menu.
            set.Bind(btnContextMenu)
                .To(vm => vm.ClearAllCommand);

            set.Bind(this)
                .For(v => v.Suggestion)
                .To(vm => vm.Suggestion);
            #endregion

            #region Assign Values of Views
            // The containers are handed to the popups as their BackgroundView, one per popup.
            this.vMentions.BackgroundView = view.FindViewById<RelativeLayout>(Resource.Id.vSystemTablesContainer);
            this.vHashTags.BackgroundView = view.FindViewById<RelativeLayout>(Resource.Id.vHashTagsContainer);

            #region Set Rich Text Editor Values
            // Links the editor to both popups so that typing in the description can drive mention
            // and hashtag search.
            this.eDescription.MentionsView = vMentions;
            this.eDescription.HashTagsView = vHashTags;
            #endregion Set Rich Text Editor Values

            // The formatter toolbar edits eDescription and starts hidden; OnFocusChange shows it
            // only while the description has focus.
            vFormatterContainer.TextView = eDescription;
            eDescription.OnFocusChangeListener = this;
            vRichTextFormatter.Visibility = ViewStates.Gone;

            ibAttachImage.Click += IbAttachImage_Click;
            ibAttachFromGallery.Click += IbAttachFromGallery_Click;
            ibAttachVideo.Click += IbAttachVideo_Click;
            ibAttachOtherFiles.Click += IbAttachOtherFiles_Click;
            ibAttachTapAndSpeech.Click += FabAddIdeaLikeTapToSpeech_Touch;
            // Wires the file callback to the view model before any attach button can be pressed.
            OnSaveFileData += base.ViewModel.SetFileData;
            btnPublish.Click += BtnPublish_Click;

            #region Messages handler

            // OpenFile and Adapter_OnInvalidateAttachments run for every matching message
            // published while the view exists.
            _tokenOpenAttachment = _messenger.Subscribe<OpenFileMessage>(OpenFile);
            _tokenDeleteAttachment = _messenger.Subscribe<RemoveUnsavedAttachment>(Adapter_OnInvalidateAttachments);

            #endregion
            
            // Lets the view model push new HTML into the editor later, through OnInfoSet.
            base.ViewModel.OnInfoSet += OnInfoSet;

            // Loads any existing description into the editor before the bindings are applied; an
            // empty or null description leaves the editor untouched.
            if (!string.IsNullOrEmpty(base.ViewModel.Description))
            {
                this.eDescription.SetHTML(base.ViewModel.Description);
            }

            set.Apply();
            #endregion

            // The null-conditional makes a null list compare as false, so nothing happens then.
            // Items already in AttachmentItemViewModels are skipped, which keeps both lists free
            // of duplicates when the view is recreated. For example, with 2 unsaved items of which
            // 1 is already listed, only the other is added to both lists.
            if (AddSuggestionViewModel.UnSavedAttachments?.Count > 0)
            {
                foreach (AttachmentCellViewModel item in AddSuggestionViewModel.UnSavedAttachments)
                {
                    if (!base.ViewModel.AttachmentItemViewModels.Contains(item))
                    {
                        base.ViewModel.AttachmentItemViewModels.Add(item);
                        base.ViewModel.BaseAttachments.Add(item.Attachment);
                    }
                }

                // Points the list at the collection and forces it visible, because the count
                // binding is set up before these items are added.
                this.rvChallengeItemAttachments.ItemsSource = base.ViewModel.AttachmentItemViewModels;
                this.rvChallengeItemAttachments.Visibility = ViewStates.Visible;
            }

            return view;
        }

        void OnScrollListener_OnScrolledDownHideKeyboard()
        {
            HideSoftwareKeyboard();
        }


        /// <summary>
        /// Runs PostCommand only when it is not null, then hides the keyboard whatever the command
        /// did.
        /// </summary>
        private void BtnPublish_Click(object sender, EventArgs e)
        {
            base.ViewModel.PostCommand?.Execute(null);
            HideSoftwareKeyboard();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            base.ViewModel?.CancelCommand.Execute(null);
        }

        /// <summary>
        /// Open file
        /// </summary>
        /// <param name="message"></param>
        private void OpenFile(OpenFileMessage message)
        {
            // The two checks are independent, so a message carrying both a Uri and a path opens
            // the file twice.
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
        /// Receives a RemoveUnsavedAttachment whose Sender is the cell view model. An index of -1
        /// means the cell is not in the list, and then nothing changes. Otherwise the item is
        /// dropped from the visible list, the suggestion's attachments and the static unsaved list,
        /// and the post button state is recomputed.
        /// </summary>
        private void Adapter_OnInvalidateAttachments(object item)
        {
            var tmp = item as RemoveUnsavedAttachment;
            var message  = tmp.Sender as AttachmentCellViewModel;
            int index = base.ViewModel.AttachmentItemViewModels.IndexOf(message);
            
            if (index >= 0)
            {
                base.ViewModel.AttachmentItemViewModels.RemoveAt(index);
                base.ViewModel.IsAttachmentsChanged = true;
                base.ViewModel.UpdatePostEnabled();
                base.ViewModel.Suggestion.Attachments.Remove(message.Attachment);
                AddSuggestionViewModel.UnSavedAttachments?.Remove(message);
            }
        }

        /// <summary>
        /// Scales by display density and rounds to the nearest pixel: 16 dp at density 2.75 gives
        /// 44 px.
        /// </summary>
        private int DpToPx(int dp)
        {
            float density = this.Context.Resources.DisplayMetrics.Density;
            return (int)Math.Round((double)(dp * density));
        }

        /// <summary>
        /// Shows the microphone widget only when sound permission is already granted; otherwise the
        /// helper's request is left to run and nothing is shown.
        /// </summary>
        private void FabAddIdeaLikeTapToSpeech_Touch(object sender, EventArgs e)
        {
            bool permissionsGranted = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);
            if (permissionsGranted)
            {
                this.vMicWidget.ParentFragment = this;
                this.vMicWidget.AttachmentItemViewModels = base.ViewModel.AttachmentItemViewModels;
                this.vCameraDialog.IdeaOrPost = Suggestion;
                // Gives the widget the parent challenge, the Ideation phase and the static unsaved
                // list, so recordings can be added to the same lists that OnCreateView merges.
                this.vMicWidget.SetupMic(base.ViewModel._challengeDetailViewModel._publishedIdea.ParentChallenge, base.ViewModel._challengeItemDetails, base.ViewModel._challengeDetailViewModel, Suggestion,
                    ChallengePhases.Ideation, AddSuggestionViewModel.UnSavedAttachments, nameof(AddSuggestionViewModel));
                this.vMicWidget.Visibility = ViewStates.Visible;
            }
        }
        /// <summary>
        /// A null filter lets the picker offer any file type; the result is passed on to
        /// PrepareFileParams as an attachment.
        /// </summary>
        private async void IbAttachOtherFiles_Click(object sender, EventArgs e)
        {
            var fileResult = await FileProcessManager.SelectFile("Pick a file", filters: null);
            await FileProcessManager.PrepareFileParams(fileResult, OnSaveFileData, AttachingMode.Attachment);
        }

        private void IbAttachVideo_Click(object sender, EventArgs e)
        {
            // Both requests run as separate statements, so a missing camera permission does not
            // skip the sound request.
            bool permissionsGranted1 = FileProcessManager.RequestPermissionsIfNeeded(Activity);
            bool permissionsGranted2 = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);
            if (permissionsGranted1 && permissionsGranted2)
            {
                this.vCameraDialog.ParentFragment = this;
                this.vCameraDialog.AttachmentItemViewModels = base.ViewModel.AttachmentItemViewModels;
                this.vCameraDialog.IdeaOrPost = Suggestion;
                var parent = base.ViewModel._challengeDetailViewModel._publishedIdea.ParentChallenge;
                var ideaphase = ChallengePhases.Ideation;
                
                // The null argument fills the parameter slot after Suggestion; otherwise the
                // camera is set up like the microphone, with the Ideation phase and the static
                // unsaved list.
                this.vCameraDialog.SetupCamera(parent, base.ViewModel._challengeItemDetails, base.ViewModel._challengeDetailViewModel, Suggestion, null, ideaphase, AddSuggestionViewModel.UnSavedAttachments, nameof(AddSuggestionViewModel));
                this.vCameraDialog.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Offers a choice only when there is no cover yet, neither a saved CoverUrl nor a local
        /// CoverImagePath; with a cover present the picked file always becomes an attachment.
        /// </summary>
        private async void IbAttachFromGallery_Click(object sender, EventArgs e)
        {
            Dictionary<string, Action> tasks = null;

            // Add options "AS ATTACHEMNT" and "AS COVER", when image as cover doesn't exist
            if (string.IsNullOrEmpty(base.ViewModel.Suggestion.CoverUrl) && string.IsNullOrEmpty(base.ViewModel.CoverImagePath))
            {
                // Keys are the action sheet labels and values are the actions run when one is
                // chosen.
                tasks = new Dictionary<string, Action>
                {
                    { "AS ATTACHMENT", async () => {
                        var fileResult = await FileProcessManager.SelectFile("Pick a file", filters: null);
                        await FileProcessManager.PrepareFileParams(fileResult, OnSaveFileData, AttachingMode.Attachment);
                    }},
                    { "AS COVER", async () => {
                        // Cover mode is set on the view model before the picker opens, and it is
                        // also passed to PrepareFileParams.
                        base.ViewModel.AttachMode = AttachingMode.Cover; // Attach element as cover

                        var fileResult = await FileProcessManager.SelectFile("Select picture",
                                                        Xamarin.Essentials.FilePickerFileType.Images);
                        await FileProcessManager.PrepareFileParams(fileResult, OnSaveFileData, AttachingMode.Cover);
                        // Marked changed after PrepareFileParams returns.
                        base.ViewModel.IsPhotoChanged = true;
                    }},
                };
                this._dialogService.ActionSheet(tasks, "Add media file");
            }
            // In other case, add as attachment
            else
            {
                var fileResult = await FileProcessManager.SelectFile("Pick a file", filters: null);
                await FileProcessManager.PrepareFileParams(fileResult, OnSaveFileData, AttachingMode.Attachment);
            }
        }

        /// <summary>
        /// Both options take a new photo with the camera; the cover option returns early when the
        /// capture is cancelled and yields null.
        /// </summary>
        private void IbAttachImage_Click(object sender, EventArgs e)
        {
            // Add attach from camera
            var tasks = new Dictionary<string, Action>
            {
                { "AS ATTACHMENT", async () => {
                    var f = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions() { Title = "Take a picture" });
                    await FileProcessManager.PrepareFileParams(f, OnSaveFileData, AttachingMode.Attachment);
                }},
                { "AS COVER", async () => {
                    var f = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions() { Title = "Take a picture" });
                    if (f == null)
                        return;
                    // The path is set before the file is prepared, so the cover binding can show
                    // the image from the local path.
                    base.ViewModel.CoverImagePath = f.FullPath;
                    await FileProcessManager.PrepareFileParams(f, OnSaveFileData, AttachingMode.Cover);
                }},
            };
            this._dialogService.ActionSheet(tasks, "Add media file");
        }
        
        /// <summary>
        /// When no view has focus there is no window token, and the keyboard is left as it is.
        /// </summary>
        private void HideSoftwareKeyboard()
        {
            View view = this.View.FindFocus();

            if(view != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)this.Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, 0);
            }
        }

        /// <summary>
        /// Undoes everything OnCreateView attached: messenger tokens, the OnInfoSet handler, the
        /// click handlers and the file callback, so that no handler runs after the view is gone.
        /// </summary>
        public override void OnDestroyView()
        {
            _messenger.Unsubscribe<OpenFileMessage>(_tokenOpenAttachment);
            _messenger.Unsubscribe<RemoveUnsavedAttachment>(_tokenDeleteAttachment);
            base.ViewModel.OnInfoSet -= OnInfoSet;
            
            ibAttachImage.Click -= IbAttachImage_Click;
            ibAttachFromGallery.Click -= IbAttachFromGallery_Click;
            ibAttachVideo.Click -= IbAttachVideo_Click;
            ibAttachOtherFiles.Click -= IbAttachOtherFiles_Click;
            ibAttachTapAndSpeech.Click -= FabAddIdeaLikeTapToSpeech_Touch;
            OnSaveFileData -= base.ViewModel.SetFileData;
            this.btnCancel.Click -= BtnCancel_Click;
            btnPublish.Click -= BtnPublish_Click;

            // The keyboard is hidden while this.View still exists, before base.OnDestroyView.
            HideSoftwareKeyboard();

            base.OnDestroyView();
        }

        #region RICHTEXT_EDITOR Events

        /// <summary>
        /// Marshals to the UI thread because the editor must be updated there.
        /// </summary>
        void OnInfoSet(string information)
        {
            Activity.RunOnUiThread(() =>
            {
                this.eDescription.SetHTML(information);
            });
        }

        #endregion eDescription events

        // Catch Focus Change
        public void OnFocusChange(View v, bool hasFocus)
        {
            // Used only as the description's focus listener, so the formatter toolbar shows
            // exactly while the description has focus.
            vRichTextFormatter.Visibility = hasFocus ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Hides both popups; IsSearchMentionsActive turns false afterwards.
        /// </summary>
        public void CloseSearchMentions()
        {
            vMentions.Visibility = ViewStates.Gone;
            vHashTags.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Returns the frame unchanged.
        /// </summary>
        public Bitmap OnFrameAvailable(Bitmap bitmap)
        {
            return bitmap;
        }
    }
}
