/*
 * The shared base type of MentionSpan and HashTagSpan. It adds nothing to ForegroundColorSpan.
 */
using Android.Graphics;
using Android.Text.Style;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class BaseForegroundColorSpan : ForegroundColorSpan
    {
        public BaseForegroundColorSpan(Color color) : base(color)
        {
        }
    }
}
