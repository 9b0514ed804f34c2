/*
 * Binds one draft-challenge row of a recycler list to a ThinkItemCellViewModel. The name text and
 * the info button are wired once the row's data context arrives. A tap on the row runs the
 * publish-selection command, and a long press opens the same detail popup as the info button.
 */
using System;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.DraftIdeas
{
	public class MvxChallengeForDraftHolder : MvxRecyclerViewHolder
	{
		public MvxChallengeForDraftHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
		{
			var tvName = itemView.FindViewById<TextView>(Resource.Id.tvName);
			var ibInfo = itemView.FindViewById<ImageButton>(Resource.Id.ibInfo);

			// DelayBind defers building the binding set until the holder receives its data
			// context, so each recycled row binds to its own item.
			this.DelayBind(() =>
			{
				var set = this.CreateBindingSet<MvxChallengeForDraftHolder, ThinkItemCellViewModel>();

				set.Bind(tvName).For(i => i.Text).To(vm => vm.Name);
				set.Bind(ibInfo).For("Click").To(vm => vm.OpenDraftChallengeDetailPopup);

				set.Apply();
			});
		}

		protected override void OnItemViewClick(object sender, EventArgs e)
		{
			// The base click handling runs first, then the view model command runs with a null
			// parameter; the null-conditional skips it when no command is set.
			base.OnItemViewClick(sender, e);

			(DataContext as ThinkItemCellViewModel).DraftIdeaChallengeToPublishSelectedCommand?.Execute(null);
		}

		protected override void OnItemViewLongClick(object sender, EventArgs e)
		{
			base.OnItemViewLongClick(sender, e);

			(DataContext as ThinkItemCellViewModel).OpenDraftChallengeDetailPopup?.Execute(null);
		}
	}
}
