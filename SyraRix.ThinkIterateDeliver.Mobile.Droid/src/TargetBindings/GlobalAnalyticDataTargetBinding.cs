/*
 * Copies each list of CombinedStatistic from the source into the GlobalAnalyticWidget's
 * Statistics. No change is ever sent back, because the class never calls FireValueChanged.
 */
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings
{
    public class GlobalAnalyticDataTargetBinding : MvxTargetBinding
    {
        public const string Property = "GlobalStatisticInfo";

        public GlobalAnalyticDataTargetBinding(GlobalAnalyticWidget globalAnalyticWidget) : base(globalAnalyticWidget)
        { 
        }

        protected GlobalAnalyticWidget GlobalAnalyticWidget => Target as GlobalAnalyticWidget;

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override System.Type TargetType => typeof(List<CombinedStatistic>);

        /// <summary>
        /// Skips the assignment when the target is missing or is not a GlobalAnalyticWidget. A null
        /// value passes the cast and is assigned as null.
        /// </summary>
        public override void SetValue(object value)
        {
            if (GlobalAnalyticWidget == null)
            {
                return;
            }

            GlobalAnalyticWidget.Statistics = (List<CombinedStatistic>)value;
        }
    }
}
