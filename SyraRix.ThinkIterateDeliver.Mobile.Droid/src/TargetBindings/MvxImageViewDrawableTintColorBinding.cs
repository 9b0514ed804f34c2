/*
 * Tints an ImageView by applying a bound Android Color as its color filter. Setup registers it for
 * the ColorFilter property.
 */
using System.Reflection;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Platforms.Android.Binding.Target;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings
{
    public class MvxImageViewDrawableTintColorBinding : MvxPropertyInfoTargetBinding<ImageView>
    {
        public static string PropertyName = nameof(ImageView.ColorFilter);

        public override MvvmCross.Binding.MvxBindingMode DefaultMode => MvvmCross.Binding.MvxBindingMode.OneWay;

        public MvxImageViewDrawableTintColorBinding(object target, PropertyInfo targetPropertyInfo) : base(target, targetPropertyInfo)
        {
        }

        protected override void SetValueImpl(object target, object value)
        {
            var layout = target as ImageView;

            // A null value leaves whatever filter is already set. Otherwise SrcAtop paints the
            // color only over the image's opaque pixels, so the image keeps its shape.
            if (value != null)
            {
                layout.SetColorFilter(((Android.Graphics.Color)value), PorterDuff.Mode.SrcAtop);
            }
        }
    }
}
