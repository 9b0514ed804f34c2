using System;
using Android.Views;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main
{
    /// <summary>
    /// Raises OnSwipeDown for a downward fling: one that moves further down than sideways, over at least
    /// SwipeThreshold pixels and faster than SwipeVelocityThreshold pixels a second.
    /// </summary>
    public class SwipeListener : GestureDetector.SimpleOnGestureListener
    {
        private const int SwipeThreshold = 100;
        private const int SwipeVelocityThreshold = 100;

        public event EventHandler OnSwipeDown;

        public override bool OnDown(MotionEvent e) => true;

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            if (e1 == null || e2 == null)
            {
                return false;
            }
            var diffY = e2.GetY() - e1.GetY();
            var diffX = e2.GetX() - e1.GetX();
            if (diffY > SwipeThreshold && Math.Abs(diffY) > Math.Abs(diffX) && Math.Abs(velocityY) > SwipeVelocityThreshold)
            {
                OnSwipeDown?.Invoke(this, EventArgs.Empty);
                return true;
            }
            return false;
        }
    }
}
