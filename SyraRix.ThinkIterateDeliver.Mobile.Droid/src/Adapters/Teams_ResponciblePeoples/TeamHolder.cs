/*
 * Holds one row of a team or assigned-user list. It finds the avatar, name, job, idea-count and
 * message views in the row layout and hands the avatar and name views the profile widget given by
 * the caller. It then binds those views to the row's Team_AsignedUserCellViewModel once a data
 * context arrives.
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
    public class TeamHolder : MvxRecyclerViewHolder
    {
        public TeamHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context, FragmentUserProfileWidget vInfoUser) : base(itemView, context)
        {
            var vAvatar = itemView.FindViewById<AvatarView>(Resource.Id.v_avatar);
            var tvAuthor = itemView.FindViewById<ExtendedPopupTextView>(Resource.Id.tv_author);
            var tvJob = itemView.FindViewById<TextView>(Resource.Id.tv_job);
            var tvIdeasCount = itemView.FindViewById<TextView>(Resource.Id.tv_ideas_count);
            var tvIdeasMessage = itemView.FindViewById<TextView>(Resource.Id.tv_ideas_message);
            // Both views get the same widget instance, and every row built with this instance
            // shares it too.
            vAvatar.UserProfileWidget = vInfoUser;
            tvAuthor.UserProfileWidget = vInfoUser;
            // DelayBind runs this block only once the holder's data context is set, so the
            // bindings are made against a real row view model.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<TeamHolder, Team_AsignedUserCellViewModel>();

                // Paths through vm.Team are nested, so they follow changes to Team as well as to
                // its properties.
                set.Bind(vAvatar).For(i => i.ImagePath).To(vm => vm.Team.ProfileImageUrl);
                set.Bind(vAvatar).For(i => i.UserId).To(vm => vm.Team.Id);
                set.Bind(vAvatar).For(i => i.FullName).To(vm => vm.FullName);
                set.Bind(tvAuthor).For(i => i.Text).To(vm => vm.FullName);
                set.Bind(tvAuthor).For(i => i.UserId).To(vm => vm.Team.Id);
                set.Bind(tvJob).For(i => i.Text).To(vm => vm.Team.JobTitle);
                set.Bind(tvIdeasCount).For(i => i.Text).To(vm => vm.Team.IdeasCount);
                set.Bind(tvIdeasMessage).For(i => i.Text).To(vm => vm.IdeaPluralizarionMessage);

                // Apply turns the declared bindings into live ones; without it nothing above
                // updates the views.
                set.Apply();
            });
        }
    }
}
