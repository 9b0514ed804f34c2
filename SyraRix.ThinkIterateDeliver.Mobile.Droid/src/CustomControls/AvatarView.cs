/*
 * Shows a user's avatar as either a rounded image or text initials, copying its bindable
 * properties into the inner image view and the initials label. Each setter raises PropertyChanged
 * only when the value differs. OnPropertyChanged then pushes the new value, chosen by property
 * name, into ivAvatar or tvInitials. A click takes the id from UserProfile, else from UserId, and
 * opens a profile popup, an edit action sheet for the current user, or the full-size avatar.
 * InvalidateAvatar re-applies all state at once. SetImageBitmap shows a bitmap, then either loads
 * a profile or points ImagePath at the stored avatar file.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using MvvmCross;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading.Transformations;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using Android.Graphics;
using Android.Graphics.Drawables;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using FFImageLoading;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class AvatarView : RelativeLayout, INotifyPropertyChanged
    {
        private RoundedBindableImageView _ffAvatarImage;
        public RoundedBindableImageView FFAvatarImage
        {
            get { return _ffAvatarImage; }
            set
            {
                if (_ffAvatarImage != value)
                {
                    _ffAvatarImage = value;
                    OnPropertyChanged("FFAvatarImage");
                }
            }
        }

        private FragmentUserProfileWidget _userProfileWidget;
        public FragmentUserProfileWidget UserProfileWidget
        {
            get { return _userProfileWidget; }
            set
            {
                if (_userProfileWidget != value)
                {
                    _userProfileWidget = value;
                    OnPropertyChanged("UserProfileWidget");
                }
            }
        }

        private double _downsampleWidth;
        /// <summary>
        /// Forwarded to the inner image's downsample width. Until this is assigned, the inner view
        /// keeps the 200 set in InflateLayout. InvalidateAvatar copies this field as it is,
        /// including 0 when it was never assigned.
        /// </summary>
        public double DownsampleWidth
        {
            get { return _downsampleWidth; }
            set
            {
                if (_downsampleWidth != value)
                {
                    _downsampleWidth = value;
                    OnPropertyChanged("DownsampleWidth");
                }
            }
        }

        private bool _fullSizeEnable = false;
        /// <summary>
        /// When false and a UserProfileWidget is set, a click opens the profile popup. When true,
        /// clicks skip the popup and go to the action sheet or the full-size avatar.
        /// </summary>
        public bool FullSizeEnable
        {
            get { return _fullSizeEnable; }
            set
            {
                if (_fullSizeEnable != value)
                {
                    _fullSizeEnable = value;
                    OnPropertyChanged("FullSizeEnable");
                }
            }
        }

        private string _avatarOriginalUrl;
        /// <summary>
        /// Source for the full-size view. ShowOriginalAvatar does nothing while this is null or
        /// empty, and the action sheet offers "View Photo" only when it is present.
        /// </summary>
        public string AvatarOriginalUrl
        {
            get { return _avatarOriginalUrl; }
            set
            {
                if (_avatarOriginalUrl != value)
                {
                    _avatarOriginalUrl = value;
                    OnPropertyChanged("AvatarOriginalUrl");
                }
            }
        }

        private bool _isCurrentUserAvatar = false;
        /// <summary>
        /// Marks the avatar as the current user's. A click then opens the edit action sheet instead
        /// of the full-size image, unless the popup path applies first. SetImageBitmap also fetches
        /// the profile when none is set.
        /// </summary>
        public bool IsCurrentUserAvatar
        {
            get { return _isCurrentUserAvatar; }
            set
            {
                if (_isCurrentUserAvatar != value)
                {
                    _isCurrentUserAvatar = value;
                    OnPropertyChanged("IsCurrentUserAvatar");
                }
            }
        }

        private int _textSize;
        /// <summary>
        /// Font size for the initials. The default of 0 falls back to DEFAULT_FONT_SIZE, which is
        /// 12.
        /// </summary>
        public int TextSize
        {
            get { return _textSize; }
            set
            {
                if (_textSize != value)
                {
                    _textSize = value;
                    OnPropertyChanged("TextSize");
                }
            }
        }

        private string _imagePath;
        /// <summary>
        /// A non-blank path shows the image and hides the initials. A null, empty or whitespace
        /// path hides the image and shows initials built from UserProfile.
        /// </summary>
        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                if (_imagePath != value)
                {
                    _imagePath = value;
                    OnPropertyChanged("ImagePath");
                }
            }
        }

        private UserHoverInfoModel _userProfile;
        /// <summary>
        /// When set, its UserId takes precedence over the UserId property for clicks,
        /// ShowOriginalAvatar and InvalidateAvatar. Its first and last names feed the initials.
        /// </summary>
        public UserHoverInfoModel UserProfile
        {
            get { return _userProfile; }
            set
            {
                if (_userProfile != value)
                {
                    _userProfile = value;
                    OnPropertyChanged("UserProfile");
                }
            }
        }

        private string fullName;
        /// <summary>
        /// Second source of initials, used when no UserProfile is available: the first letters of
        /// the first and the last space-separated words.
        /// </summary>
        public string FullName
        {
            get { return fullName; }
            set
            {
                if (fullName != value)
                {
                    fullName = value;
                    OnPropertyChanged("FullName");
                }
            }
        }

        private string _userId;
        /// <summary>
        /// Fallback id, used only while UserProfile is null. Changing it also recomputes the
        /// initials from FullName and checks the trophy state.
        /// </summary>
        public string UserId
        {
            get { return _userId; }
            set
            {
                if (_userId != value)
                {
                    _userId = value;
                    OnPropertyChanged("UserId");
                }
            }
        }

        /// <summary>
        /// Raised from the current user's action sheet with CapturePhotoAction or
        /// OpenGalleryAction.
        /// </summary>
        public event Action<EditAvatarAction> OnEditAvatar;
        public event PropertyChangedEventHandler PropertyChanged;

        private IDialogService _dialogService;
        private IImageFileService _imageService;

        /// <summary>
        /// Font size for the initials whenever TextSize is 0.
        /// </summary>
        private const Int32 DEFAULT_FONT_SIZE = 12;
        /// <summary>
        /// Downsample width given to the inner image during inflation, before any DownsampleWidth
        /// is assigned.
        /// </summary>
        private const int DEFAULT_SIZE_LENGTH = 200;

        TextView tvInitials;
        RoundedBindableImageView ivAvatar;

        /// <summary>
        /// Every constructor, including this one that the runtime uses to wrap an existing Java
        /// object, inflates the layout before resolving services. The inner views therefore exist
        /// before any setter or click can reach them.
        /// </summary>
        protected AvatarView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InflateLayout();
            Init();
        }

        public AvatarView(Context context) : base(context)
        {
            InflateLayout();
            Init();
        }

        public AvatarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InflateLayout();
            Init();
        }

        public AvatarView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InflateLayout();
            Init();
        }

        public AvatarView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InflateLayout();
            Init();
        }

        /// <summary>
        /// Resolves both services from the MvvmCross IoC container, so they must be registered
        /// before any AvatarView is created.
        /// </summary>
        private void Init()
        {
            _imageService = Mvx.IoCProvider.Resolve<IImageFileService>();
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
        }

        void InflateLayout()
        {
            // Inflates view_avatar into this layout and keeps references to its two children. The
            // image starts Gone, so the initials show until a non-blank ImagePath arrives.
            var inflater = LayoutInflater.FromContext(Context);
            inflater.Inflate(Resource.Layout.view_avatar, this);

            ivAvatar = FindViewById<RoundedBindableImageView>(Resource.Id.ivAvatar);
            ivAvatar.Visibility = ViewStates.Gone;
            ivAvatar.DownsampleWidth = DEFAULT_SIZE_LENGTH;

            tvInitials = FindViewById<TextView>(Resource.Id.tvInitials);

            // The whole composite reacts to taps, not only the image.
            this.Click += AvatarView_Click;
        }

        /// <summary>
        /// Raises the event first, then applies a side effect chosen by exact property name. These
        /// names must match the strings the setters pass, and a name with no match only raises the
        /// event.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            if (propertyName.Equals("ImagePath"))
            {
                ivAvatar.ImagePath = ImagePath;
                if (!string.IsNullOrWhiteSpace(ImagePath))
                {
                    ivAvatar.Visibility = ViewStates.Visible;
                    tvInitials.Visibility = ViewStates.Gone;
                }
                else
                {
                    ivAvatar.Visibility = ViewStates.Gone;
                    tvInitials.Visibility = ViewStates.Visible;
                    // FirstLetter turns a null name into an empty string, so with no UserProfile
                    // the label is cleared rather than throwing. For example, the names "Alpha"
                    // and "Beta" give "AB".
                    tvInitials.Text = $"{FirstLetter(UserProfile?.FirstName)}{FirstLetter(UserProfile?.LastName)}";
                }
            }
            else if (propertyName.Equals("UserProfile"))
            {
                // Updates only the inner image's user id and the initials text. Visibility stays
                // as ImagePath left it, and a null profile leaves the previous initials in place.
                if (UserProfile != null)
                {
                    ivAvatar.UserId = _userProfile.UserId;
                    tvInitials.Text = $"{FirstLetter(UserProfile?.FirstName)}{FirstLetter(UserProfile?.LastName)}";
                }

            }
            else if (propertyName.Equals("UserId"))
            {
                // The whitespace check guarantees at least one non-empty word, so indexing
                // words[0] and the last word cannot fail. For example, "Alpha  Beta Gamma" splits
                // into three words (the empty entry from the double space is dropped) and gives
                // "AG", while a single word "Alpha" gives "AA".
                if (!string.IsNullOrWhiteSpace(FullName))
                {
                    var words = FullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    tvInitials.Text = $"{words[0].Substring(0, 1)}{words[words.Length - 1].Substring(0, 1)}";
                }
                // Runs after the initials are set. It only swaps the inner image's resource and
                // does not change which child is visible.
                ShowAvatarZeroState();
            }
            else if (propertyName.Equals("FullName"))
            {
                if (!string.IsNullOrWhiteSpace(FullName))
                {
                    var words = FullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Same initials rule as the UserId branch, so a change to either property
                    // refreshes the label.
                    tvInitials.Text = $"{words[0].Substring(0, 1)}{words[words.Length - 1].Substring(0, 1)}";
                }
                ShowAvatarZeroState();
            }
            else if (propertyName.Equals("TextSize"))
            {
                tvInitials.TextSize = TextSize != 0 ? TextSize : DEFAULT_FONT_SIZE;
            }
            else if (propertyName.Equals("IsCurrentUserAvatar"))
            {
                ivAvatar.IsCurrentUserAvatar = IsCurrentUserAvatar;
            }
            else if (propertyName.Equals("AvatarOriginalUrl"))
            {
                ivAvatar.AvatarOriginalUrl = AvatarOriginalUrl;
            }
            else if (propertyName.Equals("FullSizeEnable"))
            {
                ivAvatar.FullSizeEnable = FullSizeEnable;
            }
            else if (propertyName.Equals("DownsampleWidth"))
            {
                ivAvatar.DownsampleWidth = DownsampleWidth;
            }
            else if (propertyName.Equals("UserProfileWidget"))
            {
                ivAvatar.UserProfileWidget = UserProfileWidget;
            }
        }

        private async void EditAvatar(EditAvatarAction action)
        {
            OnEditAvatar.Invoke(action);
        }

        /// <summary>
        /// The event handler must return void, so the awaited lookup runs without the click
        /// dispatcher waiting for it.
        /// </summary>
        private async void AvatarView_Click(object sender, EventArgs e)
        {
            await ShowUserProfileInfo();
        }

        /// <summary>
        /// Branch order matters. The popup wins whenever a widget is attached and FullSizeEnable is
        /// false, even for the current user's avatar. Only otherwise does IsCurrentUserAvatar
        /// choose the action sheet over the full-size image. A blank id only logs.
        /// </summary>
        async Task ShowUserProfileInfo()
        {
            var userId = _userProfile != null ? _userProfile.UserId : UserId;
            if (!string.IsNullOrWhiteSpace(userId))
            {
                if (!FullSizeEnable && UserProfileWidget != null)
                {
                    // Row-style widgets are told which user to show on each tap, while other
                    // widgets keep the user id they already hold. Every widget receives this view
                    // as ParentControl before ShowPopup.
                    if (UserProfileWidget.IsRow)
                    {
                        UserProfileWidget.UserId = userId;
                    }
                    UserProfileWidget.ParentControl = this;
                    UserProfileWidget.ShowPopup();
                }
                else if (IsCurrentUserAvatar)
                {
                    OpenUpdateDialog();
                }
                else
                {
                    await ShowOriginalAvatar();
                }
            }
            else
            {
                Logger.Log("UserProfile --> UserId == null");
            }
        }

        /// <summary>
        /// Returns without doing anything when AvatarOriginalUrl is null or empty. Otherwise it
        /// passes the same profile-first id as the click path, together with the URL, to the image
        /// service.
        /// </summary>
        public async Task ShowOriginalAvatar()
        {
            if (!string.IsNullOrEmpty(AvatarOriginalUrl))
            {
                var userId = _userProfile != null ? _userProfile.UserId : UserId;
                await _imageService.OpenAvatarUserProfile(userId, AvatarOriginalUrl);
            }
        }

        /// <summary>
        /// Keys are the button labels and values are their handlers. "View Photo" is added only
        /// when there is an original URL. The two edit entries raise OnEditAvatar only when
        /// something has subscribed.
        /// </summary>
        void OpenUpdateDialog()
        {
            Dictionary<string, Action> dialogActions = new Dictionary<string, Action>();
            if (!string.IsNullOrEmpty(AvatarOriginalUrl))
            {
                dialogActions.Add("View Photo", new Action(async () =>
                {
                    await ShowOriginalAvatar();
                }));
            }
            dialogActions.Add("Take Photo", new Action(() =>
            {
                OnEditAvatar?.Invoke(EditAvatarAction.CapturePhotoAction);
            }));

            dialogActions.Add("Choose from Gallery", new Action(() =>
            {
                OnEditAvatar?.Invoke(EditAvatarAction.OpenGalleryAction);
            }));

            _dialogService.ActionSheet(dialogActions);
        }

        /// <summary>
        /// Pushes every setting into the children regardless of change detection. This is needed
        /// when a setter would skip because the value is unchanged. Initials prefer the UserProfile
        /// names over FullName, and with neither the previous label text stays. Unlike the FullName
        /// and UserId setters, it does not check the trophy state.
        /// </summary>
        public void InvalidateAvatar()
        {
            var userId = _userProfile != null ? _userProfile.UserId : UserId;

            ivAvatar.UserProfileWidget = UserProfileWidget;
            ivAvatar.UserId = userId;
            ivAvatar.ImagePath = ImagePath;
            ivAvatar.DownsampleWidth = DownsampleWidth;
            ivAvatar.FullSizeEnable = FullSizeEnable;
            ivAvatar.AvatarOriginalUrl = AvatarOriginalUrl;
            ivAvatar.IsCurrentUserAvatar = IsCurrentUserAvatar;

            tvInitials.TextSize = TextSize != 0 ? TextSize : DEFAULT_FONT_SIZE;

            if (!string.IsNullOrWhiteSpace(ImagePath))
            {
                ivAvatar.Visibility = ViewStates.Visible;
                tvInitials.Visibility = ViewStates.Gone;
            }
            else
            {
                ivAvatar.Visibility = ViewStates.Gone;
                tvInitials.Visibility = ViewStates.Visible;
                if (UserProfile != null)
                {
                    tvInitials.Text = $"{FirstLetter(UserProfile?.FirstName)}{FirstLetter(UserProfile?.LastName)}";
                }
                else if (!string.IsNullOrWhiteSpace(FullName))
                {
                    var words = FullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    tvInitials.Text = $"{words[0].Substring(0, 1)}{words[words.Length - 1].Substring(0, 1)}";
                }
            }
        }

        /// <summary>
        /// The bitmap appears at once; the rest only updates properties. With no profile and a
        /// current-user avatar, a profile is fetched by UserId, and the UserProfile setter then
        /// updates the inner image id and the initials. With a profile, AvatarOriginalUrl and
        /// ImagePath both become its stored avatar file path, and the image is refreshed only if
        /// that path changed. With neither, only the bitmap changes.
        /// </summary>
        public async Task SetImageBitmap(Bitmap bitmap)
        {
            ivAvatar.SetImageBitmap(bitmap);

            if (UserProfile == null && IsCurrentUserAvatar)
            {
                IUserProfileService userProfileService = Mvx.IoCProvider.Resolve<IUserProfileService>();
                UserProfile = await userProfileService.GetUserInfoAsync(UserId);
            }
            else if (UserProfile != null)
            {
                AvatarOriginalUrl = _imageService.GetAvatarFilePath(UserProfile.UserId);
                ImagePath = AvatarOriginalUrl;
            }
        }

        public void SetImageResource(int resId)
        {
            ivAvatar.SetImageResource(resId);
        }

        /// <summary>
        /// Returns the first character, or an empty string for null or empty input. For example,
        /// "Beta" gives "B".
        /// </summary>
        private static string FirstLetter(string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : text.Substring(0, 1);
        }

        /// <summary>
        /// Applies only when no UserId is set and FullName contains a digit from 1 to 3 followed by
        /// " Place", such as "Team 2 Place". The inner image then gets the trophy drawable. Any
        /// exception from the check or from loading the resource is discarded.
        /// </summary>
        private void ShowAvatarZeroState()
        {
            try
            {
                if (string.IsNullOrEmpty(UserId) && !string.IsNullOrWhiteSpace(FullName) && Regex.IsMatch(FullName, "[1-3] Place"))
                {
                    ivAvatar.SetImageResource(Resource.Drawable.options_trophy);
                }
            }
            catch { }
        }
    }
}
