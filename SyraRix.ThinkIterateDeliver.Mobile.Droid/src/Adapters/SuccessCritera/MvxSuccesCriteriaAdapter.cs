/*
 * Adapter for voting-criteria rows: every view type inflates rv_item_criteria_in_success_criterion
 * and is bound through a MvxSuccesCriteriaHolder.
 */
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.SuccessCritera
{
	public class MvxSuccesCriteriaAdapter : MvxRecyclerAdapter
	{
		public MvxSuccesCriteriaAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
		{
		}

		public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// A fresh binding context per holder lets each row carry its own
			// ChallengeVotingCriteria.
			var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
			var itemView = LayoutInflater
				.From(parent.Context)
				.Inflate(Resource.Layout.rv_item_criteria_in_success_criterion, parent, false);

			return new MvxSuccesCriteriaHolder(parent.Context, itemView, bindingContext);
		}
	}
}
