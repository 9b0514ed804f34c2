/*
 * Decides where the app goes when it starts and sets up its Android notification channel. A link
 * in the intent's data, or a "url" extra from a push notification, is handled only when a stored
 * login has a user, a UID and GDPR approval. In that case the user context is restored, the link
 * is registered with its parser, the main activity is started and the last server environment is
 * made current. Otherwise the view model sends the user to onboarding or to email enrollment. The
 * fragment in this file binds to the organizations view model and starts an external SSO login
 * whenever that view model sets a non-blank tenant request.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;

using Acr.UserDialogs;

using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;

using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.ExternalLogin;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Login
{
	/// <summary>
	/// Because of SingleTask, a link that arrives while this activity already exists is delivered
	/// to OnNewIntent rather than creating a second instance.
	/// </summary>
	[Activity(ScreenOrientation = ScreenOrientation.Portrait, ResizeableActivity = false, LaunchMode = LaunchMode.SingleTask)]
	[IntentFilter(new[] { Android.Content.Intent.ActionView },
		AutoVerify = true,
		Categories = new[] { Android.Content.Intent.CategoryBrowsable, Android.Content.Intent.CategoryDefault },
		DataScheme = "https",
		DataHost = "*.ideas-portal.example",
		DataPathPrefix = "/challenge",
		Label = "Innovation Platform")
	]

	[IntentFilter(new[] { Android.Content.Intent.ActionView },
		AutoVerify = true,
		Categories = new[] { Android.Content.Intent.CategoryBrowsable, Android.Content.Intent.CategoryDefault },
		DataScheme = "https",
		DataHost = "*.ideas-portal.example",
		DataPathPrefix = "/challenge",
		Label = "Innovation Platform")
	]
	public class InitialActivity : MvxActivity<InitialViewModel>
	{
		private ISecureStorageService _secureStorage;
        private ISettings _settings;

        public const string PushNotificationHighPriorityChannel = "com.albevia.tid.push.high";

        // Both link fields and the handled flag are reset on every PrepareSupportedUrls call, so a
        // link from an earlier intent never carries over to the next one.
        private Android.Net.Uri _urlEmail;
        private string _urlPush;
        // Set to true only when a link was routed to the main activity; OnCreate then skips its
        // own view model navigation.
        private bool _linkHandled;

        // MvvmCross setup is initialized before base.OnCreate, and both services are resolved
        // before PrepareSupportedUrls, which reads them.
        protected override void OnCreate(Bundle bundle)
		{
			UserDialogs.Init(this);

			var setup = MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext);
			setup.EnsureInitialized();

			base.OnCreate(bundle);
            CreateNotificationChannels();

			SetContentView(Resource.Layout.InitialActivity);
			_secureStorage = Mvx.IoCProvider.Resolve<ISecureStorageService>();
            _settings = Mvx.IoCProvider.Resolve<ISettings>();

			PrepareSupportedUrls();

			if (!_linkHandled)
			{
				// With no remembered user the flow starts at onboarding; a returning user goes to
				// email enrollment instead.
				if (string.IsNullOrEmpty(_settings.LastLogginedUser))
				{
					ViewModel?.NavigateToOnBoardingCommand.Execute();
				}
				else
				{
					ViewModel?.NavigateToEnrollmentEmailCommand.Execute();
				}
			}
		}

        private void CreateNotificationChannels()
        {
            // Notification channels exist only from API 26 (O) onward, so on older versions
            // nothing is created.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                string description = GetString(Resource.String.notification_channel_desc);
                NotificationImportance importance = NotificationImportance.High;
                NotificationChannel channel = new NotificationChannel(PushNotificationHighPriorityChannel, "Push notification channel", importance)
                {
                    Description = description
                };

                channel.EnableVibration(true);
                channel.LockscreenVisibility = NotificationVisibility.Public;

                // Builds an android.resource URI from the package name and the raw resource id, so
                // the channel plays the bundled sound.
                var path = "android.resource://" + ApplicationContext.PackageName + "/" + Resource.Raw.notification;
                var sound = Android.Net.Uri.Parse(path);
                var audioAttributes = new AudioAttributes.Builder()
                                .SetUsage(AudioUsageKind.Notification)
                                .SetFlags(AudioFlags.None).Build();

                channel.SetSound(sound, audioAttributes);

                NotificationManager notificationManager = NotificationManager.FromContext(this);
                notificationManager.CreateNotificationChannel(channel);
            }

        }


        // The activity's Intent is replaced so that PrepareSupportedUrls reads the new link. The
        // OnCreate fallback navigation does not run here, so an unhandled link leaves the current
        // screen in place.
        protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			Intent = intent;
			PrepareSupportedUrls();
		}

        private void PrepareSupportedUrls()
        {
			_urlEmail = Intent?.Data;
			_linkHandled = false;
			_urlPush = string.Empty;

            bool hasUrlParams = Intent.HasExtra("url");
            if (hasUrlParams)
            {
				_urlPush = Intent.GetStringExtra("url");
            }

            // When there is neither a data URI nor a push URL, the method returns early with
            // _linkHandled still false.
            if (_urlEmail == null && string.IsNullOrEmpty(_urlPush))
            {
                return;
            }

			var tokens = _secureStorage.LoginInfo;
			// All three conditions must hold, otherwise the link is ignored and OnCreate falls
			// back to its normal navigation.
			if (!string.IsNullOrEmpty(_settings.LastLogginedUser) && !string.IsNullOrEmpty(tokens.UID) && tokens.GdprApproved == true)
			{
				IUserContext userContext = Mvx.IoCProvider.Resolve<IUserContext>();
				_linkHandled = true;
				userContext.SetContext(tokens);

				var intent = new Intent(this, typeof(Main.MainActivity));
				// When both kinds of link are present, the push URL takes precedence and the email
				// URI is not parsed.
				if (!string.IsNullOrEmpty(_urlPush))
				{
					PushNotificationUrlParser.ParseAndRegisterUrl(_urlPush);
					StartActivityAndSaveConfig(intent);
				}
				else
				{
					var IsExperimentPost = _urlEmail != null && _urlEmail.ToString().Contains("workflow/experiment?postId");
					if (_urlEmail != null && !IsExperimentPost)
						EmailUrlParser.ParseAndRegisterUrl(_urlEmail.ToString());

					StartActivityAndSaveConfig(intent);
					
					if (IsExperimentPost)
                    {
                        // The googlechrome scheme asks for Chrome first. If starting that intent
                        // throws, for instance because no app handles the scheme, the bare catch
                        // retries with a plain view intent for the original link.
                        try
						{
							var uri = Android.Net.Uri.Parse("googlechrome://navigate?url=" + _urlEmail);
							var i = new Intent(Intent.ActionView, uri);
							i.AddFlags(ActivityFlags.NewTask);
							StartActivity(i);
						}
						catch
						{
							var i = new Intent(Intent.ActionView, _urlEmail);
							i.AddFlags(ActivityFlags.NewTask);
							StartActivity(i);
						}
					}

				}
			}
		}

		// After the activity is started, the environment saved in secure storage is made the
		// current server context.
		private void StartActivityAndSaveConfig(Intent intent)
		{
			StartActivity(intent);
			var configManager = Mvx.IoCProvider.Resolve<IConfigurationManager>();
			configManager.ServerContext.SetCurrent(_secureStorage.LastEnvironment);
		}

		public override void OnBackPressed()
		{
			base.OnBackPressed();
		}

		private void LaunchHomeScreen()
		{
			var intent = new Intent(Android.Content.Intent.ActionMain);
			intent.AddCategory(Android.Content.Intent.CategoryHome);
			intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded);
			StartActivity(intent);
		}
	}

	[MvxFragmentPresentation(typeof(InitialViewModel), Resource.Id.fragment_container,
		 addToBackStack: false)]
	[Register("FragmentOrganizationsView")]
	public class FragmentOrganizationsView : MvxFragment<OrganizationsViewModel>
	{
		private string _ssoTenantLoginRequest;

		/// <summary>
		/// Setting this property to a non-blank value immediately starts SSO login. The binding in
		/// OnCreateView feeds it from the view model.
		/// </summary>
		public string SSOTenantLoginRequest
		{
			get
			{
				return _ssoTenantLoginRequest;
			}
			set
			{
				_ssoTenantLoginRequest = value;
				if (!string.IsNullOrWhiteSpace(_ssoTenantLoginRequest))
				{
					ShowSSOLogin();
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The theme is applied before the layout is inflated, so the inflated views use it.
			ThemesDecorator.Instance().SetAppTheme(Activity);

			base.OnCreateView(inflater, container, savedInstanceState);
			var view = this.BindingInflate(Resource.Layout.FragmentOrganizationsView, null);

			var set = this.CreateBindingSet<FragmentOrganizationsView, OrganizationsViewModel>();
			set.Bind(this)
				.For(x => x.SSOTenantLoginRequest)
				.To(vm => vm.SSOTenantLoginRequest);

			set.Apply();

			return view;
		}

		private async void ShowSSOLogin()
		{
			var loginService = Mvx.IoCProvider.Resolve<IExternalLoginService>();
			var navigation = Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>();
			var dialogs = Mvx.IoCProvider.Resolve<IDialogService>();

			// Passes the tenant request, the email from the view model and the SSO flow. On
			// success a loading dialog is shown while navigating to the main view model; on
			// failure the service's message is shown in an alert with no title.
			var ssoResult = await loginService.Login(Activity, SSOTenantLoginRequest, ViewModel.UserEmail, Flow.SSO);
			if (ssoResult.Success)
			{
				dialogs.ShowLoading("Loggin in");
				await navigation.Navigate<MainViewModel>();
			}
			else
			{
				dialogs.ShowAlert(string.Empty, ssoResult.UserMessage);
			}
		}

        /// <summary>
        /// Going back is delegated to the view model's cancel command rather than handled here.
        /// </summary>
        public void GoBack()
		{
            ViewModel.CancelCommand.Execute();
		}
	}
}
