/*
 * Shows the rich text formatting bar while the editor has focus, and removes it from layout with
 * Gone when focus is lost.
 */
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class RichTextEditorOnFocusCahngeListener : Throwable, View.IOnFocusChangeListener
    {
        private LinearLayout _richTextFormatter;

        public RichTextEditorOnFocusCahngeListener(LinearLayout richTextFormatter)
        {
            _richTextFormatter = richTextFormatter;
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
            _richTextFormatter.Visibility = hasFocus ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
