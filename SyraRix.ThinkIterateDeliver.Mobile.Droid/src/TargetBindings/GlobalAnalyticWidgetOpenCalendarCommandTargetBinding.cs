/*
 * Hands the source's ICommand to the GlobalAnalyticWidget's OpenCalendarCommand. Values flow only
 * from the source to the widget, because nothing is ever reported back.
 */
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings
{
    public class GlobalAnalyticWidgetOpenCalendarCommandTargetBinding : MvxTargetBinding
    {
        public const string Property = "GlobalStatisticOpenCalendarCommand";

        public GlobalAnalyticWidgetOpenCalendarCommandTargetBinding(GlobalAnalyticWidget globalAnalyticWidget) : base(globalAnalyticWidget)
        { 
        }

        protected GlobalAnalyticWidget GlobalAnalyticWidget => Target as GlobalAnalyticWidget;

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override System.Type TargetType => typeof(ICommand);

        /// <summary>
        /// Does nothing when the target is not a GlobalAnalyticWidget. A null value is assigned as
        /// is, and any value that is not an ICommand makes the cast throw.
        /// </summary>
        public override void SetValue(object value)
        {
            if (GlobalAnalyticWidget == null)
            {
                return;
            }

            GlobalAnalyticWidget.OpenCalendarCommand = (ICommand)value;
        }
    }
}
