/*
 * Recycler adapter for selected filters that inflates rv_item_selected_filter for every view type
 * and wraps it in a MvxSelectedFilterHolder.
 */
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Filters
{
	public class MvxSelectedFiltersAdapter : MvxRecyclerAdapter
	{
		public MvxSelectedFiltersAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
		{ }

		public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// A new binding context for each holder, built from the adapter's inflater holder,
			// gives every row its own data context.
			var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
			var itemView = LayoutInflater
				.From(parent.Context)
				.Inflate(Resource.Layout.rv_item_selected_filter, parent, false);

			var view = new MvxSelectedFilterHolder(parent.Context, itemView, bindingContext);
			return view;
		}
	}
}
