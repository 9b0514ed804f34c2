/*
 * Copies each UserActivityBase value from the source into the UserActivityWidget's
 * UsersActivityInfo. Nothing flows back, because the class never reports a change.
 */
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings
{
    public class UserActivityWidgetDataTargetBinding : MvxTargetBinding
    {
        public const string Property = "UserActivityInfo";

        public UserActivityWidgetDataTargetBinding(UserActivityWidget personalAnalyticWidget) : base(personalAnalyticWidget)
        { 
        }

        /// <summary>
        /// Gives the target as a UserActivityWidget, or null for any other kind of target.
        /// </summary>
        protected UserActivityWidget PersonalAnalyticWidget => Target as UserActivityWidget;

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override System.Type TargetType => typeof(UserActivityBase);

        /// <summary>
        /// Skips the assignment when no widget is available. The value must be a UserActivityBase
        /// or null for the cast to succeed.
        /// </summary>
        public override void SetValue(object value)
        {
            if (PersonalAnalyticWidget == null)
            {
                return;
            }

            PersonalAnalyticWidget.UsersActivityInfo = (UserActivityBase)value;
        }
    }
}
