/*
 * A text view that, when tapped, shows a user profile popup or opens the user's full-size avatar,
 * using auto-properties the owner sets beforehand.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class ExtendedPopupTextView : TextView
    {
        private IImageFileService _imageService;
        public FragmentUserProfileWidget UserProfileWidget { get; set; }
        public string UserId { get; set; }
        public bool FullSizeEnable { get; set; }
        public string AvatarOriginalUrl { get; set; }
        /// <summary>
        /// Set to true in Init. When false, taps with a valid UserId do nothing.
        /// </summary>
        public bool ShouldShowPopupContent { get; set; }

        private const Int32 DefaultSideLength = 40;

        public ExtendedPopupTextView(Context context) : base(context)
        {
            Init();
        }

        public ExtendedPopupTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object; it still hooks up the click
        /// handler.
        /// </summary>
        public ExtendedPopupTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        private void Init()
        {
            this.Click += RoundedBindableImageView_Click;
            ShouldShowPopupContent = true;
        }

        private async void RoundedBindableImageView_Click(object sender, EventArgs e)
        {
            await ShowUserProfileInfo();
        }

        /// <summary>
        /// A blank UserId only logs. Otherwise, with FullSizeEnable false, the attached widget's
        /// popup opens, and row widgets receive this UserId first. Nothing happens if no widget is
        /// attached. With FullSizeEnable true, the full-size avatar opens instead.
        /// </summary>
        async Task ShowUserProfileInfo()
        {
            if (!string.IsNullOrEmpty(UserId))
            {
                if(ShouldShowPopupContent)
                {
                    if (!FullSizeEnable)
                    {
                        if (UserProfileWidget?.IsRow == true)
                        {
                            UserProfileWidget.UserId = UserId;
                        }

                        UserProfileWidget?.ShowPopup();
                    }
                    else
                        await ShowOriginalAvatar();
                }
            }
            else
            {
                Logger.Log("UserProfile --> UserId == null");
            }
        }

        /// <summary>
        /// Resolves the image service on each call rather than at construction, and does nothing
        /// without an AvatarOriginalUrl.
        /// </summary>
        public async Task ShowOriginalAvatar()
        {
            if (!string.IsNullOrEmpty(AvatarOriginalUrl))
            {
                _imageService = Mvx.IoCProvider.Resolve<IImageFileService>();
                await _imageService.OpenAvatarUserProfile(UserId, AvatarOriginalUrl);
            }
        }
    }
}
