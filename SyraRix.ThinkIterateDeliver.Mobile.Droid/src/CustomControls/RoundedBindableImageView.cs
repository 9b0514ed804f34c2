/*
 * An MvxCachedImageView that every constructor sets up to cache images in memory and on disk for a
 * day, fade them in, crop both images and placeholders to a circle, and resolve sources through
 * UrlWithPlaceHolderDataResolver. The user and avatar properties are only stored; this class does
 * not read them.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Cross;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class RoundedBindableImageView : MvxCachedImageView
    {
        private string _userId;
        public FragmentUserProfileWidget UserProfileWidget { get; set; }

        public bool IsCurrentUserAvatar { get; set; }

        public string UserId
        {
            get => _userId;
            set => _userId = value;
        }

        public bool FullSizeEnable { get; set; }

        public string AvatarOriginalUrl { get; set; }

        public RoundedBindableImageView(Context context) : base(context)
        {
            Init();
        }

        public RoundedBindableImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public RoundedBindableImageView(IntPtr javaReference, JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
            Init();
        }

        private void Init()
        {
            // CacheType.All keeps loaded images in both the memory and the disk cache.
            CacheType = CacheType.All;
            CacheDuration = TimeSpan.FromDays(1);
            FadeAnimationEnabled = true;
            // Placeholders get the circle crop too, so they match the loaded avatar.
            TransformPlaceholders = true;

            List<ITransformation> transformations = new List<ITransformation>()
            {
                new CircleTransformation(),
            };

            Transformations = transformations;

            // The resolver is built with the shared ImageService configuration.
            CustomDataResolver = new UrlWithPlaceHolderDataResolver(ImageService.Instance.Config);
        }
    }
}
