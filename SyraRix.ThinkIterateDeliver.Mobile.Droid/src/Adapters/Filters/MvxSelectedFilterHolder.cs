/*
 * Binds one selected-filter row to a GenericFilter: the label shows FilterName, and the delete
 * button's Click runs the model's DeleteSelectedFilter command, so the holder holds no click logic
 * of its own.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Filters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Filters
{
	public class MvxSelectedFilterHolder : MvxRecyclerViewHolder
	{
		public MvxSelectedFilterHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
		{
			var tvFilterName = itemView.FindViewById<TextView>(Resource.Id.tvFilterName);
			var btnDeleteSelectedFilter = itemView.FindViewById<ImageButton>(Resource.Id.btnDeleteSelectedFilter);

			// The bindings are registered here and applied only once the holder's data context is
			// set.
			this.DelayBind(() =>
			{
				var set = this.CreateBindingSet<MvxSelectedFilterHolder, GenericFilter>();

				set.Bind(tvFilterName).For(v => v.Text).To(vm => vm.FilterName);
				set.Bind(btnDeleteSelectedFilter).For("Click").To(vm => vm.DeleteSelectedFilter);

				set.Apply();
			});
		}
	}
}
