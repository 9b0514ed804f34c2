/*
 * Builds and binds one comment row in a RecyclerView. The constructor looks up the row's child
 * views and gives a single profile widget to both the avatar and the author label. It then defers
 * all MvvmCross bindings until a CommentCellViewModel becomes the data context. Bindings cover the
 * author, message, like and dislike state, the replies button and the context-menu button. Each
 * tap on the menu button builds a fresh popup whose menu depends on whether the current user
 * created the comment, and each selection is routed back to the view model.
 */
using Android.Content;
using Android.Graphics;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class MvxCommentHolder : MvxRecyclerViewHolder
    {
        /// <summary>
        /// The Android context passed in by the adapter; it is used only to construct the
        /// PopupMenu.
        /// </summary>
        private readonly Context and_Context;
        private IUserContext _userContext;
        /// <summary>
        /// Assigned from DataContext each time the menu opens and read later by that menu's
        /// item-click handler.
        /// </summary>
        private CommentCellViewModel context;
        private RelativeLayout rlCommentCell;
        /// <summary>
        /// Last value assigned through SetCellBackground, stored even when it is null or empty.
        /// </summary>
        private string _setCellBackground;

        public MvxCommentHolder(Context nativeContext, View itemView,
            IMvxAndroidBindingContext context, FragmentUserProfileWidget vInfoUser) : base(itemView, context)
        {
            and_Context = nativeContext;
            var vAvatar = itemView.FindViewById<AvatarView>(Resource.Id.vAvatar);
            // One widget instance is shared by the avatar and the author label, and it is switched
            // into row mode before either receives it.
            vInfoUser.IsRow = true;
            vAvatar.UserProfileWidget = vInfoUser;
            rlCommentCell = itemView.FindViewById<RelativeLayout>(Resource.Id.rl_comment_cell);

            var ivLike = itemView.FindViewById<ImageView>(Resource.Id.ivLike);
            var tvLike = itemView.FindViewById<TextView>(Resource.Id.tvLike);

            var tvAuthor = itemView.FindViewById<ExtendedPopupTextView>(Resource.Id.tvAuthor);
            tvAuthor.UserProfileWidget = vInfoUser;

            var tvCreatedAt = itemView.FindViewById<TextView>(Resource.Id.tvCreatedAt);
            var ctvMessage = itemView.FindViewById<CustomReadMoreTextView>(Resource.Id.ctvMessage);

            var ivDislike = itemView.FindViewById<ImageView>(Resource.Id.ivDislike);
            var btnOpenContextMenu = itemView.FindViewById<ImageButton>(Resource.Id.btnOpenContextMenu);
            var btnSendLike = itemView.FindViewById<Button>(Resource.Id.btnSendLike);
            var tvDislike = itemView.FindViewById<TextView>(Resource.Id.tvDislike);
            var btnDislike = itemView.FindViewById<Button>(Resource.Id.btnDislike);
            var btnOpenReplies = itemView.FindViewById<TextView>(Resource.Id.btn_open_replies);
            // Resolved once per holder; its UID is compared with the comment creator's Id when the
            // context menu opens and when an item is picked.
            _userContext = Mvx.IoCProvider.Resolve<IUserContext>();

            (this).DelayBind(() =>
            {
                // DelayBind runs this block only once a data context is available, so every
                // binding below targets the row's CommentCellViewModel.
                var set = this.CreateBindingSet<MvxCommentHolder, CommentCellViewModel>();

                set.Bind(vAvatar).For(i => i.ImagePath).To(vm => vm.Comment.CreatorDetails.ProfileImageUrl);
                set.Bind(vAvatar).For(i => i.UserId).To(vm => vm.CommentCreatorId);
                set.Bind(vAvatar).For(i => i.FullName).To(vm => vm.Comment.CreatorDetails.FullName);

                set.Bind(tvAuthor).To(vm => vm.Comment.CreatorDetails.FullName);
                set.Bind(tvAuthor).For(i => i.UserId).To(vm => vm.CommentCreatorId);

                set.Bind(tvCreatedAt).To(vm => vm.Comment.CreatedAtRelativeInfo);

                set.Bind(ctvMessage).For(TextViewFormattedTextTargetBinding.PropertyName).To(vm => vm.Message);
                set.Bind(tvLike).To(vm => vm.LikesCount);
                // The same converter drives the icon tint and the count's text colour, so the
                // liked state colours both together; the dislike bindings below follow the same
                // pattern.
                set.Bind(ivLike).For(v => v.ColorFilter).To(vm => vm.IsCommentLiked).WithConversion<OpinionStateToBackgroundColorConverter>();
                set.Bind(tvLike).For("TextColor").To(vm => vm.IsCommentLiked).WithConversion<OpinionStateToBackgroundColorConverter>();
                set.Bind(btnSendLike).For("Click").To(vm => vm.SendLike);
                // Enabled is the inverse of IsReadOnlyMode, so in read-only mode both the like and
                // dislike buttons are disabled.
                set.Bind(btnSendLike).For(v => v.Enabled).To(vm => vm.IsReadOnlyMode).WithConversion<InverseValueBooleanConverter>();

                set.Bind(ivDislike).For(v => v.ColorFilter).To(vm => vm.IsCommentDisliked).WithConversion<OpinionStateToBackgroundColorConverter>();
                set.Bind(tvDislike).To(vm => vm.DislikesCount);
                set.Bind(tvDislike).For("TextColor").To(vm => vm.IsCommentDisliked).WithConversion<OpinionStateToBackgroundColorConverter>();
                set.Bind(btnDislike).For("Click").To(vm => vm.SendDislike);
                set.Bind(btnDislike).For(v => v.Enabled).To(vm => vm.IsReadOnlyMode).WithConversion<InverseValueBooleanConverter>();


                set.Bind(btnOpenReplies).For("Click").To(vm => vm.OpenReplies);
                set.Bind(btnOpenReplies).To(vm => vm.Replies);
                // The replies button shows the Replies text and runs OpenReplies, and it is
                // visible only while RepliesVisible is true.
                set.Bind(btnOpenReplies).For(i => i.Visibility).To(vm => vm.RepliesVisible).WithConversion<BoolToVisibilityConverter>();

                // "Hidden" is a named target binding, fed by IsEditPostButtonHidden.
                set.Bind(btnOpenContextMenu).For("Hidden").To(vm => vm.IsEditPostButtonHidden);
                set.Apply();
            });

            // LinkMovementMethod makes links in the formatted message text clickable; it is set
            // immediately rather than inside the delayed bindings.
            ctvMessage.MovementMethod = LinkMovementMethod.Instance;
            (btnOpenContextMenu).Click += BtnOpenContextMenu_Click;

        }

        public string SetCellBackground
        {
            get { return _setCellBackground; }
            set
            {
                _setCellBackground = value;

                // A null or empty value leaves the current background as it is; any other value
                // must be a colour string such as "#FF0000" that Color.ParseColor accepts.
                if (!string.IsNullOrEmpty(value))
                {
                    rlCommentCell.SetBackgroundColor(Color.ParseColor(value));
                }
            }
        }

        private void BtnOpenContextMenu_Click(object sender, EventArgs e)
        {

            // A new popup is created on every tap and anchored to the tapped button; the handler
            // attached below belongs only to this popup instance.
            PopupMenu popupMenuOpenContext = new PopupMenu(and_Context, sender as Android.Widget.ImageButton);
            context = this.DataContext as CommentCellViewModel;
            // Ownership test: the creator Id is converted to a string and compared with the user's
            // UID using ordinal, case-sensitive equality. Owners get CommentOption, and everyone
            // else gets CommentComplaint.
            if (context.Comment.CreatorDetails.Id.ToString().Equals(_userContext.UID))
            {
                popupMenuOpenContext.MenuInflater.Inflate(Resource.Menu.CommentOption, popupMenuOpenContext.Menu);
            }
            else
            {
                popupMenuOpenContext.MenuInflater.Inflate(Resource.Menu.CommentComplaint, popupMenuOpenContext.Menu);
            }

            popupMenuOpenContext.MenuItemClick += (s, arg) =>
            {

                // Ownership is checked again when an item is picked. For a non-owner, any item
                // click calls DeleteComment on the view model.
                if (context.Comment.CreatorDetails.Id.ToString().Equals(_userContext.UID))
                {
                    // The item is chosen by its Order from the menu resource: 0 edits and 1
                    // deletes, and any other order does nothing.
                    switch (arg.Item.Order)
                    {
                        case 0:
                            (this.BindingContext.DataContext as CommentCellViewModel).EditComment();
                            break;
                        case 1:
                            (this.BindingContext.DataContext as CommentCellViewModel).DeleteComment();
                            break;
                    }
                }
                else
                {
                    (this.BindingContext.DataContext as CommentCellViewModel).DeleteComment();
                }
            };

            // The menu inflated above is shown anchored to the button.
            popupMenuOpenContext.Show();
        }

    }
}
