/*
 * Shows one ChallengeVotingCriteria row. The name is bound through
 * SentenceCapitalizationConverter. The criteria type is bound onto the holder's own CriteriaTypes
 * property, whose setter swaps the icon drawable. Binding to the holder instead of the ImageView
 * lets a plain enum pick the image without a converter.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.SuccessCritera
{
	public class MvxSuccesCriteriaHolder : MvxRecyclerViewHolder
	{
		private readonly ImageView ivCriteriaType;

		private VotingCriteriaTypes _criteriaTypes;
		/// <summary>
		/// The binding pushes the view model's CriteriaType here, and the setter redraws the icon
		/// on every assignment, even when the value is unchanged.
		/// </summary>
		public VotingCriteriaTypes CriteriaTypes
		{
			get => _criteriaTypes;
			set
			{
				_criteriaTypes = value;

				UpdateLayout(_criteriaTypes);
			}
		}

		public MvxSuccesCriteriaHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
		{
			var tvCriteriaName = itemView.FindViewById<TextView>(Resource.Id.tvCriteriaName);
			ivCriteriaType = itemView.FindViewById<ImageView>(Resource.Id.ivCriteriaType);

			this.DelayBind(() =>
			{
				var set = this.CreateBindingSet<MvxSuccesCriteriaHolder, ChallengeVotingCriteria>();

				set.Bind(tvCriteriaName).For(v => v.Text).To(vm => vm.Name).WithConversion(new SentenceCapitalizationConverter());
				set.Bind(this).For(v => v.CriteriaTypes).To(vm => vm.CriteriaType);

				set.Apply();
			});
		}

		/// <summary>
		/// Each listed type maps to one drawable; for example, Impact sets drop and Support sets
		/// ic_lamp. Unknown and any unlisted value leave whatever image the view already shows.
		/// </summary>
		private void UpdateLayout(VotingCriteriaTypes _criteriaTypes)
		{
			switch (_criteriaTypes)
			{
				case VotingCriteriaTypes.Unknown:
					break;
				case VotingCriteriaTypes.Relevance:
					ivCriteriaType.SetImageResource(Resource.Drawable.flag);
					break;
				case VotingCriteriaTypes.Impact:
					ivCriteriaType.SetImageResource(Resource.Drawable.drop);
					break;
				case VotingCriteriaTypes.Feasability:
					ivCriteriaType.SetImageResource(Resource.Drawable.star);
					break;
				case VotingCriteriaTypes.Originility:
					ivCriteriaType.SetImageResource(Resource.Drawable.ic_globe);
					break;
				case VotingCriteriaTypes.Support:
					ivCriteriaType.SetImageResource(Resource.Drawable.ic_lamp);
					break;
				default:
					break;
			}
		}
	}
}
