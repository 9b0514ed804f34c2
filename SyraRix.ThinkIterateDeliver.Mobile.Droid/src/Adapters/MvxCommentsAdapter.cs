/*
 * Supplies comment rows to a RecyclerView: each new row inflates the item_comment layout, gets its
 * own binding context built on the adapter's layout inflater holder, and is wrapped in an
 * MvxCommentHolder together with whatever vInfoUser holds at that moment.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class MvxCommentsAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Read only when a holder is created, so rows created before this is assigned are handed
        /// null instead of the widget.
        /// </summary>
        public FragmentUserProfileWidget vInfoUser { get; set; }

        public MvxCommentsAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_comment, parent, false);

            return new MvxCommentHolder(parent.Context, itemView, bindingContext, vInfoUser);
        }
    }
}
