/*
 * Shows any bitmap it is given scaled to the view's current width, keeping the aspect ratio, and
 * sets the layout height to match. SetImageBitmap sends each non-null bitmap through ResizeBitmap,
 * and a null bitmap clears the image.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class AutoscalableBindableImageView : ImageView
    {
        public AutoscalableBindableImageView(Context context) : base(context)
        {
        }

        public AutoscalableBindableImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AutoscalableBindableImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public AutoscalableBindableImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected AutoscalableBindableImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void SetImageBitmap(Bitmap bm)
        {
            if (bm != null)
            {
                Bitmap scaled = ResizeBitmap(bm);
                base.SetImageBitmap(scaled);
            }
            else
            {
                base.SetImageBitmap(null);
            }
        }

        private Bitmap ResizeBitmap(Bitmap originalBitmapImage)
        {
            // Before layout the width is 0, so the bitmap is shown as it is and is not recycled.
            if (Width <= 0)
                return originalBitmapImage;

            // Example: a view 540 wide and a 1080x720 bitmap give a factor of 0.5, so the result
            // is 540x360.
            float factor = (float)Width / (float)originalBitmapImage.Width;

            int currentWidth = Width;
            int newHeight = (int)(originalBitmapImage.Height * factor);

            Bitmap result = Bitmap.CreateScaledBitmap(originalBitmapImage,
                currentWidth,
                newHeight, false);

            // The caller's bitmap is recycled once the scaled copy exists, so the caller must not
            // draw or reuse it afterwards.
            originalBitmapImage.Recycle();

            // The scaled height is written into the layout parameters so the view's height follows
            // the image.
            LayoutParameters.Height = newHeight;
            return result;
        }
    }
}
