/*
 * Creates the rows for the user activity selection list. Each row is inflated from
 * list_item_user_activity and given a fresh binding context. It is then wrapped in an
 * MvxUserActivityHolder, which binds the row and handles taps on it.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.UserActivitySelectionView
{
    public class UserActivityUnitsAdapter : MvxRecyclerAdapter
    {
        public UserActivityUnitsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own context, so recycled rows bind independently.
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.list_item_user_activity, parent, false);

            return new MvxUserActivityHolder(parent.Context, itemView, itemBindingContext);
        }
    }
}
