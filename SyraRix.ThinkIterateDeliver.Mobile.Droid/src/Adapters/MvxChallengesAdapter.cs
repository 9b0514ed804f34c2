/*
 * Builds the rows of a RecyclerView list, inflating the item_my_challenges layout and wrapping it
 * in an MvxChallengeHolder that also receives the profile widget.
 */
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class MvxChallengesAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Holders get this value when they are created, so assign it before rows are built.
        /// </summary>
        public FragmentUserProfileWidget vInfoUser { get; set; }

        public MvxChallengesAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context, sharing the adapter's inflater holder.
            var vBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            // With attachToRoot false, RecyclerView attaches the row itself. viewType is ignored,
            // so every row uses this layout.
            var itemBindingView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_my_challenges,
                                                                              parent, false);

            return new MvxChallengeHolder(parent.Context, itemBindingView, vBindingContext, vInfoUser);
        }
    }
}
