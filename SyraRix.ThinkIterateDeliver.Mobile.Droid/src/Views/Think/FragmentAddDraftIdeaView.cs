/*
 * Runs an MvvmCross Android fragment where the user writes a draft idea: a title, a rich-text
 * description with mentions and hashtags, an optional cover image and a row of attachments, all
 * bound to AddDraftIdeaViewModel. OnCreateView finds the views, subscribes messenger tokens and
 * events, and applies the bindings last; OnDestroyView detaches what was wired. Files from the
 * camera, gallery or file picker go through FileProcessManager.PrepareFileParams, which is handed
 * one of the fragment's private events, and those events forward to view-model methods. When
 * ParrentChallenge is set, the publish button publishes; otherwise it saves a draft. A
 * challenge-list popup lets a challenge be picked through messages sent from its cells.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using FFImageLoading.Cross;
using FFImageLoading.Views;
using Java.IO;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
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
using AlertDialog = Android.App.AlertDialog;
using Button = Android.Widget.Button;
using FileProvider = AndroidX.Core.Content.FileProvider;
using View = Android.Views.View;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think
{
    /// <summary>
    /// Shown inside MainViewModel's content_frame and added to the back stack, so Back returns to
    /// the previous fragment; IOnFocusChangeListener is used to show or hide the formatting bar for
    /// the description editor.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true, EnterAnimation = Resource.Animation.slide_from_top)]
	[Register(nameof(FragmentAddDraftIdeaView))]
	public class FragmentAddDraftIdeaView : TIDGenericBaseMvxFragment<AddDraftIdeaViewModel, Tuple<DraftIdeaListItemModel, ExtendedObservableCollection<DraftIdeaCellViewModel>>>,
		IOnFocusChangeListener, Misc.IMentionsView
	{
		#region NATIVE

		private IDialogService _dialogService;
		private ISettings settings;
		private Java.IO.File _photoFormCamera;

		private RichTextEditor eDescription;
		private LinearLayout vRichTextFormatter;
		private MentionsView vMentions;
		private HashTagsView vHashTags;

		/// <summary>
		/// Both selection fields are only written, by PickFileFromGallery, before the file picker
		/// opens.
		/// </summary>
		private MediaSelectionTypes _activeSelectionMediaType;
		private MediaTypes _activeMediaType;

		private MvxRecyclerView rvChallengeItemAttachments;

		private ImageButton ibAttachTapAndSpeech, ibAttachVideo, ibAttachImage,
			ibAttachOtherFiles, ibAttachFromGallery;
		private Button btnPublish;
		
		private MvxSwipeRefreshLayout lRefresh;
		private MvxRecyclerView recyclerView;

		private Button btnClosePopup;
		private View vTableBackgroung;
		private EditText etSearchKey, eTitle;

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

		private MvxSubscriptionToken _tokenOpenChallengeInfo;
		private MvxSubscriptionToken _tokenPublishDraftIdeaToSelectedChallenge;

		private RelativeLayout rlOpenContextMenu;

		/// <summary>
		/// Kept as a field so OnDestroyView can detach the keyboard-hiding handler it was given.
		/// </summary>
		private LoadMoreOnScrollListener onChallengeScrollListener;

		private RelativeLayout rlContextMenuContainer;
		private DialogCameraView vCameraDialog;
		private MicrophoneWidget vMicWidget;

		private const int IMAGE_RESULT_CODE = 1;
		private const int VIDEO_RESULT_CODE = 2;
		private const int AUDIO_RESULT_CODE = 3;
		private const int FILES_RESULT_CODE = 4;
		private const int GALLERY_RESULT_CODE = 5;
		private const int PERMISSION_REQUEST_CODE = 6;
		/// <summary>
		/// These titles are applied to the first context-menu item in BtnOpenContextMenu_Click,
		/// chosen by whether a parent challenge is set.
		/// </summary>
		private const string MENU_PUBLISH_TO_CHALLENGE = "Publish to Challenge";
		private const string MENU_SAVE_AS_DRAFT = "Save as Draft";
		private const string MENU_UPDATE = "Update Draft Idea";
		#endregion

		private MvxSubscriptionToken _tokenOpenAttachment;
		private MvxSubscriptionToken _tokenDeleteAttachment;
		private Button btnCancel;
		public bool _isPostOptionVisible;
		private const string POST_LIKE_DRAFT = "Save as Draft";
		private const string POST_LIKE_LIFE_IDEA = "Publish to Challenge";
		/// <summary>
		/// The FileParams events are subscribed to view-model methods in OnCreateView and passed as
		/// callbacks to PrepareFileParams, so a prepared file reaches the view model through them.
		/// </summary>
		private event Action<string> OnSaveCoverImageUrl;
		private event Action<FileParams> OnSaveCoverImageData;
		private event Action<string> OnSaveAttachmentFileUrl;
		private event Action<FileParams> OnSaveAttachmentFileData;

		/// <summary>
		/// Created in OnCreateView before set.Apply, so the FFImageConverter parameter and the
		/// ImgBase64 setter both have an object to work on.
		/// </summary>
		public ImageConvertionParameters Img_params { get; set; }

		private IMvxMessenger _messenger { get; set; }

		

		/// <summary>
		/// Bound to IsPostMenuOptionsVisible. Showing the menu container moves the publish button
		/// 50dp in from the right edge so the two don't overlap; hiding it aligns the button flush
		/// right with no margin. Both views must be found before the binding set is applied.
		/// </summary>
		public bool IsPostOptionVisible {
			get => _isPostOptionVisible;
			set {
				_isPostOptionVisible = value;
				if (_isPostOptionVisible)
				{
					rlContextMenuContainer.Visibility = ViewStates.Visible;
					var param = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
					param.AddRule(LayoutRules.AlignParentRight);
					// pixels are here, need to convert dp to pixels
					var dp = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 50.0f, Context.Resources.DisplayMetrics);
					param.SetMargins(0, 0, dp, 0);
					btnPublish.LayoutParameters = param;
				}
				else
				{
					rlContextMenuContainer.Visibility = ViewStates.Gone;
					var params1 = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
					params1.AddRule(LayoutRules.AlignParentRight);
					btnPublish.LayoutParameters = params1;
				}
			}
		}
		private string imgBase64;
		/// <summary>
		/// Bound to CoverImageBase64; each new value is copied into Img_params so the cover image
		/// converter can use it.
		/// </summary>
		public string ImgBase64
		{
			get =>
			imgBase64; set
			{
				imgBase64 = value;
				UpdateBindings(imgBase64);
			}
		}

		/// <summary>
		/// True while either the mentions list or the hashtags list is showing.
		/// </summary>
		public bool IsSearchMentionsActive => vMentions.Visibility == ViewStates.Visible || vHashTags.Visibility == ViewStates.Visible;

		private void UpdateBindings(string data)
		{
			Img_params.ImageBase64 = data;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		private int _challengesCountToBackground;
		/// <summary>
		/// Bound to ChallengesForPublish.Count, so the challenges list is repainted each time the
		/// count changes.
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
		/// recyclerView is the same view as rvChallenges. An empty list gets a transparent
		/// background. Otherwise it is white in day mode and the fixed parsed color in any other
		/// theme.
		/// </summary>
		private void UpdateBindings(int count)
		{
			if (count == 0)
			{
				recyclerView.SetBackgroundColor(Android.Graphics.Color.Transparent);
			}
			else
			{
				if (ThemesDecorator.Instance().GetCurentTheme() == Themes.dayMode)
					recyclerView.SetBackgroundColor(Android.Graphics.Color.White);
				else
					recyclerView.SetBackgroundColor(Android.Graphics.Color.ParseColor("#1d2733"));
			}
		}

		/// <summary>
		/// Order matters here: services are resolved first, the layout is inflated with a binding
		/// context, views and handlers are wired, and set.Apply runs near the end, after every
		/// bound view and Img_params exist.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			_dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
			_messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
			settings = Mvx.IoCProvider.Resolve<ISettings>();

			var view = this.BindingInflate(Resource.Layout.FragmentAddDraftIdeaView, null);
			

			var widgetContainer = view.FindViewById<RelativeLayout>(Resource.Id.widget_user_profile_container);
			// The same profile widget is given to the avatar and to the title view so both can use
			// it.
			var widget = UIExtensions.AddUserProfileWidget(this, widgetContainer, this, null);

            widget.IsRow = true;
            
            var tvHintTextEditor = view.FindViewById<TextView>(Resource.Id.tv_hint_text_editor);


            btnPublish = view.FindViewById<Button>(Resource.Id.btn_post);

          
            btnCancel = view.FindViewById<Button>(Resource.Id.id_challenge_cancel);
            btnCancel.Click += BtnCancel_Click;


            var avatarView = view.FindViewById<AvatarView>(Resource.Id.av_avatar_add_idea);
            avatarView.UserProfileWidget = widget;
            ibAttachTapAndSpeech = view.FindViewById<ImageButton>(Resource.Id.ib_attach_sound);
            ibAttachVideo = view.FindViewById<ImageButton>(Resource.Id.ib_attach_video);
            ibAttachImage = view.FindViewById<ImageButton>(Resource.Id.ib_attach_image);
			ibAttachOtherFiles = view.FindViewById<ImageButton>(Resource.Id.ib_attach_other_files);
			ibAttachFromGallery = view.FindViewById<ImageButton>(Resource.Id.ib_attach_gallery);
            Button btnClearAll = view.FindViewById<Button>(Resource.Id.id_clear_all_attachments);
            rlOpenContextMenu = view.FindViewById<RelativeLayout>(Resource.Id.btn_open_context_menu);
            rlOpenContextMenu.Click += BtnOpenContextMenu_Click;

			var tvTitle = view.FindViewById<ExtendedPopupTextView>(Resource.Id.id_post_title);
			tvTitle.UserProfileWidget = widget;
			eTitle = view.FindViewById<EditText>(Resource.Id.id_post_title_edit_text);


            eDescription = view.FindViewById<RichTextEditor>(Resource.Id.et_description);
			vRichTextFormatter = view.FindViewById<LinearLayout>(Resource.Id.vRichTextFormatter);
			var formatter = view.FindViewById<RichTextFormatter>(Resource.Id.rtf);
			var rlImageAttachments = view.FindViewById<RelativeLayout>(Resource.Id.rl_image_attachments_container);
			vMentions = view.FindViewById<MentionsView>(Resource.Id.encounterMentionsView);
			vHashTags = view.FindViewById<HashTagsView>(Resource.Id.encounterHashTagView);
            var rlMentionsBackground = view.FindViewById<RelativeLayout>(Resource.Id.rl_mentions_background);
            var rlHashTagsBackground = view.FindViewById<RelativeLayout>(Resource.Id.rl_hashtags_background);
            rlContextMenuContainer = view.FindViewById<RelativeLayout>(Resource.Id.rl_context_menu_container);
			vCameraDialog = view.FindViewById<DialogCameraView>(Resource.Id.dialog_camera_view);
			vMicWidget = view.FindViewById<MicrophoneWidget>(Resource.Id.microphone_widget);




            rlChallengesContainer = view.FindViewById<RelativeLayout>(Resource.Id.rl_parent_challenge_container);
			tvTitleChallengePopup = view.FindViewById<TextView>(Resource.Id.tv_header_select_challenge);
			btnPostPopupChallenge = view.FindViewById<Button>(Resource.Id.id_popup_challenge_ok);
			etChallengeSearchKey = view.FindViewById<EditText>(Resource.Id.et_search_challenge);
			rlChallengePopupContainer = view.FindViewById<RelativeLayout>(Resource.Id.rl_challenge_popup_container);
			rlStage = view.FindViewById<RelativeLayout>(Resource.Id.stage);
			tvStage = view.FindViewById<TextView>(Resource.Id.et_stage);
			ibCloseChallengeDetail = view.FindViewById<ImageButton>(Resource.Id.popup_close);
			tvChallengeName_popupInfo = view.FindViewById<TextView>(Resource.Id.et_item_name);
			tvChallengeDescription_popupInfo = view.FindViewById<RichTextEditor>(Resource.Id.et_item_description);

			btnChallengePopupBack = view.FindViewById<Button>(Resource.Id.btn_close_pupup);
			btnChallengePopupBack.Click += BtnChallengePopupBack_Click;
			ViewModel.OnOpenChallengeList += ViewModel_OnOpenChallengeList;
			// One lookup fills both fields, so ChallengesCountToBackground and the minimum-height
			// handler act on the challenge list.
			rvChallenges = recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.rv_challenges);
			if (rvChallenges != null)
			{
				rvChallenges.HasFixedSize = true;
				rvChallenges.AddItemDecoration(new RecycleViewItemOffsetDecoration(1, 8, false));
				var challengesLayoutManager = new LinearLayoutManager(Activity);
				// The listener is given the view model's LoadMoreChallengesCommand as its
				// LoadMoreCommand, and its scrolled-down event is wired to hide the keyboard.
				onChallengeScrollListener = new LoadMoreOnScrollListener(challengesLayoutManager, null)
				{
					LoadMoreCommand = ViewModel.LoadMoreChallengesCommand
				};
				onChallengeScrollListener.OnScrolledDownHideKeyboard += OnScrollListener_OnScrolledDownHideKeyboard;
				rvChallenges.AddOnScrollListener(onChallengeScrollListener);
				var ds = new MvxChallengesToPublishDraftIdeaAdapter(BindingContext);
				rvChallenges.Adapter = ds;
				rvChallenges.SetLayoutManager(challengesLayoutManager);
			}
			etChallengeSearchKey.EditorAction += EtSearchKey_EditorAction;
			// MvvmCross messenger subscriptions are weak by default and last only while their
			// tokens are referenced, so the tokens are kept in fields and also used to unsubscribe
			// in OnDestroyView.
			_tokenOpenChallengeInfo = _messenger.Subscribe<ShowChallengeInfoMessage>(ShowChellengeInfo);
			_tokenPublishDraftIdeaToSelectedChallenge = _messenger.Subscribe<PublishDraftIdeaMessage>(ExecutePuplishDraftIdea);

			vMentions.ConfigureViews();
			// Each suggestion list gets its own adapter, built on this fragment's binding context
			// and the list view it fills.
			vMentions.TableViewResults.Adapter = new MentionsAdapter(BindingContext, vMentions);

			vHashTags.ConfigureViews();
			vHashTags.TableViewResults.Adapter = new HashTagsAdapter(BindingContext, vHashTags);   

            var ivCoverImage = view.FindViewById<CoverImageView>(Resource.Id.iv_cover_image);
            Img_params = new ImageConvertionParameters()
            {
				Img_ref = ivCoverImage,
				IsFixedSizeEnable = false
            };

            var btnRemovePicture = view.FindViewById<Button>(Resource.Id.btn_remove_picture);
            var vPictureContainer = view.FindViewById<RelativeLayout>(Resource.Id.v_picture_container);

            rvChallengeItemAttachments = view.FindViewById<MvxRecyclerView>(Resource.Id.id_challenge_item_attachments);

            if (rvChallengeItemAttachments != null)
            {
                var attLayoutManager = new CustomLinearLayoutManager(Activity, LinearLayoutManager.Horizontal, false);
                var sugAttachAdapter = new MvxIdeaSuggestionAttachmentAdapter(BindingContext);
                rvChallengeItemAttachments.SetLayoutManager(attLayoutManager);
                rvChallengeItemAttachments.Adapter = sugAttachAdapter;
            }

			var set = this.CreateBindingSet<FragmentAddDraftIdeaView, AddDraftIdeaViewModel>();

			set.Bind(tvHintTextEditor).To(vm => vm.Title);
			set.Bind(tvTitle).To(vm => vm.Fullname);
			set.Bind(tvTitle).For(v => v.UserId).To(vm => vm.UserId);
			set.Bind(avatarView).For(v => v.ImagePath).To(vm => vm.Avatar);
			set.Bind(avatarView).For(v => v.FullName).To(vm => vm.Fullname);
			set.Bind(avatarView).For(v => v.UserId).To(vm => vm.UserId);
			set.Bind(btnPublish).To(vm => vm.BtnPostText);
			set.Bind(btnPublish).For(v => v.Enabled).To(vm => vm.IsPostEnabled);
			set.Bind(this).For(v => v.IsPostOptionVisible).To(vm => vm.IsPostMenuOptionsVisible);
			set.Bind(rlOpenContextMenu).For(v => v.Enabled).To(vm => vm.IsOptionsEnabled);
			set.Bind(eTitle).To(vm => vm.IdeaTitle);
            set.Bind(eTitle).For(v => v.Hint).To(vm => vm.TitlePlaceholder);
            // The description is bound through the editor's custom HTML property, and a second
            // binding reports formatting changes back to IsDescriptionFormattingChanged.
            set.Bind(eDescription).For("HTMLAttributedText").To(vm => vm.Description);
            
            set.Bind(eDescription).For(RichTextEditorFormattingChangedBinding.Property).To(x => x.IsDescriptionFormattingChanged);
            set.Bind(eDescription).For(v => v.Hint).To(vm => vm.Placeholder);
            // The attachments container is hidden or shown from CoverImagePath through
            // StringToBooleanConverter.
            set.Bind(rlImageAttachments).For("Hidden").To(x => x.CoverImagePath).WithConversion<StringToBooleanConverter>();

            set.Bind(this).For(x => x.ImgBase64).To(x => x.CoverImageBase64);
            set.Bind(ivCoverImage).For(v => v.ImagePath).To(x => x.CoverImagePath).WithConversion<FFImageConverter>(Img_params);


            set.Bind(btnRemovePicture).To(x => x.RemoveImageCommand);
			// Visibility follows the attachment count through IntToVisiblityConverter, so it
			// updates as attachments are added or removed.
			set.Bind(rvChallengeItemAttachments).For(x => x.Visibility).To(x => x.AttachmentItemViewModels.Count).WithConversion<IntToVisiblityConverter>();
			set.Bind(rvChallengeItemAttachments).For(x => x.ItemsSource).To(x => x.AttachmentItemViewModels);
            set.Bind(btnClearAll).To(x => x.ClearAllCommand);
			set.Bind(etChallengeSearchKey).To(vm => vm.ChallengeSearchKey);
			// The popup's OK button runs PublishCommand and is enabled only while
			// IsPublishCanExecute is true.
			set.Bind(btnPostPopupChallenge).For(nameof(btnPostPopupChallenge.Click)).To(vm => vm.PublishCommand);
			set.Bind(btnPostPopupChallenge).For(v => v.Enabled).To(vm => vm.IsPublishCanExecute);
			set.Bind(rvChallenges).For(v => v.ItemsSource).To(vm => vm.ChallengesForPublish);
			set.Bind(rvChallenges).For("Hidden").To(x => x.IsChallengesTableHidden);
            set.Bind(this).For(x => x.ChallengesCountToBackground).To(x => x.ChallengesForPublish.Count);

			// Linking the editor to the mentions and hashtags views lets typing in the description
			// drive those lists; the formatter acts on the same editor.
			vMentions.BackgroundView = rlMentionsBackground;
			vHashTags.BackgroundView = rlHashTagsBackground;
			eDescription.MentionsView = vMentions;
			eDescription.HashTagsView = vHashTags;
			formatter.TextView = eDescription;
			eDescription.OnFocusChangeListener = this;

			

			// The formatting bar starts hidden and appears only while the description has focus,
			// through OnFocusChange.
			vRichTextFormatter.Visibility = ViewStates.Gone;
			

            ibAttachImage.Click += IbCamera_Click;

			ibAttachFromGallery.Click += IbPickFromGallery_Click;
             ibAttachVideo.Click += IbAttachVideo_Click;
			ibAttachOtherFiles.Click += IbAttachOtherFiles_Click;
			// Touch is used instead of Click; the handler ignores every action except Up.
			ibAttachTapAndSpeech.Touch += FabAddIdeaLikeTapToSpeech_Touch;

			// Cover and attachment data flow into the view model through these subscriptions;
			// OnDestroyView removes the same ones.
			OnSaveCoverImageUrl += ViewModel.SetCoverImageUrl;
			OnSaveCoverImageData += ViewModel.SetFileParams;

			OnSaveAttachmentFileData += ViewModel.SetFileData;
            
			btnPublish.Click += BtnPublish_Click;

			_tokenOpenAttachment = _messenger.Subscribe<OpenFileMessage>(OpenFile);

			_tokenDeleteAttachment = _messenger.Subscribe<RemoveUnsavedAttachment>(Adapter_OnInvalidateAttachments);
			ViewModel.OnInfoSet += OnInfoSet;

            // A description the view model already holds is written into the editor as HTML here,
            // before the bindings are applied.
            if (!string.IsNullOrEmpty(ViewModel.Description))
            {
                eDescription.SetHTML(ViewModel.Description);
            }

            set.Apply();
			// UnSavedAttachments is static on the view model class, so its entries outlive this
			// fragment. Each entry not already in the list is added both as a cell view model and
			// as its base attachment; entries already present are skipped, so none are added
			// twice. The list is then reassigned and made visible.
			if(AddDraftIdeaViewModel.UnSavedAttachments?.Count > 0)
			{
				foreach (var attachment in AddDraftIdeaViewModel.UnSavedAttachments)
				{
					if(!ViewModel.AttachmentItemViewModels.Contains(attachment))
					{
						ViewModel.AttachmentItemViewModels.Add(attachment);
						ViewModel.BaseAttachments.Add(attachment.Attachment);
					}
				}
				rvChallengeItemAttachments.ItemsSource = ViewModel.AttachmentItemViewModels;
				rvChallengeItemAttachments.Visibility = ViewStates.Visible;
			}
            // A theme setting of 4 gives white publish text; any other value gives black.
            if (settings.CurentTheme == 4)
                btnPublish.SetTextColor(Android.Graphics.Color.White);
            else
                btnPublish.SetTextColor(Android.Graphics.Color.Black);
            return view;
		}

		/// <summary>
		/// A new popup is built on each click. Its first item reads "Save as Draft" when a parent
		/// challenge exists and "Publish to Challenge" otherwise. The click handler checks the
		/// item's Order, not its id, and only order 0 does anything: it saves a draft or loads and
		/// shows the challenge list.
		/// </summary>
		private void BtnOpenContextMenu_Click(object sender, EventArgs e)
		{
			PopupMenu menu = new PopupMenu(Context, sender as RelativeLayout);
			var itemTitle = ViewModel.ParrentChallenge != null ? MENU_SAVE_AS_DRAFT : MENU_PUBLISH_TO_CHALLENGE;
			menu.MenuInflater.Inflate(Resource.Menu.idea_context_menu, menu.Menu);
			menu.Menu.GetItem(0).SetTitle(itemTitle);
            menu.MenuItemClick += (s, arg) =>
			{
				int itemID = arg.Item.Order;
				if (itemID == 0)
				{
					if (ViewModel.ParrentChallenge != null)
						ViewModel.SaveAsDraftCommand?.Execute();
					else
						ViewModel.LoadChallengesAndShowCommand?.Execute();
				}
			};
			menu.Show();
		}

		private void ViewModel_OnInvalidateDraftListHeight(int height)
		{
			recyclerView.SetMinimumHeight(height);
		}

		/// <summary>
		/// Raised by the view model; the container becomes visible and fades to full opacity.
		/// </summary>
		void ViewModel_OnOpenChallengeList()
		{
			rlChallengesContainer.Visibility = ViewStates.Visible;
			rlChallengesContainer.Animate().Alpha(1);
		}

		/// <summary>
		/// Closes the popup and clears the adapter's selection; the cast relies on the adapter type
		/// set in OnCreateView.
		/// </summary>
		void BtnChallengePopupBack_Click(object sender, EventArgs e)
		{
			AnimateHidePopupChallengesList();
			var adapter = rvChallenges.Adapter as MvxChallengesToPublishDraftIdeaAdapter;
			adapter.DeselectItem();
		}

		/// <summary>
		/// Gone hides the container at once; the alpha is reset to 0 so the next open can fade back
		/// to 1.
		/// </summary>
		private void AnimateHidePopupChallengesList()
		{
			rlChallengesContainer.Visibility = ViewStates.Gone;
			rlChallengesContainer.Animate().Alpha(0);
		}

		/// <summary>
		/// Only the Done action hides the keyboard; other editor actions are ignored.
		/// </summary>
		private void EtSearchKey_EditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			if (e.ActionId == ImeAction.Done)
				HideSoftwareKeyboard();
		}

		/// <summary>
		/// The message sender is cast to ThinkItemCellViewModel to read the challenge to show.
		/// </summary>
		void ShowChellengeInfo(ShowChallengeInfoMessage message)
		{
			var challenge = ((ThinkItemCellViewModel)(message.Sender)).Challenge;
			SetupChallengeInfoPopup(challenge);
		}

		/// <summary>
		/// Picking a challenge in the list only records it as the publish target; PublishCommand
		/// uses it later.
		/// </summary>
		void ExecutePuplishDraftIdea(PublishDraftIdeaMessage message)
		{
			ViewModel.ChallengeForPublish = (message?.Sender as ThinkItemCellViewModel).Challenge;
		}

		/// <summary>
		/// Fills and shows the challenge detail popup. The close handler is removed before it is
		/// added, so repeated opens keep exactly one subscription instead of stacking them.
		/// </summary>
		void SetupChallengeInfoPopup(ChallengeListItemModel challenge)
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

		void HidePopupChallengeInfo(object sender, EventArgs e)
		{
			rlChallengePopupContainer.Visibility = ViewStates.Gone;
		}

		void OnScrollListener_OnScrolledDownHideKeyboard()
		{
			HideSoftwareKeyboard();
		}

		/// <summary>
		/// With a parent challenge the idea is published; without one it is saved as a draft. The
		/// keyboard is hidden either way.
		/// </summary>
		private void BtnPublish_Click(object sender, EventArgs e)
		{
			if (ViewModel.ParrentChallenge != null)
			{
				ViewModel.PublishCommand?.Execute();
			}
			else
			{
				ViewModel.SaveAsDraftCommand?.Execute();
			}
			HideSoftwareKeyboard();
		}
		private void BtnCancel_Click(object sender, EventArgs e)
		{
			var draftId = ViewModel.DraftIdea.Id;
			ViewModel?.CancelCommand.Execute();
		}

		/// <summary>
		/// A URI and a file path are checked separately, so a message carrying both opens both.
		/// </summary>
		void OpenFile(OpenFileMessage message)
		{
			if (message.Uri != null)
				FileOpener.OpenFileFromIntent(Activity, (Android.Net.Uri)message.Uri);
			if (!string.IsNullOrWhiteSpace(message.FilePath))
			{
				FileOpener.OpenFile(message.FilePath, Activity);
			}
		}

		/// <summary>
		/// Handles RemoveUnsavedAttachment messages. The sender is looked up in the attachment list
		/// and, only when found, removed; the change flag is set and UpdatePostEnabled recomputes
		/// the publish state. Senders not in the list are ignored.
		/// </summary>
		void Adapter_OnInvalidateAttachments(object item)
		{
			var rsa = item as RemoveUnsavedAttachment;
			var removedAttachment = rsa.Sender as AttachmentCellViewModel;
			var index = ViewModel.AttachmentItemViewModels.IndexOf(removedAttachment);
			if (index >= 0)
			{
				ViewModel.AttachmentItemViewModels.RemoveAt(index);
				ViewModel.IsAttachmentsChanged = true;
				ViewModel.UpdatePostEnabled();

			}
		}


		/// <summary>
		/// Math.Round uses banker's rounding: 5dp at density 1.5 gives 7.5, which rounds to 8; 8dp
		/// at 2.75 gives exactly 22.
		/// </summary>
		private int DpToPx(int dp)
		{
			var density = Context.Resources.DisplayMetrics.Density;
			var px = (int)Math.Round(dp * density);
			return px;
		}

		/// <summary>
		/// Acts only on finger-up and only when sound permission is granted. The microphone widget
		/// gets the live attachment list, a snapshot copy of it, the draft, the target challenge
		/// and the Open phase before it is shown.
		/// </summary>
		private void FabAddIdeaLikeTapToSpeech_Touch(object sender, Android.Views.View.TouchEventArgs e)
		{
			if (e.Event.Action != MotionEventActions.Up)
			{
				return;
			}
			var recordPermissionAllowed = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);
			if (recordPermissionAllowed)
			{
				vMicWidget.ParentFragment = this;
				vMicWidget.AttachmentItemViewModels = ViewModel.AttachmentItemViewModels;
				vMicWidget.IdeaOrPost = ViewModel.DraftIdea;
                List<AttachmentCellViewModel> allItems = ViewModel.AttachmentItemViewModels.ToList();

                vMicWidget.SetupMic(ViewModel.ChallengeForPublish, null, null, ViewModel.DraftIdea, ChallengePhases.Open, allItems, "AddDraftIdeaViewModel");
				vMicWidget.Visibility = ViewStates.Visible;

			}
		}



		/// <summary>
		/// The picked file is prepared in attachment mode and handed on through
		/// OnSaveAttachmentFileData.
		/// </summary>
		private async void IbAttachOtherFiles_Click(object sender, EventArgs e)
		{
			var result = await FileProcessManager.SelectFile("Pick a file");
			await FileProcessManager.PrepareFileParams(result, OnSaveAttachmentFileData, AttachingMode.Attach);
		}

		/// <summary>
		/// Both permission requests are made as separate statements, so neither is skipped; the
		/// camera dialog opens only when both are granted and is set up with the Closed phase.
		/// </summary>
		private void IbAttachVideo_Click(object sender, EventArgs e)
		{
			var cameraPermissionAllowed = FileProcessManager.RequestPermissionsIfNeeded(Activity);
			var recordPermissionAllowed = FileProcessManager.RequestPermissionsIfNeededForSound(Activity);
			if (cameraPermissionAllowed && recordPermissionAllowed)
			{
				vCameraDialog.ParentFragment = this;
				vCameraDialog.AttachmentItemViewModels = ViewModel.AttachmentItemViewModels;
				vCameraDialog.IdeaOrPost = ViewModel.DraftIdea;
				vCameraDialog.SetupCamera(ViewModel.ChallengeForPublish, null, null, ViewModel!.DraftIdea, null, ChallengePhases.Closed, ViewModel.AttachmentItemViewModels.ToList(), "AddDraftIdeaViewModel");
				vCameraDialog.Visibility = ViewStates.Visible;
			}
		}

		private void IbPickFromGallery_Click(object sender, EventArgs e)
		{
			PickMediaFromGallery(MediaSelectionTypes.PickFile);

		}

		/// <summary>
		/// Offers an action sheet that takes a photo either as an attachment or as the cover. When
		/// capture returns null, nothing is stored; otherwise the path is saved on the view model
		/// first and then the file is prepared through the matching event.
		/// </summary>
		private void IbCamera_Click(object sender, EventArgs e)
		{
			var actions = new Dictionary<string, Action>()
				{
					{"AS ATTACHMENT", async () =>
					{ 
						var result = await MediaPicker.CapturePhotoAsync(
							new MediaPickerOptions { Title = "Take a picture" });
						if (result == null)
							return;

						ViewModel.AttachFilePath = result.FullPath;
						await FileProcessManager.PrepareFileParams(result, OnSaveAttachmentFileData, AttachingMode.Attach);
					}},
					{"AS COVER", async () =>
					{
						var result = await MediaPicker.CapturePhotoAsync(
							new MediaPickerOptions { Title = "Take a picture" });
						if (result == null)
							return;

						ViewModel.CoverImagePath = result.FullPath;
						await FileProcessManager.PrepareFileParams(result, OnSaveCoverImageData, AttachingMode.Cover);
					}},

				};
			_dialogService.ActionSheet(actions, "Add media file");
		}



		/// <summary>
		/// The sheet appears only when the draft has no cover URL and no local cover path;
		/// otherwise tapping gallery does nothing. Choosing the cover sets IsPhotoChanged after the
		/// file has been prepared.
		/// </summary>
		private void PickMediaFromGallery(MediaSelectionTypes msType)
		{
			Dictionary<string, Action> actions = null;
			if (string.IsNullOrEmpty(ViewModel.DraftIdea.CoverUrl) && string.IsNullOrEmpty(ViewModel.CoverImagePath))
			{
				actions = new Dictionary<string, Action>()
				{
					{"AS ATTACHMENT", async () =>
					{
						await PickFileFromGallery(msType);
					}},
					{"AS COVER", async () =>
					{
						var result = await FileProcessManager.SelectFile("Select picture", FilePickerFileType.Images);
						await FileProcessManager.PrepareFileParams(result, OnSaveCoverImageData, AttachingMode.Cover);
						ViewModel.IsPhotoChanged = true;
					}},

				};
				_dialogService.ActionSheet(actions, "Add media file");
			}
		}

		/// <summary>
		/// Records the selection type, sets the view model's attach mode to Attach, then prepares
		/// the picked file as an attachment.
		/// </summary>
		private async Task PickFileFromGallery(MediaSelectionTypes msType)
		{
			_activeSelectionMediaType = msType;
			_activeMediaType = MediaTypes.AllFile;
			ViewModel.AttachMode = AttachingMode.Attach;
			var result = await FileProcessManager.SelectFile("Pick a file");
			await FileProcessManager.PrepareFileParams(result, OnSaveAttachmentFileData, AttachingMode.Attach);

		}

		/// <summary>
		/// Does nothing when no view has focus, because the input manager needs a window token from
		/// a focused view.
		/// </summary>
		private void HideSoftwareKeyboard()
		{
			View view = this.View.FindFocus();
			if (view != null)
			{
				InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
				inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
			}
		}



		/// <summary>
		/// Detaches the handlers, events and messenger tokens wired in OnCreateView, so the view
		/// model and messenger stop calling into this destroyed view; the keyboard is hidden before
		/// the base teardown.
		/// </summary>
		public override void OnDestroyView()
		{
			_messenger.Unsubscribe<OpenFileMessage>(_tokenOpenAttachment);
			_messenger.Unsubscribe<RemoveUnsavedAttachment>(_tokenDeleteAttachment);
			ViewModel.OnInfoSet -= OnInfoSet;
			etChallengeSearchKey.EditorAction -= EtSearchKey_EditorAction;

            ibAttachImage.Click -= IbCamera_Click;
			ibAttachFromGallery.Click -= IbPickFromGallery_Click;
            ibAttachVideo.Click -= IbAttachVideo_Click;
			ibAttachOtherFiles.Click -= IbAttachOtherFiles_Click;
			ibAttachTapAndSpeech.Touch -= FabAddIdeaLikeTapToSpeech_Touch;
			OnSaveCoverImageUrl -= ViewModel.SetCoverImageUrl;
			OnSaveCoverImageData -= ViewModel.SetFileParams;
			OnSaveAttachmentFileData -= ViewModel.SetFileData;
			btnCancel.Click -= BtnCancel_Click;
			btnPublish.Click -= BtnPublish_Click;
			ViewModel.OnOpenChallengeList -= ViewModel_OnOpenChallengeList;
			_messenger.Unsubscribe<ShowChallengeInfoMessage>(_tokenOpenChallengeInfo);
			_messenger.Unsubscribe<PublishDraftIdeaMessage>(_tokenPublishDraftIdeaToSelectedChallenge);


			onChallengeScrollListener.OnScrolledDownHideKeyboard -= OnScrollListener_OnScrolledDownHideKeyboard;
			ibCloseChallengeDetail.Click -= HidePopupChallengeInfo;
			btnChallengePopupBack.Click -= BtnChallengePopupBack_Click;
			HideSoftwareKeyboard();
            base.OnDestroyView();
        }

        /// <summary>
        /// RunOnUiThread keeps the editor update on the UI thread, whatever thread raises
        /// OnInfoSet.
        /// </summary>
        private void OnInfoSet(string information)
		{
			(Activity).RunOnUiThread(() => {
				eDescription.SetHTML(information);
			});
		}

		/// <summary>
		/// Only the description editor registers this listener, so the formatting bar follows its
		/// focus.
		/// </summary>
		public void OnFocusChange(View v, bool hasFocus)
		{
			vRichTextFormatter.Visibility = hasFocus ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// Hides both suggestion lists, which makes IsSearchMentionsActive false.
		/// </summary>
		public void CloseSearchMentions()
		{
			vMentions.Visibility = ViewStates.Gone;
			vHashTags.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// Returns the bitmap it receives, unchanged.
		/// </summary>
		public Bitmap OnFrameAvailable(Bitmap bitmap)
		{
			return bitmap;
		}


	}
}
