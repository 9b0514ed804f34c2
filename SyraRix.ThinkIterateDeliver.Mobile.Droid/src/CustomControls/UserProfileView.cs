/*
 * Shows a person's profile card and lets the signed-in owner change or remove their photo.
 * RefreshUserInfo first blanks the fields, then loads the profile on a background task and fills
 * the views on the UI thread. A photo edit starts at the avatar's edit event: the image comes from
 * the gallery or camera, a crop is requested over the MvvmCross messenger, and the reply is
 * handled by UpdateAvatarImage, which saves, uploads and shows the circled image. _userId, _user
 * and _activeMediaType are the state shared by these steps, so a profile must be loaded before an
 * avatar can be uploaded.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Core.Content;
using FFImageLoading.Cross;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Constants;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Helpers;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Android.Views.InputMethods;

using Xamarin.Essentials;

using Bitmap = Android.Graphics.Bitmap;
using Color = Android.Graphics.Color;
using Environment = Android.OS.Environment;
using File = Java.IO.File;
using Uri = Android.Net.Uri;
using ImageView = Android.Widget.ImageView;


namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    /// <summary>
    /// Owner-only controls (edit icon, photo actions) and viewer-only controls (send-message row)
    /// are chosen by comparing the signed-in UID with the loaded profile's UserId.
    /// </summary>
    public class UserProfileView : RelativeLayout
    {
        /// <summary>
        /// Request codes that tell ProcessingImage whether an activity result came from the gallery
        /// or the camera.
        /// </summary>
        private const int PICK_IMAGE_GALLERY_ID = 10;
        private const int PICK_IMAGE_CAMERA_ID = 11;

        private readonly IDialogService _dialogService;
        private readonly IUserProfileInfoService _userProfileInfoService;
        private readonly IUserProfileService _userProfileService;
        private readonly IConnectivityService _connectivity;
        private readonly IImageFileService _imageService;
        private readonly ISettings _settings;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Holding this token keeps the crop-reply subscription made in InflateLayout alive,
        /// because the MvvmCross messenger holds subscribers weakly by default.
        /// </summary>
        private MvxSubscriptionToken _tokenImageCrop;

        private LinearLayout _llSendMessage;
        private TextView _tvLevel;
        private ProgressBar _pbAvatar;
        private MvxSvgCachedImageView _ivLevel;
        private MvxSvgCachedImageView _ivLocation_mark;
        private TextView _tvRollName;

        private TextView _tvAchievementsCount;
        private TextView _tvAchievementsLegend;
        private TextView _tvIdeasCount;
        private TextView _tvIdeasLegend;
        private TextView _tvCommentsCount;
        private TextView _tvCommentsLegend;
        private TextView _tvLikesCount;
        private TextView _tvLikesLegend;
        private TextView _tvFullName;
        private TextView _tvJob;
        private TextView _tvLocation;

        private ProgressBar _progressBar;

        /// <summary>
        /// FileProvider authority used to turn the camera file into a content URI in
        /// ProcessingImage.
        /// </summary>
        private const string TID_PROVIDER_AUTHORITY = "com.syrarixinc.tid.provider";

        private AvatarView _vAvatar;
        private Button _btnSendMessage;

        private LinearLayout _llUserProfileContainer;
        private ImageView _ivEditAvatar;

        private Activity _parentActivity;
        /// <summary>
        /// File the camera branch of ProcessingImage reads from; its canonical path must be
        /// non-empty for that branch to run.
        /// </summary>
        private File _photoFormCamera;
        /// <summary>
        /// Remembered so the parameterless PresentImagePicker, which runs after a permission grant,
        /// opens the same source the user chose before.
        /// </summary>
        private MediaSelectionTypes _activeMediaType;

        /// <summary>
        /// Set only when RefreshUserInfo runs while online; UpdateAvatarImage and DeleteAvatarImage
        /// both act on this id.
        /// </summary>
        private string _userId;
        /// <summary>
        /// Last loaded profile; the send-message button reads its email.
        /// </summary>
        private UserHoverInfoModel _user;
        private readonly IUserContext _userContext;
        /// <summary>
        /// Result of the latest MediaPicker call; its FullPath becomes the URI passed to the
        /// cropper.
        /// </summary>
        private FileResult file;

        #region progress icons and colors
        /// <summary>
        /// Each level has a badge SVG and a hex colour that tints the avatar's progress ring in
        /// SetUserInfo.
        /// </summary>
        private string BeginnerImage => "beginner_active.svg";
        private string IntermediateImage => "intermediate_active.svg";
        private string AdvancedImage => "advanced_active.svg";
        private string ProImage => "pro_active.svg";
        private string BeginnerColor => "#FFC903";
        private string IntermediateColor => "#03EFDC";
        private string AdvancedColor => "#246AFF";
        private string ProColor => "#B619FF";

        #endregion

        private string IdeaImage => "bulb.svg";
        private string LikeImage => "like.svg";
        private string CommentImage => "comment.svg";
        private string AchievementImage => "cup.svg";
        private string EditImage => "edit_icon.svg";
        private string GeolocationImage => "location.svg";
        private string GeolocationImageDarkMode => "location_dark.svg";
        
        /// <summary>
        /// Raised with null after a photo is deleted and with the circled bitmap after a new photo
        /// is uploaded.
        /// </summary>
        public event Action<Bitmap> OnAvatarEdited;
        /// <summary>
        /// Reads the container's measured height, so it is 0 until Android has laid the view out.
        /// </summary>
        public int UserProfileHeight => _llUserProfileContainer.Height;

        /// <summary>
        /// The context must be a MainActivity: it is cast to Activity, and the MainActivity
        /// permission event is subscribed through an as-cast that would be null for any other
        /// activity.
        /// </summary>
        public UserProfileView(Context context) : base(context)
        {
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            _userProfileInfoService = Mvx.IoCProvider.Resolve<IUserProfileInfoService>();
            _userProfileService = Mvx.IoCProvider.Resolve<IUserProfileService>();
            _connectivity = Mvx.IoCProvider.Resolve<IConnectivityService>();
            _imageService = Mvx.IoCProvider.Resolve<IImageFileService>();
            _parentActivity = (Activity)context;
            _userContext = Mvx.IoCProvider.Resolve<IUserContext>();
            _settings = Mvx.IoCProvider.Resolve<ISettings>();
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            var activity = _parentActivity as MainActivity;
            // Removing before adding keeps this instance's handler attached at most once, so one
            // permission grant opens one picker.
            activity.OnPermissionGranted -= PresentImagePicker;
            activity.OnPermissionGranted += PresentImagePicker;            

            // Inflation finds views and subscribes to crop replies, so every field above is
            // resolved before it.
            InflateLayout();                                 
        }

        public MvvmCross.Platforms.Android.Views.Fragments.MvxFragment RootFragment { get; set; }

        /// <summary>
        /// Inflates the layout into this view, caches the child views, sets the fixed SVG icons and
        /// wires the send button and crop-reply subscription.
        /// </summary>
        void InflateLayout()
        {
            LayoutInflater inflater = LayoutInflater.FromContext(Context);
            inflater.Inflate(Resource.Layout.user_profile_main_part, this);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.pbUserProfile);

            _llUserProfileContainer = FindViewById<LinearLayout>(Resource.Id.llUserProfileContainer);
            _vAvatar = FindViewById<AvatarView>(Resource.Id.UserAvatar);
            // Sets the avatar's decode width here; SetUserInfo sets it again for each loaded
            // profile.
            _vAvatar.DownsampleWidth = DownsampleConstants.Downsample300;
            _ivEditAvatar = FindViewById<ImageView>(Resource.Id.ivEditAvatar);
            _btnSendMessage = FindViewById<Button>(Resource.Id.btnSendMessage);

            _tvFullName = FindViewById<TextView>(Resource.Id.tvFullName);
            _tvRollName = FindViewById<TextView>(Resource.Id.tvRoleName);
            _tvJob = FindViewById<TextView>(Resource.Id.tvJobTitle);
            _tvLocation = FindViewById<TextView>(Resource.Id.tvUserLocation);

            _ivLevel = FindViewById<MvxSvgCachedImageView>(Resource.Id.ivbackgoundType);
            _pbAvatar = FindViewById<ProgressBar>(Resource.Id.pbAvatar);
            _tvLevel = FindViewById<TextView>(Resource.Id.tvLevelTitle);

            _llSendMessage = FindViewById<LinearLayout>(Resource.Id.llSendMessage);
            _ivLocation_mark = FindViewById<MvxSvgCachedImageView>(Resource.Id.iv_location_mark);

            _tvIdeasCount = FindViewById<TextView>(Resource.Id.tvTotalIdeas);
            _tvIdeasLegend = FindViewById<TextView>(Resource.Id.tvTotalIdeasLegend);
            _tvAchievementsCount = FindViewById<TextView>(Resource.Id.tvTotalAchievemеnts);
            _tvAchievementsLegend = FindViewById<TextView>(Resource.Id.tvTotalAchievemеntsLegend);
            _tvCommentsCount = FindViewById<TextView>(Resource.Id.tvTotalComments);
            _tvCommentsLegend = FindViewById<TextView>(Resource.Id.tvTotalCommentsLegend);
            _tvLikesCount = FindViewById<TextView>(Resource.Id.tvTotalLikes);
            _tvLikesLegend = FindViewById<TextView>(Resource.Id.tvTotalLikesLegend);

            MvxSvgCachedImageView im_ideas = FindViewById<MvxSvgCachedImageView>(Resource.Id.im_ideas);
            im_ideas.ImagePath = IdeaImage;

            MvxSvgCachedImageView im_likes = FindViewById<MvxSvgCachedImageView>(Resource.Id.im_likes);
            im_likes.ImagePath = LikeImage;

            MvxSvgCachedImageView im_comments = FindViewById<MvxSvgCachedImageView>(Resource.Id.im_comments);
            im_comments.ImagePath = CommentImage;

            MvxSvgCachedImageView im_achievements = FindViewById<MvxSvgCachedImageView>(Resource.Id.im_achievements);
            im_achievements.ImagePath = AchievementImage;

			// Dark theme takes its own location icon; every other theme uses the default one.
			if (_settings.CurentTheme == (int)Themes.DarkTheme)
			{
				_ivLocation_mark.ImagePath = GeolocationImageDarkMode;
			}
			else _ivLocation_mark.ImagePath = GeolocationImage;

			// Same view as _ivEditAvatar, fetched again as an SVG view so its icon path can be
			// set.
			MvxSvgCachedImageView im_edit = FindViewById<MvxSvgCachedImageView>(Resource.Id.ivEditAvatar);
            im_edit.ImagePath = EditImage;

            LinearLayout llInfoProfile = FindViewById<LinearLayout>(Resource.Id.llInfoProfile);
            // The llInfoProfile block is hidden when the layout is built.
            llInfoProfile.Visibility = Android.Views.ViewStates.Gone;


            _btnSendMessage.Click += _ivEnvelops_SendEmeil;

            // Crop results arrive on this channel after ShowImageCropper publishes a request.
            _tokenImageCrop = _messenger.Subscribe<ResponceCropImageMessage>(UpdateAvatarImage);
        }

        /// <summary>
        /// A view that leaves the window (its fragment's view is destroyed) stops taking permission
        /// grants and crop replies, and takes them again when it is attached.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            var activity = _parentActivity as MainActivity;
            activity.OnPermissionGranted -= PresentImagePicker;
            activity.OnPermissionGranted += PresentImagePicker;
            if (_tokenImageCrop == null)
            {
                _tokenImageCrop = _messenger.Subscribe<ResponceCropImageMessage>(UpdateAvatarImage);
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            (_parentActivity as MainActivity).OnPermissionGranted -= PresentImagePicker;
            _tokenImageCrop?.Dispose();
            _tokenImageCrop = null;
        }

        /// <summary>
        /// Placeholders are shown first, so when offline the card stays blank and the previous
        /// _userId and profile are kept.
        /// </summary>
        public void RefreshUserInfo(string userId)
        {
            ZeroStateNoInetConection();
            if (_connectivity.IsConnectedToInternet)
            {
				_userId = userId;
				_progressBar.Visibility = ViewStates.Visible;
                // The fetch runs on the thread pool; UpdateUserStatystic returns to the UI thread
                // itself before it touches any view.
                Task.Run(async () => await UpdateUserStatystic(userId));
            }
        }

        /// <summary>
        /// Ids that do not parse as a GUID are skipped silently, so the card keeps its
        /// placeholders.
        /// </summary>
        public async Task UpdateUserStatystic(string userId)
        {

	        if (Guid.TryParse(userId, out _))
	        {
				CancellationTokenSource source = new CancellationTokenSource();

				_user = await _userProfileService.GetUserInfoAsync(userId);
				// RootFragment must be set before a refresh, because its Activity is used to move
				// the view updates onto the UI thread.
				RootFragment.Activity.RunOnUiThread(() => SetUserInfo(_user));
			}		              
        }

        /// <summary>
        /// Fills every field from one profile; for a null profile it returns before any view
        /// changes, so the placeholders set earlier stay visible.
        /// </summary>
        private void SetUserInfo(UserHoverInfoModel userInfo)
        {
            if(userInfo == null)
            {
                return;
            }

            _vAvatar.ImagePath = userInfo.ProfileImageUrl;
            _vAvatar.AvatarOriginalUrl = userInfo.ProfileImageUrl;
            _vAvatar.UserProfile = userInfo;
            _vAvatar.FullName = $"{userInfo.FirstName} {userInfo.LastName}";
            // The owner flag lets the avatar offer its edit actions only on the user's own
            // profile.
            _vAvatar.IsCurrentUserAvatar = _userContext.UID == userInfo.UserId;
            // Detach-then-attach keeps EditAvatar subscribed once even though this method runs on
            // every refresh.
            _vAvatar.OnEditAvatar -= this.EditAvatar;
            _vAvatar.OnEditAvatar += this.EditAvatar;
            _vAvatar.FullSizeEnable = true;
            _vAvatar.DownsampleWidth = DownsampleConstants.Downsample300;
            _vAvatar.TextSize = AvatarConstants.TextSize50;

            _vAvatar.InvalidateAvatar();
            _ivEditAvatar.Visibility = _userContext.UID == userInfo.UserId
                ? ViewStates.Visible
                : ViewStates.Gone;
			_llSendMessage.Visibility = _userContext.UID == userInfo.UserId
				? ViewStates.Gone
				: ViewStates.Visible; 
            

            _tvFullName.Text = $"{userInfo.FirstName} {userInfo.LastName}";
            // Deleted accounts show a fixed "User Deleted" label in place of the job title and,
            // below, a red text colour.
            _tvJob.Text = !userInfo.IsDeleted ? userInfo.JobTitle : "User Deleted";
            // Roles are joined with a space after each name, so ["Admin", "Expert"] becomes "Admin
            // Expert ".
            if (userInfo.RoleNames != null && userInfo.RoleNames.Count > 0)
            {
                _tvRollName.Visibility = ViewStates.Visible;
                _tvRollName.Text = null;
                foreach (string u in userInfo.RoleNames)
                {
                    _tvRollName.Text += u + " ";
                }

            }
            else
            {
                _tvRollName.Visibility = ViewStates.Gone;
            }
            
            if(ThemesDecorator.Instance().GetCurentTheme() == Themes.DefaultBlueTheme)
            {
                _tvJob.SetTextColor(!userInfo.IsDeleted ? Color.Rgb(161,161,161) : Color.Red);
            } else
            {
                _tvJob.SetTextColor(!userInfo.IsDeleted ? Color.Rgb(161, 161, 161) : Color.Red);
            }
            
            // Only the four listed levels change the badge; any other value leaves the badge, ring
            // colour and level text as they were.
            switch ((UserLevel)userInfo.Level)
            {
                case UserLevel.Beginner:
                    {
                        _ivLevel.ImagePath = BeginnerImage;
                        // The hex string is converted to a System.Drawing colour, whose R, G and B
                        // build the Android colour applied with SrcIn to tint the ring.
                        System.Drawing.Color progressColor = AchievementsViewModel.HexToColor(BeginnerColor);
                        var proggressDrawer = _pbAvatar.ProgressDrawable;
                        proggressDrawer.SetColorFilter(new Color(progressColor.R, progressColor.G, progressColor.B), PorterDuff.Mode.SrcIn);
                        _tvLevel.Text = "Beginner";
                    }
                    break;
                case UserLevel.Intermediate:
                    {
                        _ivLevel.ImagePath = IntermediateImage;
                        System.Drawing.Color progressColor = AchievementsViewModel.HexToColor(IntermediateColor);
                        var proggressDrawer = _pbAvatar.ProgressDrawable;
                        proggressDrawer.SetColorFilter(new Color(progressColor.R, progressColor.G, progressColor.B), PorterDuff.Mode.SrcIn);
                        _tvLevel.Text = "Intermediate";
                    }
                    break;
                case UserLevel.Advanced:
                    {
                        _ivLevel.ImagePath = AdvancedImage;
                        System.Drawing.Color progressColor = AchievementsViewModel.HexToColor(AdvancedColor);
                        var proggressDrawer = _pbAvatar.ProgressDrawable;
                        proggressDrawer.SetColorFilter(new Color(progressColor.R, progressColor.G, progressColor.B), PorterDuff.Mode.SrcIn);
                        _tvLevel.Text = "Advanced";
                    }
                    break;
                case UserLevel.Pro:
                    {
                        _ivLevel.ImagePath = ProImage;
                        System.Drawing.Color progressColor = AchievementsViewModel.HexToColor(ProColor);
                        var proggressDrawer = _pbAvatar.ProgressDrawable;
                        proggressDrawer.SetColorFilter(new Color(progressColor.R, progressColor.G, progressColor.B), PorterDuff.Mode.SrcIn);

                        _tvLevel.Text = "Pro";
                    }
                    break;
            }

            _tvAchievementsCount.Text = $"{userInfo.AchievementsCount}";
            // The legend word comes from the pluralisation service, using the same count as the
            // number shown beside it.
            _tvAchievementsLegend.Text = _userProfileInfoService.ApplyPluralization(userInfo.AchievementsCount, "Achievement");

            _tvLocation.Text = userInfo.OfficeName;

            _tvIdeasCount.Text = $"{userInfo.IdeasCount}";

            _tvCommentsCount.Text = $"{userInfo.CommentsCount}";

            _tvLikesCount.Text = $"{userInfo.LikesCount}";

            _tvIdeasLegend.Text = _userProfileInfoService.ApplyPluralization(userInfo.IdeasCount, "Idea");

            _tvCommentsLegend.Text = _userProfileInfoService.ApplyPluralization(userInfo.CommentsCount, "Comment");

            _tvLikesLegend.Text = _userProfileInfoService.ApplyPluralization(userInfo.LikesCount, "Like");

            // The spinner shown by RefreshUserInfo is hidden only after a non-null profile has
            // been applied.
            _progressBar.Visibility = ViewStates.Gone;
        }

        private void _ivEnvelops_SendEmeil(object sender, EventArgs e)
        {
            SendEmail(_user?.Email);
        }

		/// <summary>
		/// Resets the counters to "-" and empties the text fields; it runs at the start of every
		/// refresh, online or not.
		/// </summary>
		public void ZeroStateNoInetConection()
		{
			_tvAchievementsCount.Text = "-";
			_tvIdeasCount.Text = "-";
			_tvCommentsCount.Text = "-";
			_tvLikesCount.Text = "-";

			_tvLocation.Text = string.Empty;
			_tvJob.Text = string.Empty;
			_tvFullName.Text = string.Empty;
			_tvRollName.Text = string.Empty;
		}

        /// <summary>
        /// Offline, no intent is built and only the no-connection dialog appears.
        /// </summary>
        private void SendEmail(string preferredEmail)
        {
            if (_connectivity.IsConnectedToInternet)
            {
                string[] mailTo = { preferredEmail };
                // A SENDTO intent with a mailto URI is handled only by apps that send email; the
                // recipient goes in the EXTRA_EMAIL array.
                Intent emailIntent = new Intent(Intent.ActionSendto, Uri.FromParts("mailto", string.Empty, null));
                emailIntent.PutExtra(Intent.ExtraEmail, mailTo);
                // NEW_TASK allows the chooser to be started from the view's Context even when that
                // Context is not an Activity.
                emailIntent.AddFlags(ActivityFlags.NewTask);
                Context.StartActivity(Intent.CreateChooser(emailIntent, "Send mail"));
            }
            else
            {
                _dialogService.ShowNoConnection();
            }
        }

        /// <summary>
        /// Handler for the avatar's edit menu; it is async void because it is an event callback,
        /// and every action first checks that the app service is reachable.
        /// </summary>
        private async void EditAvatar(EditAvatarAction action)
        {         
            var isReachable = await _connectivity.IsAppServiceReachable();
            if (isReachable)
            {
				switch (action)
				{
					case EditAvatarAction.PickImageFromGallery:
						// The media type is stored before the picker opens so that a permission
						// grant can reopen the same source.
						_activeMediaType = MediaSelectionTypes.CameraRoll;
						PresentImagePicker(_activeMediaType);
						break;

					case EditAvatarAction.PickImageFromCamera:
						_activeMediaType = MediaSelectionTypes.Camera;
						PresentImagePicker(_activeMediaType);
						break;

					case EditAvatarAction.DeleteAvatar:
						await DeleteAvatarImage();
						break;
				}
			}
			else
			{
				await _dialogService.ShowNoConnectionAsync();
			}
                                    
        }

        /// <summary>
        /// Checks reachability again and asks for confirmation; the avatar is cleared and
        /// OnAvatarEdited(null) raised before the server delete is awaited.
        /// </summary>
        private async Task DeleteAvatarImage()
        {
            var isReachable = await _connectivity.IsAppServiceReachable();
            if (isReachable)
            {
                if (await _dialogService.ConfirmAsync(null, "Are you sure you want to delete your photo?", "Yes", "Cancel"))
                {
                    _vAvatar.ImagePath = string.Empty;
                    _vAvatar.InvalidateAvatar();
                    OnAvatarEdited?.Invoke(null);
                    await _userProfileService.DeleteUserProfileImage(_userId);
                }
            }
            else
            {
                await _dialogService.ShowNoConnectionAsync();
            }
            
        }
       
        #region Pick/Capture Image
       
        /// <summary>
        /// CameraRoll opens the gallery; every other media type opens the camera.
        /// </summary>
        private async void PresentImagePicker(MediaSelectionTypes mType)
        {
            if (mType == MediaSelectionTypes.CameraRoll)
                await PickImageFromGallery();
            else
                await PickImageFromCameraAsync();
        }

        /// <summary>
        /// Matches the signature of MainActivity.OnPermissionGranted and repeats the last requested
        /// pick.
        /// </summary>
        private void PresentImagePicker()
        {
            PresentImagePicker(_activeMediaType);
        }

        /// <summary>
        /// Does nothing without a RootFragment; a null result (no photo chosen) ends the flow
        /// before any crop is requested.
        /// </summary>
        private async Task PickImageFromGallery()
        {
            if (RootFragment != null)
            {
                file = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                {
                    Title = "Select Picture"
                });

                if (file != null)
                {
                    // The picked file's path is wrapped as a file URI so the cropper can read it.
                    var fileUri = Uri.FromFile(new File(file.FullPath));
                    ShowImageCropper(fileUri);
                }
            }
        }

        /// <summary>
        /// Same flow as the gallery pick, but the photo comes from the camera through
        /// Xamarin.Essentials.
        /// </summary>
        private async Task PickImageFromCameraAsync()
        {
            if (RootFragment != null)
            {
                file = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions
                {
                    Title = "Take a picture"
                });

                if (file != null)
                {
                    var fileUri = Uri.FromFile(new File(file.FullPath));
                    ShowImageCropper(fileUri);
                }                
            }
        }

        /// <summary>
        /// Handles an activity result: the image is decoded first and, only if decoding gives a
        /// bitmap, a crop is requested for the same URI.
        /// </summary>
        public void ProcessingImage(int requestCode, Intent data)
        {
            Bitmap resizedFromFilesBitmap = null;
            Uri photoUri = null;

            if (requestCode == PICK_IMAGE_GALLERY_ID
                && data != null)
            {
                resizedFromFilesBitmap = FileProcessManager.DecodeSampledBitmapFromUri(data.Data, _parentActivity);
            }
            else if (requestCode == PICK_IMAGE_CAMERA_ID
                && !string.IsNullOrEmpty(_photoFormCamera.CanonicalPath))
            {
                // The camera file is shared through the FileProvider authority as a content URI,
                // which is then decoded and sent to the cropper.
                photoUri = FileProvider.GetUriForFile(_parentActivity, TID_PROVIDER_AUTHORITY, _photoFormCamera);
                if (photoUri != null)
                {
                    resizedFromFilesBitmap = FileProcessManager.DecodeSampledBitmapFromUri(photoUri, _parentActivity);
                }
            }
                        
            if (resizedFromFilesBitmap != null)
            {
                // The bitmap only proves the image can be decoded; it is released at once and the
                // cropper reloads the image from the URI.
                resizedFromFilesBitmap?.Dispose();
                if (requestCode == PICK_IMAGE_GALLERY_ID && data != null)
                {
                    ShowImageCropper(data.Data);
                }
                else if (requestCode == PICK_IMAGE_CAMERA_ID)
                {
                    ShowImageCropper(photoUri);
                }
                
            }
                       
        }

        /// <summary>
        /// Publishes a crop request; the reply comes back as a ResponceCropImageMessage to
        /// UpdateAvatarImage.
        /// </summary>
        private void ShowImageCropper(Uri uri)
        {
            _messenger?.Publish(new RequestCropImageMassage(uri));
        }
               
        /// <summary>
        /// Needs a URI sender, a loaded _userId and a reachable service; if any check fails,
        /// including a missing user id, the no-connection dialog is shown.
        /// </summary>
        public async void UpdateAvatarImage(ResponceCropImageMessage message)
        {
            if (message != null && message.Sender != null && _userId != null
                && await _connectivity.IsAppServiceReachable())
            {
                var uri = message.Sender as Android.Net.Uri;
                
                var bitmap = FileProcessManager.DecodeSampledBitmapFromUri(uri, _parentActivity);

                // The cropped image is saved locally under the user id, and the resulting avatar
                // file name is sent to the server with the URI's encoded path.
                var path = _imageService.SaveAvatarImage(bitmap, _userId);
                var avatarUrl = _imageService.GetAvatarFileName(_userId);
                var base64 = _imageService.GetBase64StringForAvatar(_userId);
                await _userProfileService.UpdateUserProfileImage(_userId, avatarUrl, uri.EncodedPath, null);

                // The circled copy is made before the source bitmap is released; listeners and the
                // avatar view receive only the circled copy.
                var circlebitmap = FileProcessManager.GetCircledBitmap(bitmap);
                bitmap.Dispose();
                OnAvatarEdited?.Invoke(circlebitmap);
                await _vAvatar.SetImageBitmap(circlebitmap);
            }
            else
            {
                await _dialogService.ShowNoConnectionAsync();
            }
        }
       
        #endregion
    }

    
}
