/*
 * Assigns the ChallengeAnalyticsCounts from the source to the PersonalAnalyticWidget's Statistics.
 * Nothing is passed back to the source, even though the default mode is two-way.
 */
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings
{
    public class PersonalAnalyticDataTargetBinding : MvxTargetBinding
    {
        public const string Property = "StatisticInfo";

        public PersonalAnalyticDataTargetBinding(PersonalAnalyticWidget personalAnalyticWidget) : base(personalAnalyticWidget)
        { 
        }

        protected PersonalAnalyticWidget PersonalAnalyticWidget => Target as PersonalAnalyticWidget;

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override System.Type TargetType => typeof(ChallengeAnalyticsCounts);

        /// <summary>
        /// Returns early if the target is missing or of another type. Otherwise the value must be a
        /// ChallengeAnalyticsCounts or null for the cast to succeed.
        /// </summary>
        public override void SetValue(object value)
        {
            if (PersonalAnalyticWidget == null)
            {
                return;
            }

            PersonalAnalyticWidget.Statistics = (ChallengeAnalyticsCounts)value;
        }
    }
}
