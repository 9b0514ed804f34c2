/*
 * The camera preview surface (layout fragment_camera_view). Once SetAspectRatio is given the preview's
 * size, it measures itself to the largest size of that ratio that fits the space it is offered.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    [Register("SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls.AutoFitTextureView")]
    public class AutoFitTextureView : TextureView
    {
        /// <summary>
        /// Width part of the aspect ratio set by SetAspectRatio. While either part is 0, which is
        /// the default, OnMeasure keeps the size it is offered.
        /// </summary>
        private int _ratioWidth;
        private int _ratioHeight;

        public AutoFitTextureView(Context context) : this(context, null)
        {
        }

        public AutoFitTextureView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public AutoFitTextureView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Only the ratio of the two values matters. Passing zero for either one switches the
        /// fitting off again.
        /// </summary>
        public void SetAspectRatio(int width, int height)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Size cannot be negative.");
            }
            _ratioWidth = width;
            _ratioHeight = height;
            // Asks for a new measure pass, so OnMeasure applies the new ratio.
            RequestLayout();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            var width = MeasureSpec.GetSize(widthMeasureSpec);
            var height = MeasureSpec.GetSize(heightMeasureSpec);
            if (_ratioWidth == 0 || _ratioHeight == 0)
            {
                SetMeasuredDimension(width, height);
            }
            else if (width < height * _ratioWidth / _ratioHeight)
            {
                // Reached when the offered width is too narrow for the full height. For example,
                // 1080x1920 offered with a 4:3 ratio gives 1920*4/3 = 2560 > 1080, so the view
                // measures 1080 x 1080*3/4 = 810.
                SetMeasuredDimension(width, width * _ratioHeight / _ratioWidth);
            }
            else
            {
                // Here the height limits the size. For example, 1920x1080 offered with 4:3 gives
                // 1920 ≥ 1440, so the view measures 1440x1080. Integer division rounds down, so
                // neither side exceeds what was offered.
                SetMeasuredDimension(height * _ratioWidth / _ratioHeight, height);
            }
        }
    }
}
