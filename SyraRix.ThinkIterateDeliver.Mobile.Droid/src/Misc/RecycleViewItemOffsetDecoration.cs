/*
 * Even spacing between the items of a list or grid of spanCount columns. spacing is in dp. With
 * includeEdge the outer edges get the spacing too; without it only the gaps between items do.
 */
using Android.Graphics;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    public class RecycleViewItemOffsetDecoration : RecyclerView.ItemDecoration
    {
        private readonly int _spanCount;
        private readonly int _spacing;
        private readonly bool _includeEdge;

        public RecycleViewItemOffsetDecoration(int spanCount, int spacing, bool includeEdge = true)
        {
            _spanCount = spanCount;
            _spacing = spacing;
            _includeEdge = includeEdge;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            var position = parent.GetChildAdapterPosition(view);
            if (position < 0)
            {
                return;
            }
            var spacing = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, _spacing, view.Context.Resources.DisplayMetrics);
            var column = position % _spanCount;
            if (_includeEdge)
            {
                outRect.Left = spacing - column * spacing / _spanCount;
                outRect.Right = (column + 1) * spacing / _spanCount;
                outRect.Top = position < _spanCount ? spacing : 0;
                outRect.Bottom = spacing;
            }
            else
            {
                outRect.Left = column * spacing / _spanCount;
                outRect.Right = spacing - (column + 1) * spacing / _spanCount;
                outRect.Top = position >= _spanCount ? spacing : 0;
            }
        }
    }
}
