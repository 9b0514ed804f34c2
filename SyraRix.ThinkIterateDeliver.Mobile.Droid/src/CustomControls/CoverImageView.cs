/*
 * Sets up an AppImageView for cover images; every constructor calls Init, which applies the
 * FFImageLoading settings.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using FFImageLoading.Cache;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class CoverImageView : AppImageView
    {
        public CoverImageView(Context context) : base(context)
        {
            Init();
        }
        public CoverImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }
        public CoverImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        private void Init()
        {
            // Loaded images are cached on disk for one day and fade in when shown, and
            // placeholders go through the same transformations as the image.
            this.CacheType = CacheType.Disk;
            this.CacheDuration = TimeSpan.FromDays(1);
            this.FadeAnimationEnabled = true;
            this.TransformPlaceholders = true;
            this.CustomDataResolver = new UrlWithPlaceHolderDataResolver(FFImageLoading.ImageService.Instance.Config);
        }
    }
}
