/*
 * Shows the login screen for a LoginViewModel and connects its widgets to that view model.
 * OnCreateView inflates the layout, wires the social-login buttons and binds error, busy, branding
 * and provider-visibility state from the view model's Organization, so the screen reshapes itself
 * when those values change. The Facebook, Google and Apple buttons resolve an
 * IExternalLoginService from the IoC container, while Enter in the password field and the close
 * button run view-model commands. OnDestroyView hides the keyboard and detaches the click handlers
 * added in OnCreateView.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.ExternalLogin;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using MvvmCross;
using Android.Views.InputMethods;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Login
{
    /// <summary>
    /// Presented inside content_frame of the InitialViewModel host and added to the back stack, so
    /// Back returns to the previous fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(InitialViewModel), Resource.Id.content_frame,
        AddToBackStack = true, EnterAnimation = Resource.Animation.activity_slide_up_enter)]
    public class FragmentLoginView : MvxFragment<LoginViewModel>, View.IOnClickListener
    {
        private EditText tbPassword;
        private ProgressBar activityIndicator;
        private ImageButton ibFacebook,
            ibGoogle,
            ibApple;

        private Button btnForgotPassword;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The theme is applied to the host activity before inflation so the inflated views are
            // created under it.
            ThemesDecorator.Instance().SetAppTheme(Activity);
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with no parent; the fragment host attaches the returned view to its
            // container.
            var view = this.BindingInflate(Resource.Layout.fragment_login, null);
            var controlEmail = view.FindViewById<ValidatableTextInputLayout>(Resource.Id.controlEmail);
            activityIndicator = view.FindViewById<ProgressBar>(Resource.Id.activityIndicator);
            var ivLogo = view.FindViewById<AppImageView>(Resource.Id.ivLogo);
            var linearLayoutSocialButtons = view.FindViewById<LinearLayout>(Resource.Id.linearLayoutSocialButtons);
            var tvSignup = view.FindViewById<TextView>(Resource.Id.action_sign_up_label);

            ibFacebook = view.FindViewById<ImageButton>(Resource.Id.ibFacebook);
            ibGoogle = view.FindViewById<ImageButton>(Resource.Id.ibGoogle);
            ibApple = view.FindViewById<ImageButton>(Resource.Id.ibApple);

            // These handlers are removed again in OnDestroyView, which is why they are named
            // methods rather than lambdas.
            ibFacebook.Click += IbFacebook_Click;
            ibGoogle.Click += IbGoogle_Click;
            ibApple.Click += IbApple_Click;

            ivLogo.IsCacheEnabled = true;

            btnForgotPassword = view.FindViewById<Button>(Resource.Id.btnForgotPassword);

            // The email field shows AuthIssueMessage as its error only while HasAuthIssue is true,
            // and its hint style switches with the same flag. Social buttons need two flags to
            // appear: the whole row is gone unless sign-up is enabled, and each button is also
            // gone unless its own provider flag is set.
            this.CreateBindingSet<FragmentLoginView, LoginViewModel>()
                .Bind<ValidatableTextInputLayout>(controlEmail).For(v => v.Error).To(vm => vm.AuthIssueMessage)
                .Bind<ValidatableTextInputLayout>(controlEmail).For(v => v.ErrorEnabled).To(vm => vm.HasAuthIssue)
                .Bind<ValidatableTextInputLayout>(controlEmail).For(v => v.HintTextAppearance)
                    .To(vm => vm.HasAuthIssue).WithConversion<BoolToAppearanceStyleConverter>().OneWay()
                .Bind<ProgressBar>(activityIndicator).For(v => v.Visibility)
                    .To(vm => vm.IsBusy).WithConversion<BoolToVisibilityConverter>()
                .Bind<AppImageView>(ivLogo).For(v => v.ImagePath)
                    .To(vm => vm.Organization.LogoUrl)
                .Bind<TextView>(tvSignup).For(v => v.Visibility)
                    .To(vm => vm.Organization.IsSignUpEnabled).WithConversion<BoolToGoneVisibilityConverter>()
                .Bind<LinearLayout>(linearLayoutSocialButtons).For(v => v.Visibility)
                    .To(vm => vm.Organization.IsSignUpEnabled).WithConversion<BoolToGoneVisibilityConverter>()
                .Bind<ImageButton>(ibFacebook).For(v => v.Visibility)
                    .To(vm => vm.Organization.IsFacebookOpenIdEnabled).WithConversion<BoolToGoneVisibilityConverter>()
                .Bind<ImageButton>(ibGoogle).For(v => v.Visibility)
                    .To(vm => vm.Organization.IsGoogleOpenIdEnabled).WithConversion<BoolToGoneVisibilityConverter>()
                .Bind<ImageButton>(ibApple).For(v => v.Visibility)
                    .To(vm => vm.Organization.IsAppleIdEnabled).WithConversion<BoolToGoneVisibilityConverter>()
                .Bind<Button>(btnForgotPassword).To(vm => vm.ForgotPasswordCommand)
                .Bind<Button>(btnForgotPassword).For(x => x.Enabled).To(vm => vm.IsBusy).WithConversion<InverseValueBooleanConverter>()
            .Apply();

            tbPassword = view.FindViewById<EditText>(Resource.Id.tbPassword);
            this.CreateBindingSet<FragmentLoginView, LoginViewModel>().Bind(tbPassword).To(vm => vm.Password).Apply();
            // Lets the Enter key submit the login form from the password field.
            tbPassword.KeyPress += OnKeyPressed;

            return view;
        }

        private void IbApple_Click(object sender, System.EventArgs e)
        {
            ShowExternalLogin(Flow.POST);
        }

        private void IbGoogle_Click(object sender, System.EventArgs e)
        {
            ShowExternalLogin(Flow.GOOGLE);
        }

        private void IbFacebook_Click(object sender, System.EventArgs e)
        {
            ShowExternalLogin(Flow.FACEBOOK);
        }

        /// <summary>
        /// Passes the Activity, the organization key, the typed email and the chosen flow to the
        /// external login service.
        /// </summary>
        private async void ShowExternalLogin(Flow externalFlowType)
        {
            var extService = Mvx.IoCProvider.Resolve<IExternalLoginService>();
            var externalAuthResult = await extService.Login(Activity, ViewModel.Organization.Key, ViewModel.Email, externalFlowType);
        }

        public override void OnDestroyView()
        {
            // Runs before base.OnDestroyView while View still holds a window token.
            HideSoftwareKeyboard();

            ibFacebook.Click -= IbFacebook_Click;
            ibGoogle.Click -= IbGoogle_Click;
            ibApple.Click -= IbApple_Click;

            base.OnDestroyView();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Looked up after base.OnViewCreated through this.View, the view returned by
            // OnCreateView.
            ImageButton ibClose = this.View.FindViewById<ImageButton>(Resource.Id.ibClose);
            ibClose.SetOnClickListener(this);
        }

        /// <summary>
        /// Keys are left unhandled by default so ordinary typing reaches the EditText. A single
        /// Enter press raises a Down and an Up event: both are marked handled, but LoginCommand
        /// runs only on Down, so one press sends one login.
        /// </summary>
        private void OnKeyPressed(object sender, View.KeyEventArgs e)
        {
            e.Handled = false;
            if (e.KeyCode == Keycode.Enter)
            {
                if (e.Event.Action == KeyEventActions.Down)
                    ViewModel.LoginCommand.Execute();
                e.Handled = true;
            }
        }

        public void OnClick(View v)
        {
            // The null-conditional skips the command when no view model is attached.
            ViewModel?.CancelCommand.Execute(null);
        }

        /// <summary>
        /// Does nothing when the fragment has no view; otherwise asks the input method manager to
        /// close the keyboard for the view's window.
        /// </summary>
        private void HideSoftwareKeyboard()
        {
            if (View != null)
            {
                var imm = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                imm.HideSoftInputFromWindow(View.WindowToken, default(HideSoftInputFlags));
            }
        }
    }
}
