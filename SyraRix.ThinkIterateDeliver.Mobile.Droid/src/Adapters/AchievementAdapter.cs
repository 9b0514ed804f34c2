/*
 * Supplies rows for an MvvmCross-bound RecyclerView: each new row inflates item_achievement
 * without attaching it to the parent, gets a fresh binding context that shares this adapter's
 * layout inflater holder, and is wrapped in an AchievementHolder.
 */
using Android.Views;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class AchievementAdapter : MvxRecyclerAdapter
    {
        public AchievementAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            MvxAndroidBindingContext bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_achievement, parent, false);

            return new AchievementHolder(view, bindingContext, parent);
        }
    }
}
