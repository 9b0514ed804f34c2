/*
 * Binds one category list row: its group name and category name text views show the
 * CategoryGroupName and CategoryName of the CategoryBasicListItemModel that the row is bound to.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.ChallengeCategories
{
    public class MvxCategotyHolder : MvxRecyclerViewHolder
    {
        #region Constructors

        public MvxCategotyHolder(
            Context nativeContext,
            View itemView,
            IMvxAndroidBindingContext context) : base(itemView, context)
        {
            var tvCategotyGroupName = itemView.FindViewById<TextView>(Resource.Id.tvCategotyGroupName);
            var tvCategotyName = itemView.FindViewById<TextView>(Resource.Id.tvCategotyName);

            // Binding is deferred until the holder receives its DataContext, because RecyclerView
            // creates holders before any item is assigned to them.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxCategotyHolder, CategoryBasicListItemModel>();

                set.Bind(tvCategotyGroupName)
                    .For(v => v.Text)
                    .To(vm => vm.CategoryGroupName);

                set.Bind(tvCategotyName)
                    .For(v => v.Text)
                    .To(vm => vm.CategoryName);

                // None of the bindings in the set take effect until Apply runs.
                set.Apply();
            });
        }

        #endregion
    }
}
