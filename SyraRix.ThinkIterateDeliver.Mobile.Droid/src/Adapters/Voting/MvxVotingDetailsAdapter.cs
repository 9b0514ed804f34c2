/*
 * Lists voting criteria results in a RecyclerView, inflating one
 * detail_criteria_vote_item_template row per criterion with its own binding context. The holder
 * binds a ChallengeVotingCriteria's name, rounded weight, your score and general score straight to
 * text views. It routes IsRequired and CriteriaType through its own properties, whose setters
 * change the row: IsRequired shows or hides the required-option container, and CriteriaTypes picks
 * the type icon. The views those setters touch are looked up in the constructor, before any
 * binding can fire.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using static Android.Views.ViewGroup;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Voting
{
    public class MvxVotingDetailsAdapter : MvxRecyclerAdapter
    {
        public MvxVotingDetailsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(
            ViewGroup parent, int viewType)
        {
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            var view = LayoutInflater
                .From(parent.Context)
                .Inflate(Resource.Layout.detail_criteria_vote_item_template, parent, false);

            return new MvxVoteDetailHolder(parent.Context, view, context);
        }

    }

    public class MvxVoteDetailHolder : MvxRecyclerViewHolder
    {
        /// <summary>
        /// Kept as fields, unlike the text views, because the property setters reach them after
        /// construction.
        /// </summary>
        private ImageView ivCriteriaType;
        private LinearLayout llRequairedOptionContainer;

        private bool _isRequired;
        /// <summary>
        /// Bound target: each value from the model goes through the setter, which refreshes the
        /// container's visibility straight away.
        /// </summary>
        public bool IsRequired
        {
            get { return _isRequired; }
            set
            {
                _isRequired = value;
                UpdateBindings();
            }
        }

        private VotingCriteriaTypes _criteriaTypes;
        /// <summary>
        /// Bound target: the setter swaps the icon whenever the model's CriteriaType arrives or
        /// changes.
        /// </summary>
        public VotingCriteriaTypes CriteriaTypes
        {
            get { return _criteriaTypes; }
            set
            {
                _criteriaTypes = value;
                UpdateLayout(_criteriaTypes);
            }
        }

        public MvxVoteDetailHolder(
            Android.Content.Context nativeContext,
            View itemView,
            IMvxAndroidBindingContext context) : base(itemView, context)
        {
            ivCriteriaType = itemView.FindViewById<ImageView>(Resource.Id.iv_criteria_type);
            var tvCriteriaName = itemView.FindViewById<TextView>(Resource.Id.tv_criteria_title);
            var tvWeightValue = itemView.FindViewById<TextView>(Resource.Id.tv_weight_value);
            llRequairedOptionContainer = itemView.FindViewById<LinearLayout>(Resource.Id.ll_requairedOption_container);
            var tvYourScoreValue = itemView.FindViewById<TextView>(Resource.Id.tv_your_score_value);
            var tvGeneralResultValue = itemView.FindViewById<TextView>(Resource.Id.tv_general_result_value);

            // The set is applied only once a data context is assigned, so the first setter calls
            // come after ivCriteriaType and llRequairedOptionContainer are set.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxVoteDetailHolder, ChallengeVotingCriteria>();

                // Without For, each of these bindings uses the text view's default target
                // property, which is its text.
                set.Bind(tvCriteriaName).To(m => m.Name);
                set.Bind(tvWeightValue).To(m => m.WeightRounded);
                // Binding to this rather than to a view lets the holder's setter decide how the
                // flag is shown.
                set.Bind(this).For(i => i.IsRequired).To(m => m.IsRequired);
                set.Bind(tvYourScoreValue).To(m => m.YourScore);
                set.Bind(tvGeneralResultValue).To(m => m.GeneralScore);
                set.Bind(this).For(i => i.CriteriaTypes).To(vm => vm.CriteriaType);

                set.Apply();
            });
        }

        private void UpdateLayout(VotingCriteriaTypes _criteriaTypes)
        {
            // Maps each criteria type to an icon; for example, Rating sets ic_star and Text sets
            // ic_text.
            switch (_criteriaTypes)
            {
                case VotingCriteriaTypes.Boolean:
                    ivCriteriaType.SetImageResource(Resource.Drawable.ic_radio);
                    break;
                case VotingCriteriaTypes.Checkbox:
                    ivCriteriaType.SetImageResource(Resource.Drawable.ic_check);
                    break;
                case VotingCriteriaTypes.MultipleOptions:
                    ivCriteriaType.SetImageResource(Resource.Drawable.ic_table);
                    break;
                case VotingCriteriaTypes.Rating:
                    ivCriteriaType.SetImageResource(Resource.Drawable.ic_star);
                    break;
                case VotingCriteriaTypes.Text:
                    ivCriteriaType.SetImageResource(Resource.Drawable.ic_text);
                    break;
                // Any other value leaves whatever image the view already shows.
                default:
                    break;
            }
        }

        private void UpdateBindings()
        {
            // Gone rather than Invisible, so the container takes no space when the criterion is
            // not required.
            llRequairedOptionContainer.Visibility = IsRequired ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
