/*
 * Inflates voting-criteria cards for a recycler list and pairs each with an
 * MvxVotingCriteriaHolder that gets its own binding context.
 */
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class MvxVotingAdapter : MvxRecyclerAdapter
    {
        public MvxVotingAdapter(IMvxAndroidBindingContext bindingContext)
            : base(bindingContext)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            // viewType is ignored, so every row uses this same card layout.
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_voting_criteria_card, parent, false);

            return new MvxVotingCriteriaHolder(parent.Context, view, bindingContext);
        }
    }
}
