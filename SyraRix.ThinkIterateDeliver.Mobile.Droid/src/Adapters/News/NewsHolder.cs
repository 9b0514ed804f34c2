/*
 * Serves as the RecyclerView row holder for a news item. It finds the avatar and author views in
 * the row layout and gives both the profile widget passed in. Once the row gets its data context,
 * it binds them to the item view model.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using MvvmCross.DroidX.RecyclerView;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.News {
    public class NewsHolder : MvxRecyclerViewHolder
    {
        public NewsHolder(Context nativeContext, View itemView, global::MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext context, NewsViewModel viewModel, FragmentUserProfileWidget vInfoUser)
            : base(itemView, context)
        {
            var vAvatar = itemView.FindViewById<AvatarView>(Resource.Id.vAvatar);
            vAvatar.UserProfileWidget = vInfoUser;

            var tvAuthor = itemView.FindViewById<ExtendedPopupTextView>(Resource.Id.tvAuthor);
            tvAuthor.UserProfileWidget = vInfoUser;

            var tvCreateDate = itemView.FindViewById<TextView>(Resource.Id.tvCreateDate);

            var btnMenu = itemView.FindViewById<ImageView>(Resource.Id.btnMenu);

            var tvNewsTitle = itemView.FindViewById<TextView>(Resource.Id.tvNewsTitle);

            var tvNewsText = itemView.FindViewById<TextView>(Resource.Id.tvNewsText);

            var tvLikeCount = itemView.FindViewById<TextView>(Resource.Id.tvLikeCount);

            var llLike = itemView.FindViewById<LinearLayout>(Resource.Id.llLike);

            var tvCommentCount = itemView.FindViewById<TextView>(Resource.Id.tvCommentCount);

            var tvShowMore = itemView.FindViewById<TextView>(Resource.Id.tvShowMore);

            // DelayBind runs this body once the holder's data context is set, since at
            // construction no item is attached yet. The paths resolve against
            // ActivityItemCellViewModel at runtime.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<NewsHolder, ActivityItemCellViewModel>();

                // The image comes from CreatorDetails, while UserProfile below reads
                // NewsDetails.CreatorDetails.
                set.Bind(vAvatar).For(i => i.ImagePath).To(vm => vm.CreatorDetails.ProfileImageUrl);

                set.Bind(vAvatar).For(i => i.UserId).To(vm => vm.UserProfId);

                set.Bind(vAvatar).For(i => i.FullName).To(i => i.AuthorFullName);

                set.Bind(vAvatar).For(i => i.UserProfile).To(i => i.NewsDetails.CreatorDetails);

                set.Bind(tvAuthor).For(i => i.Text).To(i => i.Author);
                // Avatar and author share UserProfId, so both carry the same user id.
                set.Bind(tvAuthor).For(i => i.UserId).To(i => i.UserProfId);

                // None of the bindings above take effect until Apply is called.
                set.Apply();
            });
        }
    }
}
