/*
 * Shows the detail screen for one challenge item as an Android fragment whose widgets are kept in
 * sync with a ChallengeItemDetailViewModel through MvvmCross bindings. OnCreateView resolves the
 * messenger and user context, inflates the layout, sets up the attachments and metrics lists, then
 * declares every binding in one fluent set and applies it. It then wires the edit/delete popup and
 * subscribes to file-open messages. The popup shows a different menu depending on whether the
 * current user created the item, and menu clicks call the view model's edit or delete actions. The
 * messenger subscription and the attachments event hooked up during view creation are released
 * again in OnDestroyView.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.DroidX.RecyclerView;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Attachments;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.IdeaTemplateMetrics;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using System;
using System.Collections.Generic;
using System.Drawing;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using static AndroidX.AppCompat.Widget.PopupMenu;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think.Comments
{
    /// <summary>
    /// Presented as a fragment inside the screen hosted for MainViewModel; AddToBackStack lets the
    /// back action return to the previous fragment. The generic base ties this view to
    /// ChallengeItemDetailViewModel and the tuple type of its navigation parameter.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), 2131296490, AddToBackStack = true, EnterAnimation = 2130837532)]
    [Register("FragmentChallengeItemDetailView")]
    public class FragmentChallengeItemDetailView : TIDGenericBaseMvxFragment<ChallengeItemDetailViewModel, Tuple<GenericChallengeItem, IImageFileService, ChallengePhases, string, List<ChallengeItemCellViewModel>, ChallengeDetailsViewModel, ChallengeItemCellViewModel>>
    {
        FragmentInfoView infoView;
        /// <summary>
        /// Backing field for VoteBtnTitle; the button text is pushed from the setter rather than
        /// bound directly to the button.
        /// </summary>
        private string _voteBtnTitle;
        private FragmentUserProfileWidget vUserProfile;
        /// <summary>
        /// Created and applied once in OnCreateView; it holds every binding between this view's
        /// widgets and the view model.
        /// </summary>
        MvxFluentBindingDescriptionSet<FragmentChallengeItemDetailView, ChallengeItemDetailViewModel> set;
        ExtendedPopupTextView tvUserName;
        MvxRecyclerView rvAttachments, rvIdeaTemplateMetrics;
        /// <summary>
        /// Resolved from the IoC container in OnCreateView and used by the popup handlers and
        /// OnDestroyView, so those run only after view creation.
        /// </summary>
        private IMvxMessenger _messenger { get; set; }
        /// <summary>
        /// Returned by the OpenFileMessage subscription and passed back to Unsubscribe in
        /// OnDestroyView.
        /// </summary>
        private MvxSubscriptionToken _tokenOpenAttachment;
        private Button btnVote;
        /// <summary>
        /// Replaced with a new PopupMenu on every click of the edit container; handlers are
        /// attached to each new instance.
        /// </summary>
        PopupMenu p_menu;
        /// <summary>
        /// Its UID is compared with the item creator's id as strings to decide between the owner
        /// menu and the admin menu.
        /// </summary>
        IUserContext _userContext;
        /// <summary>
        /// The same instance is handed to FFImageConverter as its parameter, so later changes
        /// through ImgBase64 reach the converter without rebinding.
        /// </summary>
        private ImageConvertionParameters img_params;
        private string imgBase64;
        /// <summary>
        /// Bound one-way from TitleVoteButton; the setter writes straight into btnVote, so btnVote
        /// must already be found before the binding set is applied.
        /// </summary>
        public string VoteBtnTitle
        { get { return _voteBtnTitle; } set { _voteBtnTitle = value; btnVote.SetText(_voteBtnTitle, TextView.BufferType.Normal); } }
        /// <summary>
        /// Plain wrapper around img_params, assigned once in OnCreateView before bindings are
        /// applied.
        /// </summary>
        public ImageConvertionParameters Img_params
        {
            get { return img_params; }
            set
            {
                img_params = value;
            }
        }
        /// <summary>
        /// Bound from CoverImageBase64; each new value is copied into Img_params.ImageBase64, which
        /// requires Img_params to be non-null by the time the binding first fires.
        /// </summary>
        public string ImgBase64 { get { return imgBase64; } set { imgBase64 = value; UpdateBindings(imgBase64); } }
        /// <summary>
        /// Stores the Base64 cover data on the shared conversion parameters used by the cover image
        /// binding.
        /// </summary>
        void UpdateBindings(string data)
        { Img_params.ImageBase64 = data; }

        /// <summary>
        /// Builds and returns the bound view; order matters here because bindings read widget
        /// fields and Img_params that must already be assigned when set.Apply runs.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is not used; the returned view comes from BindingInflate so
            // MvvmCross attaches its binding context to it.
            base.OnCreateView(inflater, container, savedInstanceState);
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _userContext = Mvx.IoCProvider.Resolve<IUserContext>();
            // Inflated with a null root, so the layout is not attached to the container here; the
            // framework adds the returned view itself.
            View view = this.BindingInflate(Resource.Layout.fragment_challenge_item_detail_content, null);

            tvUserName = view.FindViewById<ExtendedPopupTextView>(Resource.Id.tvUserName);
            TextView tvAuthor = view.FindViewById<TextView>(Resource.Id.tvAuthor);
            TextView tvPosition = view.FindViewById<TextView>(Resource.Id.tvPosition);
            TextView tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
            Com.Borjabravo.Readmoretextview.ReadMoreTextView tvDescription = view.FindViewById<Com.Borjabravo.Readmoretextview.ReadMoreTextView>(Resource.Id.tvDescription);
            ImageView arrowToCategory = view.FindViewById<ImageView>(Resource.Id.detailChallengeAttachmentArrow);

            TextView tvCreated = view.FindViewById<TextView>(Resource.Id.tvCreated);
            TextView tvLikesCount = view.FindViewById<TextView>(Resource.Id.tvLikesCount);
            TextView tvLikeTitle = view.FindViewById<TextView>(Resource.Id.tvLike);
            ImageView imageLike = view.FindViewById<ImageView>(Resource.Id.imageLike);

            TextView tvDislikesCount = view.FindViewById<TextView>(Resource.Id.tvDislikesCount);
            TextView tvDislikeTitle = view.FindViewById<TextView>(Resource.Id.tvDislike);
            ImageView imageDislike = view.FindViewById<ImageView>(Resource.Id.imageDislike);

            // Kept in a field because the VoteBtnTitle setter writes to it whenever the bound
            // title changes.
            btnVote = view.FindViewById<Button>(Resource.Id.btn_vote);

            // Voting View
            TextView tvVotingAmount = view.FindViewById<TextView>(Resource.Id.votersAmountTitle);
            RelativeLayout rlBasicContentContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlBasicContentContainer);

            TextView tvBluescoreAvarageAmount = view.FindViewById<TextView>(Resource.Id.tvBluescoreAvarageAmount);
            TextView tvVotingResult = view.FindViewById<TextView>(Resource.Id.tvVotingResult);

            Button btnVoteResult = view.FindViewById<Button>(Resource.Id.btnVoteResult);
            View viewBlueScore = view.FindViewById<View>(Resource.Id.view_blue_score);
            ProgressBar prbDynamicPercentageProgress = view.FindViewById<ProgressBar>(Resource.Id.dynamic_percentage_progress);

            LinearLayout layoutIdeaStatus = view.FindViewById<LinearLayout>(Resource.Id.layoutIdeaStatus);
            LinearLayout layoutDeliverProjectLabel = view.FindViewById<LinearLayout>(Resource.Id.ideaDetailDeliverProjectIcon);
            LinearLayout layoutIterateProjectLabel = view.FindViewById<LinearLayout>(Resource.Id.ideaDetailIterateProjectIcon);
            LinearLayout layoutWorkshopProjectLabel = view.FindViewById<LinearLayout>(Resource.Id.ideaDetailWorkshopProjectIcon);
            LinearLayout layoutIdeaStatusLabel = view.FindViewById<LinearLayout>(Resource.Id.ideaDetailStatusLabel);
            TextView tvIdeaStatus = view.FindViewById<TextView>(Resource.Id.ideaDetailStatusText);
            ImageView ivFeedbackLabel = view.FindViewById<ImageView>(Resource.Id.iv_feedback_label);

            //editing and deliting a publication on idea detail screen
            ImageView editInDetailScreen = view.FindViewById<ImageView>(Resource.Id.ivIdeaButtonsEdit);
            RelativeLayout btnOpenContextMenu = view.FindViewById<RelativeLayout>(Resource.Id.buttonOpenContextMenu);
            RelativeLayout containerEditButton = view.FindViewById<RelativeLayout>(Resource.Id.editPostInIdeaDetailContainer);

            TextView ideaIterateLabelText = view.FindViewById<TextView>(Resource.Id.ideaDetailIterateIdeaLabelText);
            TextView ideaDeliverLabelText = view.FindViewById<TextView>(Resource.Id.ideaDetailDeliverIdeaLabelText);
            //idea_original_idea
            RelativeLayout layoutIdeaDescendant = view.FindViewById<RelativeLayout>(Resource.Id.idea_original_idea);
            TextView tvLinkedIdeaFormatedText = view.FindViewById<TextView>(Resource.Id.tvLinkedIdea);
            Button btnShowOriginalIdea = view.FindViewById<Button>(Resource.Id.btnViewLinkedIdea);
            ImageView ivShowOriginalIdea = view.FindViewById<ImageView>(Resource.Id.shareIdeaLink);

            // Show comments list
            LinearLayout LikeDislikeCommentIdeaContainer = view.FindViewById<LinearLayout>(Resource.Id.like_dislike_comment_idea_container);
            TextView tvShowComments = view.FindViewById<TextView>(Resource.Id.tvShowComments);

            TextView tvCommentsCount = view.FindViewById<TextView>(Resource.Id.commentsTextCount);
            Button btnBack = view.FindViewById<Button>(2131296372);

            LinearLayout layoutMetricsContainer = view.FindViewById<LinearLayout>(2131296873);
            LinearLayout layoutMetricsMissedInfo = view.FindViewById<LinearLayout>(2131296876);
            TextView tvMissedMetricsTitle = view.FindViewById<TextView>(2131297491);
            TextView tvMissedMetricsMessage = view.FindViewById<TextView>(2131297490);
            Button btnAddMissedMetrics = view.FindViewById<Button>(2131296369);

            // Attachments appear in a horizontal list; the setup and the OnAttachmentsUpdated
            // subscription happen only when the layout contains this list.
            rvAttachments = view.FindViewById<MvxRecyclerView>(Resource.Id.rvAttachments);
            if (rvAttachments != null)
            {
                rvAttachments.HasFixedSize = true;
                CustomLinearLayoutManager layoutManager = new CustomLinearLayoutManager(Activity, LinearLayoutManager.Horizontal, false);
                rvAttachments.SetLayoutManager(layoutManager);
                // The adapter shares this fragment's binding context so item templates can bind
                // against attachment view models.
                MvxAttachmentsAdapter adapter = new MvxAttachmentsAdapter((IMvxAndroidBindingContext)BindingContext);
                rvAttachments.Adapter = adapter;
                // Paired with the removal in OnDestroyView so a view model that outlives this view
                // does not keep calling into a destroyed fragment.
                ViewModel.OnAttachmentsUpdated += ViewModel_OnAttachmentsUpdated;
            }
            //idea metrics
            rvIdeaTemplateMetrics = view.FindViewById<MvxRecyclerView>(Resource.Id.rvIdeaTemplateMetrics);
            // Metrics are laid out in a two-column grid with an item offset decoration; the setup
            // is skipped if the layout lacks the list.
            if (rvIdeaTemplateMetrics != null)
            {
                rvIdeaTemplateMetrics.HasFixedSize = true;
                GridLayoutManager layoutManager = new GridLayoutManager(Activity, 2);
                rvIdeaTemplateMetrics.AddItemDecoration(new RecycleViewItemOffsetDecoration(2, 50, false));
                rvIdeaTemplateMetrics.SetLayoutManager(layoutManager);
                MvxIdeaTemplateMetricsAdapter adapter = new MvxIdeaTemplateMetricsAdapter((IMvxAndroidBindingContext)BindingContext);
                rvIdeaTemplateMetrics.Adapter = adapter;
            }

            RelativeLayout rlUserProfile = view.FindViewById<RelativeLayout>(Resource.Id.rlUserProfile);
            // One profile widget is shared by the avatar and the user name text, so tapping either
            // uses the same widget.
            vUserProfile = this.AddUserProfileWidget(rlUserProfile, this);
            vUserProfile.IsRow = true;

            AvatarView avAvatar = view.FindViewById<AvatarView>(Resource.Id.avAvatar);
            avAvatar.UserProfileWidget = vUserProfile;
            tvUserName.UserProfileWidget = vUserProfile;

            CoverImageView civCover = view.FindViewById<CoverImageView>(Resource.Id.civ_cover);

            // Built before the binding set so the ImgBase64 setter and FFImageConverter both see
            // this object; the fixed height is 160 and the width is read from the cover view at
            // this moment.
            Img_params = new ImageConvertionParameters()
            {
                Img_ref = civCover,
                IsFixedSizeEnable = true,
                FixedSize = new Size(civCover.Width, 160)
            };

            // Each Bind call only records a binding; nothing reaches the widgets until set.Apply.
            set = this.CreateBindingSet<FragmentChallengeItemDetailView, ChallengeItemDetailViewModel>();

            set.Bind(tvTitle).To(vm => vm.ChallengeItem.Title);
            set.Bind(tvDescription).For(TextViewFormattedTextTargetBinding.PropertyName).To(vm => vm.FormatedDescription);
            set.Bind(tvAuthor).To(vm => vm.Title);
            set.Bind(tvUserName).To(vm => vm.Author);
            set.Bind(tvUserName).For(x => x.UserId).To(vm => vm.UserId);
            set.Bind(tvPosition).To(vm => vm.Position);
            set.Bind(avAvatar).For(i => i.ImagePath).To(vm => vm.AvatarUrl);
            set.Bind(avAvatar).For(v => v.UserId).To(x => x.UserId);
            set.Bind(avAvatar).For(v => v.FullName).To(x => x.Author);
            // StringToVisibilityConverter decides whether the description is shown, based on the
            // formatted description text.
            set.Bind(tvDescription).For(v => v.Visibility).To(vm => vm.FormatedDescription).WithConversion<StringToVisibilityConverter>();
            set.Bind(tvCreated).To(vm => vm.CreatedDate);
            // Like and dislike counts and icons take their color from the opinion state through
            // the same converter, so a liked post tints both the count text and the icon.
            set.Bind(tvLikesCount).For("TextColor").To(vm => vm.IsPostLiked).WithConversion<OpinionStateToBackgroundColorConverter>();
            set.Bind(tvDislikesCount).For("TextColor").To(vm => vm.IsPostDisiked).WithConversion<OpinionStateToBackgroundColorConverter>();
            // Tapping either the label or the icon runs the same like or dislike command.
            set.Bind(tvLikeTitle).For("Click").To(vm => vm.SendLike);
            set.Bind(tvDislikeTitle).For("Click").To(vm => vm.SendDislike);
            set.Bind(imageLike).For("Click").To(vm => vm.SendLike);
            set.Bind(imageDislike).For("Click").To(vm => vm.SendDislike);

            set.Bind(imageLike).For(iv => iv.ColorFilter).To(vm => vm.IsPostLiked).WithConversion<OpinionStateToBackgroundColorConverter>();
            set.Bind(imageDislike).For(iv => iv.ColorFilter).To(vm => vm.IsPostDisiked).WithConversion<OpinionStateToBackgroundColorConverter>();

            set.Bind(tvLikesCount).To(vm => vm.LikesCount);
            set.Bind(tvDislikesCount).To(vm => vm.DislikesCount);
            // The inverse converter disables the vote button while IsOpeningVoting is true, for
            // example while the vote screen is being opened.
            set.Bind(btnVote).For(v => v.Enabled).To(vm => vm.IsOpeningVoting).WithConversion<InverseValueBooleanConverter>();
            // Hidden is the inverse of AllowedForVoting: AllowedForVoting true gives Hidden false,
            // so the button is shown only to users allowed to vote.
            set.Bind(btnVote).For("Hidden").To(vm => vm.AllowedForVoting).WithConversion<InverseValueBooleanConverter>();

            set.Bind(btnVote).To(vm => vm.OpenVote);
            set.Bind(this).For(x => x.VoteBtnTitle).To(vm => vm.TitleVoteButton);
            set.Bind(this).For(x => x.ImgBase64).To(vm => vm.CoverImageBase64);
            // FFImageConverter loads CoverUrl using Img_params, which carries the target view, the
            // fixed size and any Base64 data set through ImgBase64.
            set.Bind(civCover).For(c => c.ImagePath).To(vm => vm.CoverUrl).WithConversion<FFImageConverter>(Img_params);

            set.Bind(civCover).For("Click").To(vm => vm.OpenCoverIntoFullScreen);
            set.Bind(civCover).For("Hidden").To(vm => vm.CoverUrl).WithConversion<StringToBooleanConverter>();

            // The content container and the blue score view stay hidden until
            // IsVotingResultsLoaded becomes true.
            set.Bind(rlBasicContentContainer).For("Hidden").To(vm => vm.IsVotingResultsLoaded).WithConversion<InverseValueBooleanConverter>();
            set.Bind(viewBlueScore).For("Hidden").To(vm => vm.IsVotingResultsLoaded).WithConversion<InverseValueBooleanConverter>();

            set.Bind(tvBluescoreAvarageAmount).To(vm => vm.Avarage);
            set.Bind(tvVotingResult).To(vm => vm.VoteResultsWithTotal);

            set.Bind(btnVoteResult).To(vm => vm.OpenVoteResults);
            // Download progress drives the progress bar value, and IsDownloadingImage switches it
            // between visible and gone.
            set.Bind(prbDynamicPercentageProgress).For(v => v.Progress).To(vm => vm.DownloadingProgress).WithConversion<ProgressBarProgressConverter>();
            set.Bind(prbDynamicPercentageProgress).For(v => v.Visibility).To(vm => vm.IsDownloadingImage).WithConversion<BoolToGoneVisibilityConverter>();

            // These view-model flags mean "shown" or "exists", so each is inverted into the Hidden
            // target; a true IsExisstsDeliverProjectFromIdea shows the deliver label.
            set.Bind(layoutIdeaStatus).For("Hidden").To(vm => vm.IsIdeaStatusViewHidden).WithConversion<InverseValueBooleanConverter>();
            set.Bind(layoutDeliverProjectLabel).For("Hidden").To(vm => vm.IsExisstsDeliverProjectFromIdea).WithConversion<InverseValueBooleanConverter>();
            set.Bind(layoutIterateProjectLabel).For("Hidden").To(vm => vm.IsExisstsIterateProjectFromIdea).WithConversion<InverseValueBooleanConverter>();
            set.Bind(layoutWorkshopProjectLabel).For("Hidden").To(vm => vm.IsExisstsWorkshopFromIdea).WithConversion<InverseValueBooleanConverter>();

            set.Bind(layoutIdeaStatusLabel).For(i => i.Background).To(v => v.IdeaStatus).WithConversion<IdeaStatusToBackgroundConverter>();
            // The status label and its text share one visibility flag, mapped through
            // BoolToGoneVisibilityConverter, so they appear and disappear together.
            set.Bind(layoutIdeaStatusLabel).For(v => v.Visibility).To(vm => vm.IsIdeaStatusLabelHidden).WithConversion<BoolToGoneVisibilityConverter>();
            set.Bind(tvIdeaStatus).To(i => i.IdeaStatusText);
            set.Bind(tvIdeaStatus).For(v => v.Visibility).To(vm => vm.IsIdeaStatusLabelHidden).WithConversion<BoolToGoneVisibilityConverter>();
            // These flags are already "hidden" values, so they are bound without a converter; the
            // edit icon, context menu button and edit container all follow IsEditPostButtonHidden.
            set.Bind(ivFeedbackLabel).For("Hidden").To(vm => vm.IsFeedBackLabelHidden);
            set.Bind(editInDetailScreen).For("Hidden").To(vm => vm.IsEditPostButtonHidden);
            set.Bind(btnOpenContextMenu).For("Hidden").To(vm => vm.IsEditPostButtonHidden);
            set.Bind(containerEditButton).For("Hidden").To(vm => vm.IsEditPostButtonHidden);

            set.Bind(ideaIterateLabelText).To(vm => vm.IdeaIterateLabelText);
            set.Bind(ideaDeliverLabelText).To(v => v.IdeaDeliverLabelText);
            // The linked original idea block is shown only when IsParrentIdea is true, through the
            // inverted Hidden binding.
            set.Bind(layoutIdeaDescendant).For("Hidden").To(vm => vm.IsParrentIdea).WithConversion<InverseValueBooleanConverter>();

            set.Bind(tvLinkedIdeaFormatedText).To(vm => vm.LinkedIdeaFormated);

            set.Bind(btnShowOriginalIdea).For("Click").To(vm => vm.ShowLinkedIdeasCommand);
            set.Bind(ivShowOriginalIdea).For("Click").To(vm => vm.ShowLinkedIdeasCommand);

            set.Bind(LikeDislikeCommentIdeaContainer).For("Hidden").To(vm => vm.LikeDislikeCommentIdeaContainerHidden);
            // Tapping the comments text runs ShowCommentsCommand with the fixed parameter true.
            set.Bind(tvShowComments).For("Click").To(vm => vm.ShowCommentsCommand).CommandParameter(true);
            set.Bind(tvCommentsCount).To(vm => vm.CommentsCount);

            set.Bind(btnBack).For("Click").To(vm => vm.BackCommand);
            // IntToVisiblityConverter maps the attachment count to the list's visibility.
            set.Bind(rvAttachments).For(v => v.Visibility).To(vm => vm.Attachments.Count).WithConversion<IntToVisiblityConverter>();
            set.Bind(rvAttachments).For(v => v.ItemsSource).To(vm => vm.Attachments);

            // Metrics container, list and missed-info block each follow their own visible flag,
            // inverted into Hidden.
            set.Bind(layoutMetricsContainer).For("Hidden").To(vm => vm.IsMetricsContainerVisible).WithConversion<InverseValueBooleanConverter>();
            set.Bind(rvIdeaTemplateMetrics).For("Hidden").To(vm => vm.IsMetricsCollectionVisible).WithConversion<InverseValueBooleanConverter>();
            set.Bind(layoutMetricsMissedInfo).For("Hidden").To(vm => vm.IsMetricsMissedInfoVisible).WithConversion<InverseValueBooleanConverter>();
            set.Bind(tvMissedMetricsTitle).For(v => v.Text).To(vm => vm.TitleMissedMetricsInfo);
            set.Bind(tvMissedMetricsMessage).For(v => v.Text).To(vm => vm.MessageMissedMetricsInfo);
            set.Bind(btnAddMissedMetrics).For("Click").To(vm => vm.EditOrAddMetricsCommand);
            set.Bind(btnAddMissedMetrics).For("Hidden").To(vm => vm.IsBtnAddMissedMetricsVisible).WithConversion<InverseValueBooleanConverter>();

            // The metrics list visibility also follows the metric count through
            // IntToVisiblityConverter, alongside the IsMetricsCollectionVisible binding on Hidden.
            set.Bind(rvIdeaTemplateMetrics).For(v => v.Visibility).To(vm => vm.IdeaTemplateMetrics.Count).WithConversion<IntToVisiblityConverter>();
            set.Bind(rvIdeaTemplateMetrics).For(v => v.ItemsSource).To(vm => vm.IdeaTemplateMetrics);
            // Pushes current view-model values into all recorded bindings and starts listening for
            // changes; after this the edit container gets its click handler.
            set.Apply();

            //EditPost
            containerEditButton.Click += BtnOpenContextMenu_Click;
            // LinkMovementMethod makes links inside the author and description text respond to
            // taps.
            tvAuthor.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
            tvDescription.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
            // File-open requests arrive via the messenger rather than the view model; the token is
            // kept for OnDestroyView.
            _tokenOpenAttachment = _messenger.Subscribe<OpenFileMessage>(OpenFile);
            // The info view is added after the content view is fully bound.
            infoView = this.AddInfoView();
            return view;
        }
        /// <summary>
        /// Publishes a collapse message with true before showing the popup; the dismiss handler
        /// publishes the matching false, so listeners see a paired open and close. The item creator
        /// gets the edit/delete menu, and anyone else gets the admin delete menu.
        /// </summary>
        public void BtnOpenContextMenu_Click(object sender, EventArgs e)
        {
            _messenger.Publish(new Core.PubSub.LocalMessagingService.CollapseLayoutMessage(true, this));
            p_menu = new PopupMenu(this.Context, sender as RelativeLayout);
            if (ViewModel.ChallengeItem.CreatorDetails.Id.ToString().Equals(_userContext.UID))
            { p_menu.MenuInflater.Inflate(Resource.Xml.pop_up_edit_delite_challenge_item, p_menu.Menu); }
            else
            { p_menu.MenuInflater.Inflate(Resource.Xml.popup_delete_challengeitem_admin_role, p_menu.Menu); }
            p_menu.MenuItemClick += P_Menu_MenuItemClick;
            p_menu.Show();
            p_menu.DismissEvent += P_Menu_DismissEvent;
        }

        /// <summary>
        /// Acts only when the clicked item exists and the data context is a
        /// ChallengeItemDetailViewModel. A non-creator whose access level is Admin always deletes,
        /// whatever item was tapped. Otherwise the item's Order picks the action: 0 edits and 1
        /// deletes, and any other order does nothing.
        /// </summary>
        public void P_Menu_MenuItemClick(object sender, MenuItemClickEventArgs e)
        {
            if (e != null && e.Item != null && BindingContext.DataContext != null && BindingContext.DataContext is ChallengeItemDetailViewModel)
            {
                var ChallengeItemDetailViewModel = BindingContext.DataContext as ChallengeItemDetailViewModel;
                if (!ViewModel.ChallengeItem.CreatorDetails.Id.ToString().Equals(_userContext.UID) && ViewModel.ChallengeItem.AccessLevel == ChallengeAccessLevel.Admin)
                    ChallengeItemDetailViewModel.DeleteChallengeItem();
                else
                    switch (e.Item.Order)
                    {
                        case 0:
                            ChallengeItemDetailViewModel.EditChallengeItem();
                            break;
                        case 1:
                            ChallengeItemDetailViewModel.DeleteChallengeItem();
                            break;
                    }
            }
        }
        /// <summary>
        /// Sends the closing half of the collapse message pair once the popup closes, whether or
        /// not an item was chosen.
        /// </summary>
        private void P_Menu_DismissEvent(object sender, DismissEventArgs e)
        { _messenger.Publish(new Core.PubSub.LocalMessagingService.CollapseLayoutMessage(false, this)); }

        /// <summary>
        /// Hands the file path from the message to FileOpener together with the hosting Activity.
        /// </summary>
        private void OpenFile(OpenFileMessage message)
        { Misc.FileOpener.OpenFile(message.FilePath, Activity); }

        /// <summary>
        /// Fixes the attachments list height at 126 dp with a wrap-content width once attachments
        /// change. The change is posted to the UI thread because layout parameters may only be
        /// changed there.
        /// </summary>
        private void ViewModel_OnAttachmentsUpdated()
        {
            int cellHeight = 126;
            Activity.RunOnUiThread(() =>
            {
                // With a screen density of 2.0, DpToPx(126) gives a height of 252 pixels.
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, DpToPx(cellHeight));
                rvAttachments.LayoutParameters = layoutParams;
                rvAttachments.RequestLayout();
            });
        }

        /// <summary>
        /// Scales dp by the display density and rounds to the nearest pixel; for example, 126 dp at
        /// density 2.625 is 330.75, which rounds to 331.
        /// </summary>
        private int DpToPx(int dp)
        {
            var density = Context.Resources.DisplayMetrics.Density;
            return (int)Math.Round(dp * density);
        }
        /// <summary>
        /// Undoes what OnCreateView set up: it unsubscribes the file-open handler and detaches the
        /// attachments event if the view model still exists, then lets the base class finish
        /// teardown.
        /// </summary>
        public override void OnDestroyView()
        {
            _messenger.Unsubscribe<OpenFileMessage>(_tokenOpenAttachment);
            if (ViewModel != null)
                ViewModel.OnAttachmentsUpdated -= ViewModel_OnAttachmentsUpdated;
            base.OnDestroyView();
        }
    }
}
