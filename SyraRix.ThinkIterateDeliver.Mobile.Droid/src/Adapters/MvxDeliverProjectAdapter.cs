/*
 * Creates each project row of a RecyclerView from list_item_project_commits and wraps it in an
 * MvxDeliverProjectHolder. Every holder gets a new binding context, while all of them share the
 * one DeliverViewModel passed to the adapter.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Deliver;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class MvxDeliverProjectAdapter : MvxRecyclerAdapter
    {
        private DeliverViewModel _viewModel;

        public MvxDeliverProjectAdapter(IMvxAndroidBindingContext bindingContext, DeliverViewModel viewModel) : base(bindingContext)
        {
            _viewModel = viewModel;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context, built from the parent's context and the
            // adapter's inflater holder, so rows bind independently.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // attachToRoot is false because RecyclerView adds the row view itself.
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item_project_commits, parent, false);
            return new MvxDeliverProjectHolder(parent.Context, view, bindingContext, _viewModel);
        }
    }
}
