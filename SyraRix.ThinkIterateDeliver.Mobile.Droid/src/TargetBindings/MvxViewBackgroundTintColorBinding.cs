/*
 * Sets a View's background from a bound drawable resource id. Setup registers it for the
 * View.Background property.
 */
using System.Reflection;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.Target;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings
{
    public class MvxViewBackgroundTintColorBinding : MvxPropertyInfoTargetBinding<View>
    {
        public static string PropertyName = nameof(View.Background);

        /// <summary>
        /// One-way only, so the view never pushes a background back to the view model.
        /// </summary>
        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public MvxViewBackgroundTintColorBinding(object target, PropertyInfo targetPropertyInfo) : base(target, targetPropertyInfo)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            var layout = target as View;

            // The bound value must be a boxed int resource id. Null or 0 means no resource and
            // clears the background to transparent, while any other id is loaded with
            // SetBackgroundResource.
            if (value == null || (int)value == 0)
            {
                layout.SetBackgroundColor(Color.Transparent);
            }
            else
            {
                layout.SetBackgroundResource((int)value);
            }
        }
    }
}
