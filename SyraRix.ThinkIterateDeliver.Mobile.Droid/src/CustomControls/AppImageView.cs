/*
 * An image view built on MvxCachedImageView that, whichever constructor runs, turns on fade-in
 * animation and placeholder transformation and installs a UrlWithPlaceHolderDataResolver made from
 * the shared ImageService configuration. Setting IsCacheEnabled to true switches loading to a disk
 * cache kept for one day. The overridden image and loading hooks pass straight through to the base
 * class.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Runtime;
using Android.Util;
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Cross;
using FFImageLoading.Work;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class AppImageView : MvxCachedImageView
    {
        private bool _isCacheEnabled;

        /// <summary>
        /// Setting true also sets CacheType to Disk and CacheDuration to one day; setting false
        /// only stores the flag and leaves the cache type and duration as they were.
        /// </summary>
        public bool IsCacheEnabled
        {
            get { return _isCacheEnabled; }
            set
            {
                _isCacheEnabled = value;
                if (value)
                {
                    CacheType = CacheType.Disk;
                    CacheDuration = TimeSpan.FromDays(1);
                }
            }
        }

        public AppImageView(Context context)
            : base(context)
        {
            Init();
        }

        public AppImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Init();
        }

        public AppImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        /// <summary>
        /// Shared by every constructor, including the JNI handle one, so views created from code,
        /// from XML or re-wrapped from Java all get the same fade, placeholder and resolver
        /// settings.
        /// </summary>
        private void Init()
        {
            if (IsCacheEnabled)
            {
                CacheType = CacheType.Disk;
                CacheDuration = TimeSpan.FromDays(1);
            }

            FadeAnimationEnabled = true;
            TransformPlaceholders = true;
            // The resolver takes the global ImageService configuration, so changes to that
            // configuration made before construction carry into this view.
            CustomDataResolver = new UrlWithPlaceHolderDataResolver(ImageService.Instance.Config);
        }

        public override void SetImageURI(Android.Net.Uri uri)
        {
            base.SetImageURI(uri);
        }

        protected override ImageSourceBinding GetImageSourceBinding(string imagePath, Func<System.Threading.CancellationToken, System.Threading.Tasks.Task<System.IO.Stream>> imageStream)
        {
            return base.GetImageSourceBinding(imagePath, imageStream);
        }

        public override void SetImageBitmap(Bitmap bm)
        {
            base.SetImageBitmap(bm);
        }

        protected override void SetupOnBeforeImageLoading(TaskParameter imageLoader)
        {
            base.SetupOnBeforeImageLoading(imageLoader);
        }
    }
}
