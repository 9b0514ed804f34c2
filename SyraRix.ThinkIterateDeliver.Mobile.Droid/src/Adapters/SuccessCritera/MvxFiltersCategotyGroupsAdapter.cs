/*
 * Adapter for category-group rows that inflates rv_item_categories_in_success_criterion and hands
 * its ParentContext to each MvxFilterCategotyGroupHolder it creates.
 */
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.SuccessCritera
{
	public class MvxFiltersCategotyGroupsAdapter : MvxRecyclerAdapter
	{
		public Android.App.Activity ParentContext { get; set; }

		public MvxFiltersCategotyGroupsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
		{ }

		public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
			var itemView = LayoutInflater
				.From(parent.Context)
				.Inflate(Resource.Layout.rv_item_categories_in_success_criterion, parent, false);
			// ParentContext is copied when each holder is created, so changing the adapter's
			// property later reaches only holders made afterwards.
			var view = new MvxFilterCategotyGroupHolder(parent.Context, itemView, bindingContext)
			{
				ParentContext = ParentContext
			};
			return view;
		}
	}
}
