/*
 * Creates the row holders for the responsible-people list. It inflates each row from its layout
 * and passes along the profile widget kept in vInfoUser.
 */
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Teams_ResponciblePeoples
{
    public class ResponsiblePeoplesAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Read each time a holder is created, so it should be set before rows appear. Holders made
        /// while it is null receive null.
        /// </summary>
        public FragmentUserProfileWidget vInfoUser { get; set; }
        public ResponsiblePeoplesAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context on the parent's context, reusing the adapter's
            // layout inflater holder.
            var bi = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var itemBindingContext = bi;
            // attachToRoot is false because the RecyclerView attaches item views itself.
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_team_reponsible_people, parent, false);
            return new ResponsiblePeopleHolder(parent.Context, view, itemBindingContext, vInfoUser);
        }
    }
}
