/*
 * The data processing agreement (GDPR) screen: the platform's privacy policy in a web view, and an
 * Agree button bound to DataAgreementViewModel.AgreeCommand. It is shown in the content frame of the
 * activity that is open (the login activity or the main one); Back walks back through the pages the
 * user opened in the web view (CanGoBack/GoBack) before it leaves the screen.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main
{
    [MvxFragmentPresentation(FragmentContentId = Resource.Id.content_frame, AddToBackStack = true)]
    [Register(nameof(FragmentDataAgreementView))]
    public class FragmentDataAgreementView : MvxFragment<DataAgreementViewModel>
    {
        private const string PrivacyPolicyPath = "/privacy-policy/";

        private WebView _webView;
        private ProgressBar _progressBar;
        private GDPRWebViewClient _webViewClient;

        public bool CanGoBack => _webView != null && _webView.CanGoBack();

        public void GoBack() => _webView?.GoBack();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ThemesDecorator.Instance().SetAppTheme(Activity);
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.activity_web_view, null);

            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.progress_bar);
            _webView = view.FindViewById<WebView>(Resource.Id.webView);
            _webView.Settings.JavaScriptEnabled = true;
            _webViewClient = new GDPRWebViewClient();
            _webViewClient.OnLoadingStarted += ShowProgress;
            _webViewClient.OnLoadingFinished += HideProgress;
            _webView.SetWebViewClient(_webViewClient);

            var btnAgree = new Button(Context) { Id = Resource.Id.btnAgree, Text = "Agree" };
            ((ViewGroup)view).AddView(btnAgree, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));

            var set = this.CreateBindingSet<FragmentDataAgreementView, DataAgreementViewModel>();
            set.Bind(btnAgree).For("Click").To(vm => vm.AgreeCommand);
            set.Bind(btnAgree).For(v => v.Enabled).To(vm => vm.IsBusy).WithConversion<Core.Converters.InverseValueBooleanConverter>();
            set.Apply();

            _webView.LoadUrl(ViewModel.RootAppUrl.TrimEnd('/') + PrivacyPolicyPath);
            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            _webViewClient.OnLoadingStarted -= ShowProgress;
            _webViewClient.OnLoadingFinished -= HideProgress;
        }

        private void ShowProgress() => _progressBar.Visibility = ViewStates.Visible;

        private void HideProgress() => _progressBar.Visibility = ViewStates.Gone;
    }
}
