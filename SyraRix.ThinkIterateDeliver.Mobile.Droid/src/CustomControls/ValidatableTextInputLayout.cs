/*
 * Subclasses TextInputLayout to add a HintTextAppearance property that can be read back and set,
 * for example from a binding. The setter stores the style resource id and applies it through
 * SetHintTextAppearance.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Google.Android.Material.TextField;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class ValidatableTextInputLayout : TextInputLayout
    {
        private int _hintTextAppearance;

        /// <summary>
        /// The getter returns the last value set through this property, or 0 before any set; an
        /// appearance set from XML or by calling SetHintTextAppearance directly is not reflected.
        /// </summary>
        public int HintTextAppearance
        {
            get => _hintTextAppearance;
            set
            {
                _hintTextAppearance = value;
                SetHintTextAppearance(value);
            }
        }

        public ValidatableTextInputLayout(Context context) : base(context)
        {
        }

        public ValidatableTextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ValidatableTextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ValidatableTextInputLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
