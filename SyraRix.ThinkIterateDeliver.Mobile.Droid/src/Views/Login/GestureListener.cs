using System;
using Android.Views;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Login
{
    /// <summary>
    /// Page navigation by swiping a SwipableWebView sideways: a fling to the right goes back a page and
    /// a fling to the left goes forward, when the web view has such a page.
    /// </summary>
    public class GestureListener : GestureDetector.SimpleOnGestureListener
    {
        private const int SwipeThreshold = 100;
        private const int SwipeVelocityThreshold = 100;

        private readonly SwipableWebView _webView;

        public GestureListener(SwipableWebView webView)
        {
            _webView = webView;
        }

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            if (e1 == null || e2 == null)
            {
                return false;
            }
            var diffX = e2.GetX() - e1.GetX();
            var diffY = e2.GetY() - e1.GetY();
            if (Math.Abs(diffX) < SwipeThreshold || Math.Abs(diffX) < Math.Abs(diffY) || Math.Abs(velocityX) < SwipeVelocityThreshold)
            {
                return false;
            }
            if (diffX > 0 && _webView.CanGoBack())
            {
                _webView.GoBack();
                return true;
            }
            if (diffX < 0 && _webView.CanGoForward())
            {
                _webView.GoForward();
                return true;
            }
            return false;
        }
    }
}
