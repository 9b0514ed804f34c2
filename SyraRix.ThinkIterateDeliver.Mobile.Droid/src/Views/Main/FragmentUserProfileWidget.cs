/*
 * Shows a full-size user profile panel over a parent container and hides it again. Setting
 * ParentContaier builds the panel and attaches it to the container. ShowPopup marks the panel
 * open, hides the keyboard, the floating button and optionally the main tab bar, and refreshes the
 * profile for UserId. A 500 ms animator then makes the panel visible on its first update. A
 * downward swipe, a touch above the profile area or HidePopup closes it again and restores the
 * button and tab bar. Avatar edits from the profile view are copied onto ParentControl and
 * re-raised through OnEditRootAvatar.
 */
using System;
using System.ComponentModel;
using Android.Animation;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Google.Android.Material.FloatingActionButton;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.More;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.News;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main {
    [Register("FragmentUserProfileWidget")]
    public class FragmentUserProfileWidget : RelativeLayout, INotifyPropertyChanged
    {
        /// <summary>
        /// Inner profile view created in InflateLayout; its touches drive both swipe detection and
        /// tap-outside closing.
        /// </summary>
        UserProfileView _vUserProfile;

        /// <summary>
        /// Fed every touch from _vUserProfile so SwipeListener can raise OnSwipeDown.
        /// </summary>
        GestureDetector _gestureDetector;

        const int PICK_IMAGE_GALLERY_ID = 10;
        const int PICK_IMAGE_CAMERA_ID = 11;

        public MvxFragment ParentFragment { get; set; }
        public FloatingActionButton FabAddIdeaOrPost { get; set; }
        /// <summary>
        /// Avatar control that UpdateParentControl keeps in step with edits made in the profile
        /// view.
        /// </summary>
        public AvatarView ParentControl;

        private RelativeLayout _parentContaier;
        /// <summary>
        /// Assigning the container is what builds the views, so it must be set, and be non-null,
        /// before the panel is shown or touched.
        /// </summary>
        public RelativeLayout ParentContaier
        {
            get => _parentContaier;
            set
            {
                _parentContaier = value;
                InflateLayout();
            }
        }

        private View _view;

        public FragmentUserProfileWidget(Context context) : base(context) { }

        public string UserId { get; set; }
        public bool IsRow { get; set; }
        public bool TabBarShouldBePresented { get; set; }
        /// <summary>
        /// Shared open flag; the show, hide, touch, swipe and animation handlers all read or reset
        /// it to decide what to do.
        /// </summary>
        public bool IsOpened { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public event Action<string> OnEditRootAvatar;

        private void InflateLayout()
        {
            LayoutInflater? inflater = LayoutInflater.FromContext(Context);
            // With a root given, Inflate attaches the layout to this widget and returns that root,
            // so _view is this widget itself and hiding it hides the whole panel.
            _view = inflater.Inflate(Resource.Layout.fragment_user_profile, this);
            _view.Visibility = ViewStates.Gone;

            _vUserProfile = new UserProfileView(Context);
            (_view as RelativeLayout).AddView(_vUserProfile);

            var listener = new SwipeListener();
            _gestureDetector = new GestureDetector(Context, listener);
            // Removing the handler before adding it keeps a single subscription per event.
            listener.OnSwipeDown -= SListener_OnSwipeDown;
            listener.OnSwipeDown += SListener_OnSwipeDown;

            _vUserProfile.Touch -= _vUserProfile_Touch;
            _vUserProfile.Touch += _vUserProfile_Touch;

            _vUserProfile.OnAvatarEdited -= UpdateParentControl;
            _vUserProfile.OnAvatarEdited += UpdateParentControl;

            // Puts the panel into the container, where it stays hidden until ShowPopup runs.
            _parentContaier.AddView(_view);
        }

        /// <summary>
        /// Swipe-down close path: hides the panel and restores the floating button.
        /// </summary>
        private void SListener_OnSwipeDown(object sender, EventArgs e)
        {
            _view.Visibility = ViewStates.Gone;
            IsOpened = false;

            if (FabAddIdeaOrPost != null)
            {
                FabAddIdeaOrPost.Visibility = ViewStates.Visible;
            }

            // The tab bar is restored only when the host is one of these fragment types; any other
            // host leaves it as it was.
            if (ParentFragment.GetType() == typeof(FragmentVPDashboardView)
                || ParentFragment.GetType() == typeof(FragmentDashboardView)
                || ParentFragment.GetType() == typeof(FragmentAllChatsView)
                || ParentFragment.GetType() == typeof(FragmentThinkView)
                || ParentFragment.GetType() == typeof(FragmentNewsView)
                || ParentFragment.GetType() == typeof(FragmentMoreView))
            {
                (Context as MainActivity).IsTabBarVisible = true;
            }
        }

        /// <summary>
        /// The animated value is never read: only the update and end events are used, so this acts
        /// as a 500 ms timer. For example, ShowPopup with a container height of 800 runs it from 0
        /// to 800.
        /// </summary>
        private void AnimateTransition(int start, int end)
        {
            ValueAnimator anim = ValueAnimator.OfInt(start, end);
            anim.Update += Anim_Update;
            anim.AnimationEnd += Anim_AnimationEnd;
            anim.SetDuration(500);
            anim.Start();
        }

        /// <summary>
        /// Shows the tab bar again after a close, as with HidePopup's run, but only for widgets
        /// that hide it on open.
        /// </summary>
        private void Anim_AnimationEnd(object sender, EventArgs e)
        {
            if (TabBarShouldBePresented && !IsOpened)
            {
                (Context as MainActivity).IsTabBarVisible = true;
            }
        }

        /// <summary>
        /// Closes the panel when it is open and the touch is above the profile area. For example,
        /// with a screen height of 2000 and UserProfileHeight 600, a touch at Y 1400 or less closes
        /// it, and one at 1500 does not.
        /// </summary>
        private void _vUserProfile_Touch(object sender, TouchEventArgs e)
        {
            _gestureDetector?.OnTouchEvent(e.Event);

            var height = Resources.DisplayMetrics.HeightPixels;
            var touchPoint = e.Event.GetY();
            var isProfileClick = touchPoint > height - _vUserProfile.UserProfileHeight;
            if (IsOpened && !isProfileClick)
            {
                _view.Visibility = ViewStates.Gone;
                IsOpened = false;

                if (FabAddIdeaOrPost != null)
                {
                    FabAddIdeaOrPost.Visibility = ViewStates.Visible;
                }

                if (ParentFragment.GetType() == typeof(FragmentVPDashboardView)
                    || ParentFragment.GetType() == typeof(FragmentDashboardView)
                    || ParentFragment.GetType() == typeof(FragmentAllChatsView)
                    || ParentFragment.GetType() == typeof(FragmentThinkView)
                    || ParentFragment.GetType() == typeof(FragmentNewsView)
                    || ParentFragment.GetType() == typeof(FragmentMoreView))
                {
                    (Context as MainActivity).IsTabBarVisible = true;
                }
            }
        }

        public void ShowPopup()
        {
            if (!IsOpened)
            {
                HideSoftwareKeyboard();
                IsOpened = true;
                // With no container the run is 0 to 0, but its update still makes the panel
                // visible.
                AnimateTransition(0, ParentContaier?.Height ?? 0);

                if (FabAddIdeaOrPost != null)
                {
                    FabAddIdeaOrPost.Visibility = ViewStates.Gone;
                }

                if (TabBarShouldBePresented)
                {
                    (Context as MainActivity).IsTabBarVisible = false;
                }

                if (_vUserProfile != null)
                {
                    // The root fragment is set before the refresh so the profile view has it
                    // available while loading UserId's data.
                    _vUserProfile.RootFragment = ParentFragment;
                    _vUserProfile.RefreshUserInfo(UserId);
                }
            }
        }

        public void HidePopup()
        {
            if (IsOpened)
            {
                _view.Visibility = ViewStates.Gone;
                IsOpened = false;
                // The panel is already hidden here; the run from -1 to 0 only serves to reach
                // Anim_AnimationEnd, which restores the tab bar.
                AnimateTransition(-1, 0);
            }
        }

        /// <summary>
        /// Updates arriving after a close leave the panel hidden, because IsOpened is already
        /// false.
        /// </summary>
        private void Anim_Update(object sender, ValueAnimator.AnimatorUpdateEventArgs e)
        {
            if (IsOpened)
            {
                _view.Visibility = ViewStates.Visible;
            }
        }

        private void HideSoftwareKeyboard()
        {
            if (Context != null)
            {
                var inputManager = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);

                // Uses the parent fragment's window token, so ParentFragment and its view must
                // exist when the popup opens.
                inputManager.HideSoftInputFromWindow(ParentFragment.View.WindowToken,
                    HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// A null bitmap means the avatar was removed, so both stored paths are cleared. Otherwise
        /// the new bitmap is shown directly. Listeners then receive the URL, which is empty after a
        /// removal.
        /// </summary>
        private void UpdateParentControl(Android.Graphics.Bitmap bitmap)
        {
            if (bitmap == null)
            {
                ParentControl.ImagePath = string.Empty;
                ParentControl.AvatarOriginalUrl = string.Empty;
            }
            else
            {
                ParentControl.SetImageBitmap(bitmap);
            }

            OnEditRootAvatar?.Invoke(ParentControl.AvatarOriginalUrl);
        }
    }
}
