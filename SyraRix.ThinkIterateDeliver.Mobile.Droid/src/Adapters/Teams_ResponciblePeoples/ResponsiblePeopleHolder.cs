/*
 * Wires one row of a responsible-people list. It finds the avatar, author and job views and hands
 * the shared profile widget to the avatar and author views. It then binds all three views to the
 * row's Team_AsignedUserCellViewModel, so each row shows that user's image, name, id and job
 * title.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Teams_ResponseUsers;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Teams_ResponciblePeoples
{
    public class ResponsiblePeopleHolder : MvxRecyclerViewHolder
    {
        public ResponsiblePeopleHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context, FragmentUserProfileWidget vInfoUser)
             : base(itemView, context)
        {
            // The row layout must contain all three ids. A missing avatar or author view leaves a
            // null that the assignments just below dereference.
            AvatarView vAvatar = itemView.FindViewById<AvatarView>(Resource.Id.avatarView);
            ExtendedPopupTextView tvAuthor = itemView.FindViewById<ExtendedPopupTextView>(Resource.Id.tvAuthor);
            TextView tvJob = itemView.FindViewById<TextView>(Resource.Id.tvJob);
            vAvatar.UserProfileWidget = vInfoUser;
            tvAuthor.UserProfileWidget = vInfoUser;

            // DelayBind defers building the bindings until the holder's binding context runs its
            // delayed actions, instead of building them in the constructor.
            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<ResponsiblePeopleHolder, Team_AsignedUserCellViewModel>();

                bindingSet.Bind(vAvatar)
                    .For(i => i.ImagePath)
                    .To(vm => vm.Team.ProfileImageUrl);

                // Both the avatar and the author text take the user id from Team.Id, so either
                // view identifies the same person.
                bindingSet.Bind(vAvatar)
                    .For(i => i.UserId)
                    .To(vm => vm.Team.Id);

                bindingSet.Bind(vAvatar)
                    .For(i => i.FullName)
                    .To(vm => vm.FullName);

                bindingSet.Bind(tvAuthor)
                            .For(i => i.Text)
                            .To(vm => vm.FullName);

                bindingSet.Bind(tvAuthor)
                    .For(i => i.UserId)
                    .To(vm => vm.Team.Id);

                bindingSet.Bind(tvJob)
                    .For(i => i.Text)
                    .To(vm => vm.JobTitle);

                // Apply activates every binding declared above. Without it the views would not
                // follow the view model.
                bindingSet.Apply();
            });
        }
    }
}
