/*
 * Drives paging and a hideable view from one RecyclerView scroll listener. OnScrolled compares how
 * far the list has scrolled with the adapter's item count, and runs LoadMoreCommand once the last
 * item is on screen. It also raises OnScrolledDownHideKeyboard when the content moves down.
 * OnScrollStateChanged slides the optional view off screen while the user drags, and brings it
 * back when scrolling stops.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class LoadMoreOnScrollListener : RecyclerView.OnScrollListener
    {
        private View _hidableView;

        /// <summary>
        /// The layout manager must be the one attached to the observed RecyclerView, since
        /// OnScrolled reads the first visible position from it.
        /// </summary>
        public LoadMoreOnScrollListener(LinearLayoutManager layoutManager, View hidableView = null)
        {
            LayoutManager = layoutManager;
            _hidableView = hidableView;
        }

        private LinearLayoutManager LayoutManager;

        public ICommand LoadMoreCommand { get; set; }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            // Example: 20 items, first visible position 12 and 8 attached children gives nextIndex
            // 20, which is at least 20, so the command runs.
            var totalItemCount = recyclerView.GetAdapter().ItemCount;
            int pastVisibleItems = LayoutManager.FindFirstVisibleItemPosition();

            int nextIndex = recyclerView.ChildCount + pastVisibleItems;

            // The check runs on every scroll callback, so the command runs again each time the
            // list moves while the end is reached, not just once.
            if (nextIndex >= totalItemCount)
            {
                LoadMoreCommand?.Execute(null);
            }

            // A positive dy means the content scrolled toward later items.
            if (dy > 0)
            {
                OnScrolledDownHideKeyboard?.Invoke();
            }
        }

        public event Action OnScrolledDownHideKeyboard;

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);

            // Only Idle and Dragging are handled, so during Settling the view stays wherever its
            // last animation left it.
            if (_hidableView != null)
            {
                if (newState == RecyclerView.ScrollStateIdle)
                {
                    _hidableView.Animate().TranslationY(0);
                }
                else if (newState == RecyclerView.ScrollStateDragging)
                {
                    // The view moves 500 pixels down, which is not tied to its height.
                    _hidableView.Animate().TranslationY(500);
                }
            }
        }
    }
}
