/*
 * A RecyclerView view holder for one challenge item card. The constructor looks up every child
 * view, then queues a binding set to ChallengeItemCellViewModel inside DelayBind, so the bindings
 * are applied only once the holder has a data context. Three holder properties (VoteBtnTitle,
 * ImgBase64, SecondMetricsContainerVisible) are themselves binding targets, and their setters push
 * values into views or into the shared image-conversion parameters. Tapping the context-menu area
 * publishes a CollapseLayoutMessage, shows a popup menu chosen by whether the current user created
 * the item, and routes the picked item to edit or delete on the view model. Closing the menu
 * publishes the message again with false.
 */
using System;
using System.Linq.Expressions;
using Android.Content;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using static SyraRix.ThinkIterateDeliver.Mobile.Core.PubSub.LocalMessagingService;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using InverseValueBooleanConverter = SyraRix.ThinkIterateDeliver.Mobile.Core.Converters.InverseValueBooleanConverter;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class MvxChallengeHolder : MvxRecyclerViewHolder
    {
        /// <summary>
        /// The Android context is used only as the host context when the popup menu is built.
        /// </summary>
        private readonly Context and_Context;
        /// <summary>
        /// Resolved once from the IoC container. It carries the CollapseLayoutMessage published
        /// with true when the menu opens and with false when it is dismissed.
        /// </summary>
        private readonly IMvxMessenger _messenger;
        
        /// <summary>
        /// A new PopupMenu is created on every open and replaces the previous reference; handlers
        /// are attached to each new instance.
        /// </summary>
        private PopupMenu p_menu;
        private CustomControls.AvatarView vAvatar;

        /// <summary>
        /// Created in the constructor and also passed as the FFImageConverter parameter on the
        /// cover binding. ImgBase64 later writes into this same instance, so cover-path conversion
        /// and base64 data share one object.
        /// </summary>
        private ImageConvertionParameters Img_params { get; set; }
        
        private IUserContext _userContext;
        /// <summary>
        /// Null until the context menu has been opened at least once. It is set in
        /// BtnOpenContextMenu_Click and read again in P_Menu_MenuItemClick for the owner check.
        /// </summary>
        private ChallengeItemCellViewModel context;
        private Button btnVote;
        private LinearLayout llFirstMetricsContainer;

        private string _voteBtnTitle;
        /// <summary>
        /// Binding target for TitleVoteButton. The setter writes straight into btnVote, which is
        /// assigned in the constructor before the deferred bindings can run.
        /// </summary>
        public string VoteBtnTitle
        {
            get => _voteBtnTitle;
            set
            {
                _voteBtnTitle = value;
                btnVote.SetText(_voteBtnTitle, TextView.BufferType.Normal);
            }
        }
        
        private string imgBase64;
        /// <summary>
        /// Bound to CoverImageBase64. Each new value is copied into Img_params rather than set on a
        /// view directly.
        /// </summary>
        public string ImgBase64
        {
            get => imgBase64;
            set
            {
                imgBase64 = value;
                UpdateBindings(imgBase64);
            }
        }
        
        private void UpdateBindings(string data)
        {
            Img_params.ImageBase64 = data;
        }

        private bool _secondMetricsContainerVisible;
        /// <summary>
        /// Bound to IsSecondTemplateMetricsContainerVisible, the same flag that drives the second
        /// container's Visibility, so the first container's width tracks whether the second one is
        /// shown.
        /// </summary>
        public bool SecondMetricsContainerVisible
        {
            get => _secondMetricsContainerVisible;
            set
            {
                // Width 0 with a weight makes the LinearLayout share space by weight. A fresh
                // LayoutParams is built on every set, so it replaces the whole layout parameters
                // of the first container, not just the weight.
                var layoutParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent);
                _secondMetricsContainerVisible = value;
                if (value == true)
                {
                    // When the second container is visible, the first container takes weight 5.
                    // Against a second container of weight 5, for example, each would get half of
                    // the row.
                    layoutParams.Weight = 5;
                    llFirstMetricsContainer.LayoutParameters = layoutParams;
                }
                else
                {
                    // When the second container is hidden, the first container takes weight 10 and
                    // so claims the full weighted share itself.
                    layoutParams.Weight = 10;
                    llFirstMetricsContainer.LayoutParameters = layoutParams;
                }
               
            }
        }

        #region Constructors

        /// <summary>
        /// vInfoUser is handed to the avatar view, and the service lookups come from the MvvmCross
        /// IoC provider rather than the constructor arguments.
        /// </summary>
        public MvxChallengeHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context, FragmentUserProfileWidget vInfoUser)
            : base(itemView, context)
        {
            and_Context = nativeContext;
            _messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();
            
            vAvatar = itemView.FindViewById<CustomControls.AvatarView>(Resource.Id.vAvatar);
            vAvatar.UserProfileWidget = vInfoUser;
            _userContext = MvvmCross.Mvx.IoCProvider.Resolve<IUserContext>();

            var ivLike = itemView.FindViewById<ImageView>(Resource.Id.ivLike);
            var tvLike = itemView.FindViewById<TextView>(Resource.Id.tvLike);
            var tvAuthor = itemView.FindViewById<TextView>(Resource.Id.tvAuthor);
            var tvCreatedAt = itemView.FindViewById<TextView>(Resource.Id.tvCreatedAt);

            var ivDislike = itemView.FindViewById<ImageView>(Resource.Id.ivDislike);
            var btnOpenContextMenu = itemView.FindViewById<ImageView>(Resource.Id.brnOpenContextMenu);
            var btnSendLike = itemView.FindViewById<Button>(Resource.Id.btnSendLike);
            var tvDislike = itemView.FindViewById<TextView>(Resource.Id.tvDislike);
            var btnDislike = itemView.FindViewById<Button>(Resource.Id.btnDislike);
            var lblPosition = itemView.FindViewById<TextView>(Resource.Id.lblPosition);
            
            var title = itemView.FindViewById<TextView>(Resource.Id.title);
            var description = itemView.FindViewById<TextView>(Resource.Id.description);

            var llLikesDislikes = itemView.FindViewById<LinearLayout>(Resource.Id.llLikesDislikes);

            var llViewIdeaStatus = itemView.FindViewById<LinearLayout>(Resource.Id.llViewIdeaStatus);
            var llIdeaIterateStatus = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeaIterateStatus);
            var llIdeWorkshopStatus = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeWorkshopStatus);
            var llIdeaDeliverStatus = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeaDeliverStatus);

            var imgCover = itemView.FindViewById<CustomControls.CoverImageView>(Resource.Id.imgCover);
            var ideaState = itemView.FindViewById<TextView>(Resource.Id.ideaState);

            var llExperimentContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llExperimentContainer);
            var vPinnedContainer = itemView.FindViewById<LinearLayout>(Resource.Id.vPinnedContainer);
            // The cover is fixed to the image view's current width and a height of 160. Width is
            // read here, before the item has necessarily been measured, in which case it is 0.
            Img_params = new ImageConvertionParameters { Img_ref = imgCover, IsFixedSizeEnable = true, FixedSize = new System.Drawing.Size(imgCover.Width, 160) };

            var tvGeneralScoreValue = itemView.FindViewById<TextView>(Resource.Id.tvGeneralScoreValue);
            var tvVoteResultsValue = itemView.FindViewById<TextView>(Resource.Id.tvVoteResultsValue);
            var btnShowVotingResults = itemView.FindViewById<Button>(Resource.Id.btnShowVotingResults);
            var vSeparator = itemView.FindViewById<View>(Resource.Id.v_Separator);

            var tvLikesCount = itemView.FindViewById<TextView>(Resource.Id.tvLikesCount);
            var tvDislikesCount = itemView.FindViewById<TextView>(Resource.Id.tvDislikesCount);
            var tvCommentsCount = itemView.FindViewById<TextView>(Resource.Id.tvCommentsCount);
            var btnShowComments = itemView.FindViewById<Button>(Resource.Id.btnShowComments);

            btnVote = itemView.FindViewById<Button>(Resource.Id.btn_voteForIdea);
            
            var vVoteResultsContainer = itemView.FindViewById<RelativeLayout>(Resource.Id.vVoteResultsContainer);

            var pbImageLoad = itemView.FindViewById<ProgressBar>(Resource.Id.pbImageLoad);
            var rlOpenContextMenu = itemView.FindViewById<RelativeLayout>(Resource.Id.rlOpenContextMenu);
            var ivSentFeedback = itemView.FindViewById<ImageView>(Resource.Id.ivSentFeedback);
            var rlContextMenuContainer = itemView.FindViewById<RelativeLayout>(Resource.Id.rlContextMenuContainer);

            var tvCountLinkedIdeas = itemView.FindViewById<TextView>(Resource.Id.tvCountOfLikedIdeas);
            var vLinkedIdeasContainer = itemView.FindViewById<RelativeLayout>(Resource.Id.vLinkedIdeasContainer);
            var ivLinkedIdeas = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivLinkedIdeas);
            var btnShowLinkedIdeas = itemView.FindViewById<Button>(Resource.Id.btnShowLinkedIdeas);

            var tvIterate = itemView.FindViewById<TextView>(Resource.Id.tvIterate);
            var tvDeliver = itemView.FindViewById<TextView>(Resource.Id.tvDelivers);
            
            // Template metrics
            var rlIdeaTemplateMetrics = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeaTemplateMetrics);
            var llIdeaTemplateMetricsWarning = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeaTemplateMetricsWarning);
            var llIdeaTemplateMetricsInfo = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeaTemplateMetricsInfo);
            // Kept in a field, unlike most views here, because the SecondMetricsContainerVisible
            // setter replaces its layout parameters after construction.
            llFirstMetricsContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llFirstMetricsContainer);
            var tvFirstMetricsName = itemView.FindViewById<TextView>(Resource.Id.tvFirstMetricsName);
            var tvFirstMetricsType = itemView.FindViewById<TextView>(Resource.Id.tvFirstMetricsType);
            var tvFirstMetricsValue = itemView.FindViewById<TextView>(Resource.Id.tvFirstMetricsValue);
            
            var llSecondMetricsContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llSecondMetricsContainer);
            var tvSecondMetricsName = itemView.FindViewById<TextView>(Resource.Id.tvSecondMetricsName);
            var tvSecondMetricsType = itemView.FindViewById<TextView>(Resource.Id.tvSecondMetricsType);
            var tvSecondMetricsValue = itemView.FindViewById<TextView>(Resource.Id.tvSecondMetricsValue);
            var tvMoreMetrics = itemView.FindViewById<TextView>(Resource.Id.tvMoreMetrics);
            var ivMoreMetricsInfo = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivMoreMetricsInfo);

            // Mvx Bindings
            this.DelayBind(() =>
            {
                // Binding paths are written against ChallengeItemCellViewModel. The string targets
                // "Hidden", "Click" and "Tap" are custom binding names, and the
                // InverseValueBooleanConverter turns the view model's visible-style flags into
                // hidden values.
                var set = this.CreateBindingSet<MvxChallengeHolder, ChallengeItemCellViewModel>();

                set.Bind(vAvatar).For(i => i.ImagePath).To(vm => vm.AvatarUrl);
                set.Bind(tvAuthor).For(i => i.Text).To(vm => vm.CreatedBy);
                set.Bind(vAvatar).For(i => i.UserId).To(vm => vm.UserId);

                set.Bind(vAvatar).For(i => i.FullName).To(vm => vm.CreatedBy);
                set.Bind(lblPosition).For(i => i.Text).To(vm => vm.Position);
                set.Bind(tvCreatedAt).For(i => i.Text).To(vm => vm.CreatedDate);

                set.Bind(title).For(i => i.Text).To(vm => vm.Title);
                // The title and the description both fire ShowChallengeItemDetailCommand, so
                // either text area opens the detail.
                set.Bind(title).For("Click").To(vm => vm.ShowChallengeItemDetailCommand);
                
                set.Bind(description).For(i => i.Text).To(vm => vm.Description).WithConversion<HtmlTextToNonAtributedStringConverter>();
                set.Bind(description).For("Hidden").To(vm => vm.Description).WithConversion<StringToBooleanConverter>();
                set.Bind(description).For("Click").To(vm => vm.ShowChallengeItemDetailCommand);

                // Binds the holder's own property, so a base64 cover flows through the ImgBase64
                // setter into Img_params instead of onto a view.
                set.Bind(this).For(x => x.ImgBase64).To(vm => vm.CoverImageBase64);

                // Img_params is the converter parameter, so the conversion receives the fixed size
                // and image reference set up in the constructor.
                set.Bind(imgCover).For(i => i.ImagePath).To(vm => vm.CoverUrl).WithConversion<FFImageConverter>(Img_params);
                set.Bind(imgCover).For("Click").To(vm => vm.OpenCoverIntoFullScreen);
                set.Bind(imgCover).For("Hidden").To(vm => vm.CoverUrl).WithConversion<StringToBooleanConverter>();
                
                set.Bind(tvGeneralScoreValue).For(i => i.Text).To(vm => vm.Avarage);
                set.Bind(tvVoteResultsValue).For(i => i.Text).To(vm => vm.VoteResultsWithTotal);
                set.Bind(btnShowVotingResults).For("Click").To(vm => vm.OpenVoteResults);
                set.Bind(vSeparator).For("Hidden").To(vm => vm.IsVoted).WithConversion<InverseValueBooleanConverter>();

                set.Bind(tvLikesCount).For(i => i.Text).To(vm => vm.LikesCount);
                set.Bind(tvDislikesCount).For(i => i.Text).To(vm => vm.DislikesCount);
                set.Bind(tvCommentsCount).For(i => i.Text).To(vm => vm.CommentsCount);
                // Tapping the comment count sends ShowCommentsCommand with no parameter, while
                // btnShowComments below sends true, which lets the view model tell the two entry
                // points apart.
                set.Bind(tvCommentsCount).For("Click").To(vm => vm.ShowCommentsCommand);

                set.Bind(tvLike).For(i => i.Text).To(vm => vm.LikesCount);
                // Like and dislike each colour both their icon and their text from the same
                // opinion-state flag, using one converter for both the ColorFilter and the
                // TextColor targets.
                set.Bind(ivLike).For(i => i.ColorFilter).To(vm => vm.IsPostLiked).WithConversion<OpinionStateToBackgroundColorConverter>();
                set.Bind(tvLike).For("TextColor").To(vm => vm.IsPostLiked).WithConversion<OpinionStateToBackgroundColorConverter>();
                set.Bind(btnSendLike).For("Click").To(vm => vm.SendLike);
                set.Bind(ivDislike).For(i => i.ColorFilter).To(vm => vm.IsPostDisliked).WithConversion<OpinionStateToBackgroundColorConverter>();
                set.Bind(tvDislike).For("TextColor").To(vm => vm.IsPostDisliked).WithConversion<OpinionStateToBackgroundColorConverter>();
                set.Bind(btnDislike).For("Click").To(vm => vm.SendDislike);

                set.Bind(btnShowComments).For("Click").To(vm => vm.ShowCommentsCommand).CommandParameter(true);

                set.Bind(btnVote).For("Click").To(vm => vm.VoteForIdeaCommand);
                // Together these three bindings control the vote button's title, whether it is
                // enabled (it is disabled while IsOpeningVoting is true) and whether it shows at
                // all (it is hidden when AllowedForVoting is false).
                set.Bind(this).For(x => x.VoteBtnTitle).To(v => v.TitleVoteButton);
                set.Bind(btnVote).For(y => y.Enabled).To(vm => vm.IsOpeningVoting).WithConversion<InverseValueBooleanConverter>();
                set.Bind(btnVote).For("Hidden").To(vm => vm.AllowedForVoting).WithConversion<InverseValueBooleanConverter>();

                // The icon, its tap area and its container all follow one flag, so the menu cannot
                // be opened while the icon is hidden.
                set.Bind(btnOpenContextMenu).For("Hidden").To(vm => vm.IsEditPostButtonHidden);
                set.Bind(rlOpenContextMenu).For("Hidden").To(vm => vm.IsEditPostButtonHidden);
                set.Bind(rlContextMenuContainer).For("Hidden").To(vm => vm.IsEditPostButtonHidden);
                set.Bind(vVoteResultsContainer).For("Hidden").To(vm => vm.IsShowVoteResults).WithConversion<InverseValueBooleanConverter>();

                set.Bind(tvLike).For(v => v.Clickable).To(vm => vm.IsLoaded);
                set.Bind(llLikesDislikes).For("Hidden").To(vm => vm.LikeDislikeCommentIdeaContainerHidden);

                // The progress bar takes both its progress value and its visibility from the view
                // model's download state, through separate converters.
                set.Bind(pbImageLoad).For(v => v.Progress).To(vm => vm.DownloadingProgress)
                    .WithConversion<ProgressBarProgressConverter>();

                set.Bind(pbImageLoad).For(v => v.Visibility).To(vm => vm.IsDownloadingImage)
                    .WithConversion<BoolToGoneVisibilityConverter>();
                
                // Each status strip is hidden unless its matching flag is true.
                // IsIdeaStatusViewHidden is also inverted, so the strip shows when that flag is
                // true.
                set.Bind(llViewIdeaStatus).For("Hidden").To(vm => vm.IsIdeaStatusViewHidden).WithConversion<InverseValueBooleanConverter>();
                set.Bind(llIdeaDeliverStatus).For("Hidden").To(vm => vm.IsExisstsDeliverProjectFromIdea).WithConversion<InverseValueBooleanConverter>();
                set.Bind(llIdeaIterateStatus).For("Hidden").To(vm => vm.IsExisstsIterateProjectFromIdea).WithConversion<InverseValueBooleanConverter>();
                set.Bind(llIdeWorkshopStatus).For("Hidden").To(vm => vm.IsExisstsWorkshopFromIdea).WithConversion<InverseValueBooleanConverter>();

                set.Bind(llExperimentContainer).For(v => v.Background).To(vm => vm.IdeaStatus)
                    .WithConversion<IdeaStatusToBackgroundConverter>();
                // The experiment container and the status text share IsIdeaStatusLabelHidden, so
                // they always appear or disappear together.
                set.Bind(llExperimentContainer).For(v => v.Visibility).To(vm => vm.IsIdeaStatusLabelHidden)
                    .WithConversion<BoolToGoneVisibilityConverter>();
                set.Bind(ideaState).For(v => v.Text).To(vm => vm.IdeaStatusText);
                set.Bind(ideaState).For(v => v.Visibility).To(vm => vm.IsIdeaStatusLabelHidden)
                    .WithConversion<BoolToGoneVisibilityConverter>();
                set.Bind(ivSentFeedback).For("Hidden").To(vm => vm.IsFeedBackLabelHidden);

                set.Bind(tvIterate).For(v => v.Text).To(vm => vm.IdeaIterateLabelText);
                set.Bind(tvDeliver).For(v => v.Text).To(vm => vm.IdeaDeliverLabelText);

                // Linked ideas
                set.Bind(vLinkedIdeasContainer).For("Hidden").To(vm => vm.IsLinkedIdeaContainerVisible).WithConversion<InverseValueBooleanConverter>();
                // The linked-ideas count, button and icon form one group, and the button and the
                // icon run the same command.
                set.Bind(tvCountLinkedIdeas).For(l => l.Text).To(vm => vm.LinkedIdeaFormated);
                set.Bind(btnShowLinkedIdeas).For("Click").To(vm => vm.ShowLinkedIdeasCommand);
                set.Bind(ivLinkedIdeas).For("Click").To(vm => vm.ShowLinkedIdeasCommand);
                set.Bind(ivLinkedIdeas).For(v => v.ImagePath).To(vm => vm.LinkeIdeaIconPath);

                //Pinned idea
                set.Bind(vPinnedContainer).For("Hidden").To(vm => vm.IsPinnedStatusVisible).WithConversion<InverseValueBooleanConverter>();

                // Challenge metrics template
                set.Bind(rlIdeaTemplateMetrics).For("Hidden").To(vm => vm.IsTemplateMetricsVisible).WithConversion<InverseValueBooleanConverter>();
                set.Bind(llIdeaTemplateMetricsWarning).For("Hidden").To(vm => vm.IsTemplateMetricsWarningVisible).WithConversion<InverseValueBooleanConverter>();
                set.Bind(llIdeaTemplateMetricsInfo).For("Hidden").To(vm => vm.IsTemplateMetricsDataVisible).WithConversion<InverseValueBooleanConverter>();
                // These paths reach through FirstTemplateMetrics.Question and
                // SecondTemplateMetrics.Question, while the metric values come from separate
                // flattened view model properties.
                set.Bind(tvFirstMetricsName).For(v => v.Text).To(vm => vm.FirstTemplateMetrics.Question.Name);
                set.Bind(tvFirstMetricsType).For(v => v.Text).To(vm => vm.FirstTemplateMetrics.Question.DisplayMetricName);
                set.Bind(tvFirstMetricsValue).For(v => v.Text).To(vm => vm.FirstTemplateMetricValue);
                // Two bindings use the same flag. This one sets the second container's visibility;
                // the next one resizes the first container through the holder property.
                set.Bind(llSecondMetricsContainer).For(v => v.Visibility).To(vm => vm.IsSecondTemplateMetricsContainerVisible).WithConversion<BoolToVisibilityConverter>();
                set.Bind(this).For(v => v.SecondMetricsContainerVisible).To(vm => vm.IsSecondTemplateMetricsContainerVisible);
                set.Bind(tvSecondMetricsName).For(v => v.Text).To(vm => vm.SecondTemplateMetrics.Question.Name);
                set.Bind(tvSecondMetricsType).For(v => v.Text).To(vm => vm.SecondTemplateMetrics.Question.DisplayMetricName);
                set.Bind(tvSecondMetricsValue).For(v => v.Text).To(vm => vm.SecondTemplateMetricValue);
                set.Bind(tvMoreMetrics).For("Hidden").To(vm => vm.IsCountTemplateMetricsVisible).WithConversion<InverseValueBooleanConverter>();
                set.Bind(tvMoreMetrics).For(v => v.Text).To(vm => vm.CountMoreMetrics);
                set.Bind(ivMoreMetricsInfo).For("Hidden").To(vm => vm.IsTemplateMetricsInfoVisible).WithConversion<InverseValueBooleanConverter>();
                // The info icon uses "Tap" rather than "Click", yet opens the same detail command
                // as the title and the description.
                set.Bind(ivMoreMetricsInfo).For("Tap").To(vm => vm.ShowChallengeItemDetailCommand);
                set.Bind(ivMoreMetricsInfo).For(i => i.ImagePath).To(vm => vm.WarningInfoIcomPath);

                // Nothing above takes effect until Apply runs, and that happens only when the
                // DelayBind callback fires.
                set.Apply();
            });
            // LinkMovementMethod lets links inside the title text receive touches and open.
            title.MovementMethod = LinkMovementMethod.Instance;
            
            // The handler is attached to the larger tap area, rlOpenContextMenu, not to the icon.
            // That is why the handler can cast its sender to RelativeLayout and use it as the
            // popup anchor.
            rlOpenContextMenu.Click += BtnOpenContextMenu_Click;
        }

        #endregion

        /// <summary>
        /// Publishes the collapse message before building the menu. It then picks the owner menu or
        /// the other-user menu by comparing the creator Id's string form with the current UID,
        /// using case-sensitive ordinal string equality.
        /// </summary>
        public void BtnOpenContextMenu_Click(object sender, EventArgs e)
        {
            _messenger.Publish(new CollapseLayoutMessage(true, this));
            p_menu = new PopupMenu(and_Context, sender as RelativeLayout);
            // Stored in the field so the menu-item handler can repeat the owner check against the
            // same view model.
            context = DataContext as ChallengeItemCellViewModel;
            if (context.ChallengeItem.CreatorDetails.Id.ToString().Equals(_userContext.UID))
            {
                p_menu.MenuInflater.Inflate(Resource.Menu.challenge_item_context_menu, p_menu.Menu);
            }
            else
            {
                p_menu.MenuInflater.Inflate(Resource.Menu.challenge_item_context_menu_for_another_user, p_menu.Menu);
            }
            // Every open attaches the handlers to a brand-new PopupMenu, so each menu instance has
            // a single subscription of each handler.
            p_menu.MenuItemClick += P_Menu_MenuItemClick;
            p_menu.Show();
            // The dismiss handler is attached after Show, and it publishes the closing half of the
            // collapse message pair.
            p_menu.DismissEvent += P_Menu_DismissEvent;
        }

        /// <summary>
        /// Runs only when the clicked item exists and the binding context holds a
        /// ChallengeItemCellViewModel. The creator check uses the context field set when the menu
        /// opened.
        /// </summary>
        public void P_Menu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            if (e != null && e.Item != null && BindingContext.DataContext != null && BindingContext.DataContext is ChallengeItemCellViewModel)
            {
                // A user who is not the creator but has ManageChallengeItems access deletes the
                // item whichever menu entry was picked. For example, tapping the first entry in
                // the other-user menu still calls DeleteChallengeItem and returns.
                if (!context.ChallengeItem.CreatorDetails.Id.ToString().Equals(_userContext.UID) && context.ParentViewModel.ChallengeHeader.AccessLevel == ChallengeAccessLevel.ManageChallengeItems)
                {
                    (BindingContext.DataContext as ChallengeItemCellViewModel).DeleteChallengeItem();
                    return;
                }
                // The menu item's order value selects the action: 0 edits and 1 deletes. Any other
                // order does nothing.
                switch (e.Item.Order)
                {
                    case 0 :
                        (BindingContext.DataContext as ChallengeItemCellViewModel).EditChallengeItem();
                        break;
                    case 1 :
                        (BindingContext.DataContext as ChallengeItemCellViewModel).DeleteChallengeItem();
                        break;
                }
            }
        }
        
        /// <summary>
        /// Publishes false, with this holder as the sender, to pair with the true message sent when
        /// the menu opened.
        /// </summary>
        private void P_Menu_DismissEvent(object sender, PopupMenu.DismissEventArgs e)
        {
            _messenger.Publish(new CollapseLayoutMessage(false, this));
        }
    }
}
