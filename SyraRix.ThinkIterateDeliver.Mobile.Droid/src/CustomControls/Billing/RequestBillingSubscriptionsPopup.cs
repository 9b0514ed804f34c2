/*
 * Shows a billing prompt whose three message lines, button text and reach-out link are driven by
 * properties a host sets after construction. Every constructor inflates the layout, wires the
 * button and resolves services from the MvvmCross container, so the properties can be set right
 * away. IsAdmin picks what the button does: admins open the tenant's activity page in a web view
 * if the service is reachable, and others get the contact popup filled with their profile.
 * ParentFrafment must be set before any activity can start, and ContactToAdminPopup before a
 * non-admin taps the button.
 */
using Acr.UserDialogs;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android.Views;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.More;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.OS;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls.Billing
{
    public class RequestBillingSubscriptionsPopup : RelativeLayout
    {
        TextView tvReachOut;
        Button btnSubscribeOrContactAdmin;
        TextView tvRequestMessage;
        TextView tvRequestMessage2;
        TextView tvRequestMessage3;
        RelativeLayout rlBillingSubscriptionContainer;

        IUserContext _userContext;
        IConfigurationManager _conf;
        IUserProfileService _userProfileService;
        IConnectivityService _connectivityService;
        IDialogService _dialogService;

        private bool _isAdmin;
        private ContactToAdminPopup _contactToAdminPopup;
        /// <summary>
        /// The setter always shows the button and picks its text, and it shows the reach-out link
        /// only for admins. A later ContactOrSubscribeButtonTitle assignment replaces that text, so
        /// whichever is set last wins.
        /// </summary>
        public bool IsAdmin
        {
            get => _isAdmin;
            set
            {
                _isAdmin = value;
                btnSubscribeOrContactAdmin.Visibility = ViewStates.Visible;
                btnSubscribeOrContactAdmin.Text = _isAdmin ? "Subscribe Now" : "Contact Admin";
                tvReachOut.Visibility = IsAdmin ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// SetupContactToAdminPopup sets Avatar and Visibility on this instance, so it has to be
        /// assigned before a non-admin taps the button.
        /// </summary>
        public ContactToAdminPopup ContactToAdminPopup
        {
            get => _contactToAdminPopup;
            set => _contactToAdminPopup = value;
        }

        private MvxTabsFragmentActivity _parentFrafment;
        /// <summary>
        /// Serves as the context and launcher for both the web view and the email intents. The
        /// setter removes the click handler before adding it, so repeated assignments leave one
        /// subscription on tvReachOut.
        /// </summary>
        public MvxTabsFragmentActivity ParentFrafment
        {
            get => _parentFrafment;
            set
            {
                _parentFrafment = value;
                tvReachOut.Click -= TvReachOut_Click;
                tvReachOut.Click += TvReachOut_Click;
            }
        }

        private void TvReachOut_Click(object sender, EventArgs e)
        {
            SendEmail();
        }

        private string _descriptionMessage;
        /// <summary>
        /// Only the first three newline-separated parts are shown, and any further parts are
        /// dropped. Tabs and carriage returns are stripped from the second and third parts, but the
        /// first is kept as given. Split always yields at least one element, so the Any check
        /// passes for any string. For example, "Trial ended\r\nAsk admin" puts "Trial ended\r" on
        /// line one and "Ask admin" on line two, and the third view is hidden.
        /// </summary>
        public string DescriptionMessage
        {
            get => _descriptionMessage;
            set
            {
                _descriptionMessage = value;
                var splittedString = _descriptionMessage.Split('\n');

                if (splittedString.Any())
                {
                    tvRequestMessage.Text = splittedString[0];
                    tvRequestMessage2.Text = splittedString.Length > 1
                        ? Regex.Replace(splittedString[1], @"\t|\n|\r", "")
                        : string.Empty;

                    // Gone, unlike Invisible, removes the third view from layout when there is no
                    // third part.
                    if (splittedString.Length > 2)
                    {
                        tvRequestMessage3.Text = Regex.Replace(splittedString[2], @"\t|\n|\r", "");
                        tvRequestMessage3.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        tvRequestMessage3.Text = string.Empty;
                        tvRequestMessage3.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        private string _contactOrSubscribeButtonTitle;
        public string ContactOrSubscribeButtonTitle
        {
            get
            {
                return _contactOrSubscribeButtonTitle;
            }
            set
            {
                _contactOrSubscribeButtonTitle = value;
                // Overwrites the text that the IsAdmin setter chose.
                btnSubscribeOrContactAdmin.Text = _contactOrSubscribeButtonTitle;
            }
        }

        private string _contactBillingEmail;
        /// <summary>
        /// This is the only recipient of the reach-out email; SendEmail passes it as a one-element
        /// ExtraEmail array.
        /// </summary>
        public string ContactBillingEmail
        {
            get => _contactBillingEmail;
            set => _contactBillingEmail = value;
        }

        public RequestBillingSubscriptionsPopup(Context context) :
            base(context)
        {
            InflateLayout();
        }
        public RequestBillingSubscriptionsPopup(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            InflateLayout();
        }
        public RequestBillingSubscriptionsPopup(Context context, IAttributeSet attrs, int defStyleAttr) :
            base(context, attrs, defStyleAttr)
        {
            InflateLayout();
        }
        public RequestBillingSubscriptionsPopup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) :
            base(context, attrs, defStyleAttr, defStyleRes)
        {
            InflateLayout();
        }
        protected RequestBillingSubscriptionsPopup(IntPtr javaReference, JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
            InflateLayout();
        }

        /// <summary>
        /// Inflating with this as the root adds the layout's views as children of the popup, so
        /// FindViewById on this can find them. The click handler is removed before it is added,
        /// which leaves a single subscription.
        /// </summary>
        private void InflateLayout()
        {
            LayoutInflater inflater = LayoutInflater.FromContext(this.Context);

            inflater.Inflate(Resource.Layout.component_request_for_billing_popup, this);
            tvReachOut = FindViewById<TextView>(Resource.Id.tvReachOut);
            btnSubscribeOrContactAdmin = FindViewById<Button>(Resource.Id.btnSubscribeOrContactAdmin);
            tvRequestMessage = FindViewById<TextView>(Resource.Id.tvRequestMessage);
            tvRequestMessage2 = FindViewById<TextView>(Resource.Id.tvRequestMessage2);
            tvRequestMessage3 = FindViewById<TextView>(Resource.Id.tvRequestMessage3);
            rlBillingSubscriptionContainer = FindViewById<RelativeLayout>(Resource.Id.rlBillingSubscriptionContainer);

            tvReachOut.TextFormatted = FormatReachOut();

            btnSubscribeOrContactAdmin.Click -= BtnSubscribeOrContactAdmin_Click;
            btnSubscribeOrContactAdmin.Click += BtnSubscribeOrContactAdmin_Click;

            // Services are resolved when the view is built, so they must already be registered in
            // the MvvmCross container by then.
            _conf = Mvx.IoCProvider.Resolve<IConfigurationManager>();
            _userContext = Mvx.IoCProvider.Resolve<IUserContext>();
            _userProfileService = Mvx.IoCProvider.Resolve<IUserProfileService>();
            _connectivityService = Mvx.IoCProvider.Resolve<IConnectivityService>();
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
        }

        /// <summary>
        /// This is async void because it is an event handler. Non-admins get the contact popup
        /// without any connectivity check. Admins go on only when IsAppServiceReachable returns
        /// true; otherwise the no-connection dialog is shown.
        /// </summary>
        private async void BtnSubscribeOrContactAdmin_Click(object sender, EventArgs e)
        {
                if (!IsAdmin)
                {
                    SetupContactToAdminPopup();
                }
                else
                {
                    if (_connectivityService != null &&
                        await _connectivityService.IsAppServiceReachable())
                    {
                        OpenRootUrl("/activity");
                    }
                    else
                    {
                        _dialogService.ShowNoConnection();
                    }
                }
        }

        private async void SetupContactToAdminPopup()
        {
            // The signed-in user's profile, looked up by UID, becomes the popup's avatar before
            // the popup is made visible.
            var userInfo = await _userProfileService.GetUserInfoAsync(_userContext.UID);

            this.ContactToAdminPopup.Avatar = userInfo;

            this.ContactToAdminPopup.Visibility = ViewStates.Visible;
        }

        private void OpenRootUrl(string url)
        {
            // The path is appended to the tenant base URL unchanged, so the caller supplies the
            // leading slash, as "/activity" does.
            var webUrl = _userContext.GetTenantUrl(_conf) + url;
            var intent = new Intent(ParentFrafment, typeof(WebViewActivity));

            // NoHistory keeps the web view off the back stack once the user leaves it, and NewTask
            // with NewDocument start it in a task of its own.
            intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.NewTask | ActivityFlags.NewDocument);
            var bundle = new Bundle();
            // The address travels under the "url" key of the extras bundle.
            bundle.PutString("url", webUrl);
            intent.PutExtras(bundle);

            ParentFrafment.StartActivity(intent);
        }

        private void SendEmail()
        {
            // Does nothing while ParentFrafment is unset.
            if (ParentFrafment != null)
            {
                string[] email = new string[1] { ContactBillingEmail };
                // ACTION_SENDTO with a bare mailto: URI narrows the chooser to email apps; the
                // recipient is supplied through ExtraEmail instead of the URI.
                var emailIntent = new Intent(Intent.ActionSendto, Android.Net.Uri.FromParts("mailto", string.Empty, null));

                emailIntent.PutExtra(Intent.ExtraEmail, email);
                emailIntent.AddFlags(ActivityFlags.NewTask);

                ParentFrafment.StartActivity(Intent.CreateChooser(emailIntent, "Send mail"));
            }

        }

        private SpannableString FormatReachOut()
        {
            var reachOutWord = "Reach out";
            var defaultPhrase = " if you need more time";
            var boldedResult = reachOutWord + defaultPhrase;
            SpannableString spannableString = new SpannableString(boldedResult);
            // Colors characters 0 to 9, the length of "Reach out", in RGB 40,147,216 and leaves "
            // if you need more time" uncolored. ExclusiveExclusive keeps text inserted at either
            // edge from taking the color.
            spannableString.SetSpan(new ForegroundColorSpan(new Color(40, 147, 216)), 0, reachOutWord.Length, SpanTypes.ExclusiveExclusive);
            return spannableString;
        }
    }
}
