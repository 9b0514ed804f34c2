/*
 * A LinearLayoutManager that reports no support for predictive item animations. RecyclerView
 * therefore skips the pre-layout pass those animations need, and animates adapter changes in the
 * simpler way. The constructors only pass their arguments through to the base class.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.RecyclerView.Widget;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class CustomLinearLayoutManager : LinearLayoutManager
    {
        public CustomLinearLayoutManager(Context context) : base(context)
        {

        }

        public CustomLinearLayoutManager(Context context, int orientation, bool reverseLayout) : base(context, orientation, reverseLayout)
        {

        }

        public CustomLinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {

        }

        /// <summary>
        /// Xamarin uses this handle constructor when it wraps an instance created on the Java side.
        /// </summary>
        protected CustomLinearLayoutManager(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override bool SupportsPredictiveItemAnimations()
        {
            return false;
        }
    }
}
