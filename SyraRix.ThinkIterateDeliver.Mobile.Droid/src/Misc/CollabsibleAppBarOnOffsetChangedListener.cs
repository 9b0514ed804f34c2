/*
 * Fades a toolbar's back arrow in as an AppBarLayout collapses, and reports each offset change
 * through OnExpandedChanged. The drawable is loaded once from the resource id and reused on every
 * callback.
 */
using Android.App;
using Android.Graphics.Drawables;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using Google.Android.Material.AppBar;
using Java.Lang;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class CollabsibleAppBarOnOffsetChangedListener : Throwable, AppBarLayout.IOnOffsetChangedListener
    {
        public Action<bool> OnExpandedChanged;
        private Activity _activity;
        private Toolbar _toolbar;
        private int _resource;
        private Drawable _backArrow;

        public CollabsibleAppBarOnOffsetChangedListener(Activity activity, Toolbar toolbar, int resource)
        {
            _activity = activity;
            _resource = resource;
            _toolbar = toolbar;
            _backArrow = ContextCompat.GetDrawable(_activity, _resource);
        }

        public void OnOffsetChanged(AppBarLayout appBarLayout, int verticalOffset)
        {
            // verticalOffset is 0 when the bar is fully expanded and negative as it collapses, so
            // true is passed whenever the bar has moved from fully expanded.
            OnExpandedChanged?.Invoke(verticalOffset != 0);

            var offset = System.Math.Abs(verticalOffset);

            if (_activity != null)
            {
                // Alpha follows the scrolled distance and is capped at the drawable maximum of
                // 255. For example, an offset of -100 gives alpha 100, and -400 gives 255.
                _backArrow.SetAlpha(offset > 255 ? 255 : offset);
                _toolbar.NavigationIcon = _backArrow;
            }
        }
    }
}
