/*
 * WebView subclass that passes each touch first to a GestureDetector built with a GestureListener
 * for this view.
 */
using Android.Content;
using Android.Views;
using Android.Webkit;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Login
{
    public class SwipableWebView : WebView
    {
        private Context context;
        private GestureDetector gd;

        public SwipableWebView(Context context) : base(context)
        {
            this.context = context;
            this.gd = new GestureDetector(context, new GestureListener(this));
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // The || short-circuits: when the detector consumes an event, the normal WebView
            // handling is skipped.
            return gd.OnTouchEvent(e) || base.OnTouchEvent(e);
        }
    }
}
