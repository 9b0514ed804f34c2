/*
 * Android fragment for the enrollment email screen. It binds the email field, its error state, the
 * buttons and a busy overlay to EnrollmentEmailViewModel. When the view model's ShowSSO becomes
 * true, the bound setter starts an external login. A successful login leads to the data agreement
 * screen or the main screen; a failed one shows an alert. The Enter key runs NextCommand, the info
 * button runs onboarding navigation, and the view model's OnViewMoreInfo event opens a web page.
 * That event is subscribed in OnCreateView and unsubscribed in OnDestroyView.
 */
using Acr.UserDialogs;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Org.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Gdpr;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.ExternalLogin;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.More;
using System;
using Xamarin.Essentials;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Login
{
    /// <summary>
    /// Shown in content_frame for InitialViewModel and added to the back stack, so Back returns to
    /// the previous fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(InitialViewModel), Resource.Id.content_frame, AddToBackStack = true,
        EnterAnimation = Resource.Animation.slide_in_right)]
    [Register("FragmentEnrollmentEmailView")]
    public class FragmentEnrollmentEmailView : MvxFragment<EnrollmentEmailViewModel>, View.IOnClickListener
    {
        EditText _email;
        private bool _showSSO;
        RelativeLayout overlay;

        /// <summary>
        /// Target of the vm.ShowSSO binding. Only a true value acts: each true assignment starts a
        /// new login, while false is just stored.
        /// </summary>
        public bool ShowSSO
        {
            get
            {
                return _showSSO;
            }
            set
            {
                _showSSO = value;
                if (_showSSO)
                {
                    ShowSSOLogin();
                }
            }
        }

        /// <summary>
        /// Awaits Login with the activity, tenant key, email and the onboarding flow. If the login
        /// succeeds without GDPR approval, it navigates to the data agreement screen. If it
        /// succeeds with approval, it stores the tenant creation date and opens the main screen. If
        /// it fails, it clears the busy flag and shows the returned message.
        /// </summary>
        private async void ShowSSOLogin()
        {
            var externalLogin = Mvx.IoCProvider.Resolve<IExternalLoginService>();
            var _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            var result = await externalLogin.Login(Activity, ViewModel.TenantKey, ViewModel.Email, Flow.Onboarding);
            var dialogService = Mvx.IoCProvider.Resolve<IDialogService>();
            if (result.Success)
            {
                if (!result.GdprApproved)
                {
                    AuthWebViewActivity.CurrentInstance?.Finish();
                    var userContext = Mvx.IoCProvider.Resolve<IUserContext>();

                    // The parameter holds the org id and username (with an empty return URL), a
                    // true flag, an empty string, and the organization creation date.
                    var data = new Tuple<GdprInputModel, bool, string, DateTimeOffset>(new GdprInputModel
                    {
                        OrgId = userContext.OrgId,
                        Username = userContext.EmailWithoutTenant,
                        ReturnUrl = string.Empty
                    }, true, string.Empty, ViewModel.SelctedOrganization.CreatedDate);
                    // This navigation overload completes only when the data agreement screen
                    // returns its bool, so loading is hidden first instead of staying up over that
                    // screen.
                    dialogService.HideLoading();
                    await _navigationService.Navigate<DataAgreementViewModel, Tuple<GdprInputModel,
                        bool, string, DateTimeOffset>, bool>(data);
                }
                else
                {
                    var settings = Mvx.IoCProvider.Resolve<ISettings>();
                    // .Date keeps only the calendar date, with the time set to midnight.
                    settings.TenantCreationDate =
                        ViewModel.SelctedOrganization.CreatedDate.Date;
                    await _navigationService.Navigate<MainViewModel>();
                }
            }
            else
            {
                ViewModel.IsBusy = false;
                await dialogService.ShowAlertWithActionAsync(string.Empty,
                result.UserMessage, this.GetText(Android.Resource.String.Ok), null);
            }
            // Runs after all three outcomes, closing any auth web view and hiding loading.
            AuthWebViewActivity.CurrentInstance?.Finish();
            dialogService.HideLoading();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
        Bundle savedInstanceState)
        {
            // Applied before inflation so the inflated views pick up the theme.
            ThemesDecorator.Instance().SetAppTheme(this.Activity);
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_email, null);

            _email = view.FindViewById<EditText>(Resource.Id.txtEmail);
            var emailLayout = view.FindViewById<ValidatableTextInputLayout>(Resource.Id.emailInputLayout);
            var moreInfoButton = view.FindViewById<ImageButton>(Resource.Id.infoButton);
            var requestDemoButton = view.FindViewById<Button>(Resource.Id.requestDemoButton);
            var notItAdminLink = view.FindViewById<Button>(Resource.Id.notItAdminLinkButton);
            moreInfoButton.SetOnClickListener(this);
            overlay = view.FindViewById<RelativeLayout>(Resource.Id.overlay);

            // Paired with the removal in OnDestroyView; without it, each view recreation would add
            // another handler to the view model.
            ViewModel.OnViewMoreInfo += ShowMoreInfo;

            var set = this.CreateBindingSet<FragmentEnrollmentEmailView, EnrollmentEmailViewModel>();
            set.Bind(_email).To(vm => vm.Email);
            // The email field is disabled while busy, through the inverse converter.
            set.Bind(_email).For(v => v.Enabled).To(vm => vm.IsBusy).WithConversion<InverseValueBooleanConverter>();
            set.Bind(emailLayout).For(v => v.Error).To(vm => vm.ErrorMessage);
            // NoOrganization drives both the error display and the hint style below.
            set.Bind(emailLayout).For(v => v.ErrorEnabled).To(vm => vm.NoOrganization);
            set.Bind(emailLayout).For(v => v.HintTextAppearance).To(vm => vm.NoOrganization).WithConversion<BoolToAppearanceStyleConverter>().OneWay();
            set.Bind(requestDemoButton).To(vm => vm.RequestDemoCommand);
            set.Bind(notItAdminLink).To(vm => vm.MoreInfoCommand);
            // The overlay is visible while busy and gone otherwise.
            set.Bind(overlay).For(x => x.Visibility).To(vm => vm.IsBusy).WithConversion<BoolToGoneVisibilityConverter>();
            set.Bind(this).For(x => x.ShowSSO).To(vm => vm.ShowSSO);
            _email.KeyPress += OnKeyPressed;

            // No binding transfers values, ShowSSO included, until Apply runs.
            set.Apply();

            return view;
        }

        public override void OnDestroyView()
        {
            // Called before the base teardown, while View and its window token still exist.
            HideSoftwareKeyboard();
            base.OnDestroyView();
            ViewModel.OnViewMoreInfo -= ShowMoreInfo;
        }

        private void ShowMoreInfo()
        {
            OpenUrl("https://www.vendor.example/en-us/services/innovation-platform");
        }

        /// <summary>
        /// WebViewActivity reads the address from the "url" extra. NoHistory drops it from history
        /// once it is left, and NewTask with NewDocument start it as its own task and document.
        /// </summary>
        private void OpenUrl(string url)
        {
            var intent = new Intent(Activity, typeof(WebViewActivity));
            intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.NewTask | ActivityFlags.NewDocument);
            Bundle dataBundle = new Bundle();

            dataBundle.PutString("url", url);

            intent.PutExtras(dataBundle);

            StartActivity(intent);
        }

        /// <summary>
        /// Keys other than Enter stay unhandled so the EditText still receives them. For Enter,
        /// both Down and Up are consumed, but only Down runs NextCommand, so one press runs it
        /// once.
        /// </summary>
        private void OnKeyPressed(object sender, View.KeyEventArgs e)
        {
            e.Handled = false;

            if (e.KeyCode == Keycode.Enter)
            {
                if (e.Event.Action == KeyEventActions.Down)
                    ViewModel.NextCommand.Execute();
                e.Handled = true;
            }
        }

        /// <summary>
        /// infoButton is the only view registered with this listener, so every click here means
        /// onboarding.
        /// </summary>
        public void OnClick(View v)
        {
            ViewModel?.NavigateToOnBoardingCommand.Execute();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Resets busy each time the view is created, such as on return from the back stack, so
            // the overlay hides and the field re-enables.
            if (ViewModel != null) ViewModel.IsBusy = false;
        }

        void HideSoftwareKeyboard()
        {
            // Without a view there is no window token to hide the keyboard from.
            if (View != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(View.WindowToken, 0);
            }
        }
    }
}
