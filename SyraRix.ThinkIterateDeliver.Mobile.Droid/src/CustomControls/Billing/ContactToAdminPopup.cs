/*
 * A popup panel that inflates its own layout, shows a user's avatar and name, and lets the user
 * type a message sent through IBillingService.ContactToAdmin. The host assigns ParentActivity,
 * ParentFragment and Avatar after construction. Each constructor then wires the close, cancel and
 * request buttons. A request first checks that the app service is reachable. On a successful send
 * the popup clears the message, hides the keyboard and hides itself; on a failed send it stays
 * open with the text kept. Close and cancel both clear the text, hide the popup and dismiss the
 * keyboard.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls.Billing
{
    public class ContactToAdminPopup : RelativeLayout
    {
        #region UI members

        private Button btnClose;
        private Button btnCancel;
        private Button btnRequest;

        private AvatarView ivAvatar;

        private RichTextEditor eUserMessage;


        #endregion UI members

        private IBillingService _billingService;
        private IConnectivityService _connectivityService;
        private IDialogService _dialogService;

        private Activity _parentActivity;
        private Android.App.Fragment _parentFragment;
        private UserHoverInfoModel _avatar;
        public Activity ParentActivity { get => _parentActivity; set => _parentActivity = value; }
        public Android.App.Fragment ParentFragment { get => _parentFragment; set => _parentFragment = value; }
        /// <summary>
        /// The setter pushes the image URL and full name straight into the avatar view, so it must
        /// run after inflation. A null model gives a null image path and a name of a single space,
        /// because null + " " + null yields " ".
        /// </summary>
        public UserHoverInfoModel Avatar {
            get => _avatar;
            set
            {
                _avatar = value;
                ivAvatar.ImagePath = _avatar?.ProfileImageUrl;
                ivAvatar.FullName = _avatar?.FirstName + " " + _avatar?.LastName;
            }
        }

        public ContactToAdminPopup(Context context) : base(context)
        {
            InflateLayout();
        }

        
        public ContactToAdminPopup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InflateLayout();
        }

        public ContactToAdminPopup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InflateLayout();
        }

        public ContactToAdminPopup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InflateLayout();
        }

        protected ContactToAdminPopup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InflateLayout();
        }

        /// <summary>
        /// Called from each constructor. Removing each handler before adding it keeps exactly one
        /// subscription per button, even if this runs again on the same instance.
        /// </summary>
        private void InflateLayout()
        {
            LayoutInflater inflater = LayoutInflater.FromContext(this.Context);
            inflater.Inflate(Resource.Layout.popup_dialog_contact_to_admin, this);

            btnClose = this.FindViewById<Button>(Resource.Id.btnClose);
            btnCancel = this.FindViewById<Button>(Resource.Id.btnCancel);
            btnRequest = this.FindViewById<Button>(Resource.Id.btnRequest);

            ivAvatar = this.FindViewById<AvatarView>(Resource.Id.ivAvatar);

            eUserMessage = this.FindViewById<RichTextEditor>(Resource.Id.eUserMessage);

            // Connectivity and dialog services are resolved once here. The billing service is
            // resolved only when a request is actually sent.
            _connectivityService = Mvx.IoCProvider.Resolve<IConnectivityService>();
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            
            btnClose.Click -= btnClose_Click;
            btnClose.Click += btnClose_Click;

            btnCancel.Click -= btnCancel_Click;
            btnCancel.Click += btnCancel_Click;

            btnRequest.Click -= btnRequestClick;
            btnRequest.Click += btnRequestClick;
        }

        /// <summary>
        /// Together with isClicked this lets only one send run at a time: a second tap while a
        /// request is in flight returns at once.
        /// </summary>
        private object syncLock = new object();
        bool isClicked = false;
        /// <summary>
        /// The flag is checked and set inside the lock but the awaits happen outside it, because C#
        /// forbids await inside a lock block.
        /// </summary>
        private async void btnRequestClick(object sender, EventArgs e)
        {
            lock (syncLock)
            {
                if (isClicked)
                    return;

                isClicked = true;
            }

            try
            {
                // A null connectivity service falls through to the else branch, so the user sees
                // the no-connection dialog rather than an attempted send.
                if (_connectivityService != null && await _connectivityService.IsAppServiceReachable())
                {
                    _billingService = Mvx.IoCProvider.Resolve<IBillingService>();
                    // Only a true result closes the popup. On false the message and visibility are
                    // left as they were so the user can try again.
                    if (await _billingService.ContactToAdmin(eUserMessage.Text))
                    {
                        eUserMessage.Text = string.Empty;
                        HideSoftwareKeyboard();
                        this.Visibility = ViewStates.Gone;
                        this.Enabled = true;
                    };
                }
                else
                {
                    _dialogService.ShowNoConnection();
                }
            }
            finally
            {
                // Runs whether the send succeeded, returned false or threw, so the request button
                // always becomes usable again.
                lock (syncLock)
                {
                    isClicked = false;
                }
            }

        }

        /// <summary>
        /// Does nothing unless ParentFragment has a view. When it does, ParentActivity must also be
        /// set, since it supplies the input method service.
        /// </summary>
        private void HideSoftwareKeyboard()
        {
            if(ParentFragment?.View != null)
            {
                InputMethodManager imm = (InputMethodManager)ParentActivity.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(ParentFragment.View.WindowToken, HideSoftInputFlags.None);
            }
            
        }

        /// <summary>
        /// Cancel and close perform the same three steps, so a change to one usually belongs in the
        /// other.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            eUserMessage.Text = string.Empty;
            this.Visibility = ViewStates.Gone;
            HideSoftwareKeyboard();
        }
        
        private void btnClose_Click(object sender, EventArgs e)
        {
            eUserMessage.Text = string.Empty;
            this.Visibility = ViewStates.Gone;
            HideSoftwareKeyboard();
        }
    }
}
