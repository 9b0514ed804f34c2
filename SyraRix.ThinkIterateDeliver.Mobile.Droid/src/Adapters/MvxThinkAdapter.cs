/*
 * Supplies rows for the think list: each new row inflates item_think, gets a fresh binding context
 * on the adapter's layout inflater holder, and is built as an MvxThinkHolder that receives the
 * ThinkViewModel given to the constructor.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class MvxThinkAdapter : MvxRecyclerAdapter
    {
        private ThinkViewModel _viewModel;

        public MvxThinkAdapter(IMvxAndroidBindingContext bindingContext, ThinkViewModel viewModel) : base(bindingContext)
        {
            _viewModel = viewModel;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // attachToRoot is false because RecyclerView attaches the view itself; passing parent
            // still lets the layout's params resolve against it.
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_think, parent, false);

            return new MvxThinkHolder(parent.Context, itemView, bindingContext, _viewModel);
        }
    }
}
