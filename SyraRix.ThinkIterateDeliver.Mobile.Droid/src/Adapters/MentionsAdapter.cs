/*
 * Recycler adapter for the mention list that builds each row from the mention_item layout and
 * wires the row's tap event to the owning MentionsView, so selecting a row reaches that view's
 * UserSelected handler.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class MentionsAdapter : MvxRecyclerAdapter
    {
        MentionsView _view;

        public MentionsAdapter(IMvxAndroidBindingContext bindingContext, MentionsView view) : base(bindingContext)
        {
            _view = view;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context on the parent's context, so its bindings
            // stay separate from other rows.
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            // Passing false leaves attaching the row to the RecyclerView.
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.mention_item, parent, false);
            var itemHolder = new MentionHolder(parent.Context, itemView, context);
            itemHolder.OnItemSelected += _view.UserSelected;
            return itemHolder;
        }
    }
}
