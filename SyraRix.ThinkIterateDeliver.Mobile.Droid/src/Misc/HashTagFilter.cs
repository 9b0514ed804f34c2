/*
 * An input filter for hashtag text. A whole insertion is rejected if it contains "@", "#" or any
 * whitespace, so pasting "foo bar" adds nothing at all, not just "foobar".
 */
using Android.Text;
using Java.Lang;
using System.Text.RegularExpressions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class HashTagFilter : Java.Lang.Object, IInputFilter
    {
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            if (Regex.IsMatch(source.ToString(), "[@#\\s]"))
            {
                return new String(string.Empty);
            }

            // Returning null tells Android to accept the original input unchanged.
            return null;
        }
    }
}
