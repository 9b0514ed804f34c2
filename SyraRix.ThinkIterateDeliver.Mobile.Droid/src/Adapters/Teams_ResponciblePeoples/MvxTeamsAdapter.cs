/*
 * Supplies the team list's RecyclerView with rows. Each row is inflated from list_item_teams and
 * wrapped in a TeamHolder. Each holder gets its own binding context and the profile widget that
 * the adapter currently holds.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Teams_ResponciblePeoples
{
    public class MvxTeamsAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Read only when a row is created, so each new holder receives whatever value the property
        /// has at that moment, or null if it was never set.
        /// </summary>
        public FragmentUserProfileWidget vInfoUser { get; set; }

        public MvxTeamsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A separate binding context per row lets each recycled row bind to its own item while
            // sharing the adapter's inflater holder.
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // attachToRoot stays false because RecyclerView attaches item views itself.
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item_teams, parent, false);

            return new TeamHolder(parent.Context, itemView, itemBindingContext, vInfoUser);
        }
    }
}
