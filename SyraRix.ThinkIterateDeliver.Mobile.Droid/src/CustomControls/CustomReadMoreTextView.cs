/*
 * Subclasses ReadMoreTextView and sets fixed English captions for the collapse and expand labels
 * in every constructor, including the JNI one. The two overrides only pass their value on to the
 * base class.
 */
using Android.Content;
using Android.Util;
using Com.Borjabravo.Readmoretextview;
using System;
using Android.Runtime;
using Java.Lang;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class CustomReadMoreTextView : ReadMoreTextView
    {
        public CustomReadMoreTextView(Context p0) : base(p0)
        {
            SettrimText();
        }

        public CustomReadMoreTextView(Context p0, IAttributeSet p1) : base(p0, p1)
        {
            SettrimText();
        }

        protected CustomReadMoreTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            SettrimText();
        }

        public override void SetTrimExpandedText(ICharSequence p0)
        {
            base.SetTrimExpandedText(p0);
        }

        public override void SetTrimCollapsedText(ICharSequence p0)
        {
            base.SetTrimCollapsedText(p0);
        }

        /// <summary>
        /// Runs after base construction in each constructor, so the labels are set however the view
        /// is created.
        /// </summary>
        void SettrimText()
        {
            SetTrimCollapsedText("Show More");
            // The leading space keeps the label apart from the text it follows.
            SetTrimExpandedText(" Show Less");
        }
    }
}
