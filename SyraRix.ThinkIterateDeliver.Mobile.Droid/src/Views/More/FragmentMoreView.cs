/*
 * Runs the "More" screen fragment shown inside the main view model's container. OnCreateView
 * inflates the layout, binds view-model properties and commands to the views, and routes
 * view-model events to platform actions: opening a web page activity, opening an email chooser,
 * and clearing analytics state on logout. A dark-mode checkbox writes the chosen theme into the
 * shared settings, then repaints colours and swaps every menu icon between light and dark SVG
 * variants. Sync progress from the host MainActivity drives a progress bar and locks the
 * clear-cache row until progress is zero. Every event, sync and messenger subscription made in
 * OnCreateView is removed again in OnDestroyView.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using FFImageLoading;
using FFImageLoading.Svg.Platform;
using FFImageLoading.Work;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Users;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using CoverImageView = SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls.CoverImageView;
using FFImageLoading.Cross;
using Android.Graphics;
using MvvmCross.Plugin.Color.Platforms.Android;
using Environment = SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using Android.Content.Res;
using Xamarin.Essentials;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.ExternalLogin;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.More
{
    /// <summary>
    /// Placed in the fragmentContent container of the main view model's host and pushed onto the
    /// back stack, so Back returns to the previously shown fragment; it fades in.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.fragmentContent,
        AddToBackStack = true, EnterAnimation = Resource.Animation.fadein)]
    [Register(nameof(FragmentMoreView))]
    public class FragmentMoreView : TIDBaseMvxFragment<MoreViewModel>
    {
        /// <summary>
        /// Profile widget built in OnCreateView and handed to both the full-name label and the
        /// avatar, so all three refer to one instance.
        /// </summary>
        private FragmentUserProfileWidget vUserProfile;
        private FragmentInfoView infoView;
        /// <summary>
        /// The messenger and its subscription token are kept as fields because OnDestroyView needs
        /// the token to unsubscribe.
        /// </summary>
        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _mvxSubscriptionToken;
        private ILoginResponseHandler _loginResponseHandler;
        private IDialogService _dialogService;
        private IRateProvider _rateProvider;
        /// <summary>
        /// Clear-cache text and row; SetProgress changes their enabled state, alpha and colour as
        /// sync progress changes.
        /// </summary>
        private TextView tvClearCache;
        private ProgressBar progressIndicator;
        private LinearLayout lnlClearCache;
        private AvatarView vAvatar;
        /// <summary>
        /// Holds CurentTheme as the int value of Themes; it is read on create, resume and each
        /// progress update, and written by the dark-mode checkbox.
        /// </summary>
        private ISettings settings;
        private TextView lblTitle;
        private TextView tvTenantUrl;
        private ExtendedPopupTextView lblFullName;
        private TextView lblJobTitle;
        private TextView lblHelp_Support;
        private TextView lblGiveAFeedback;
        private TextView lblPrivacyPolicy;
        private TextView lblTermsAndCondition;
        private TextView lblAppVersion;
        private TextView tvViewTutorial;
        private TextView tvDarkMode;
        private TextView lblLogout;
        private TextView lblAchievements;
        private TextView tvDraftIdeas;
        private LinearLayout top_separator;
        private CheckBox checkbox_dark_mode;
        /// <summary>
        /// Icon resource names come in light and dark pairs; LoadDarkModeImages picks one name from
        /// each pair for its matching image view.
        /// </summary>
        private const string CupDarkImage = "cup_dark.svg";
        private const string CupImage = "cup_blue.svg";
        private const string DraftIdeasImageDark = "draft_idea_icon_dark.svg";
        private const string DraftIdeasImage = "draft_idea_icon.svg";
        private const string AboutImage = "about_icon.svg";
        private const string HelpSupportImage = "help_support.svg";
        private const string GiveFeedbackImage = "give_feedback.svg";
        private const string PrivacyPolicyImage = "privacy_policy.svg";
        private const string TermsConditionsImage = "terms_conditions.svg";
        private const string ClearCacheImage = "clear_cash.svg";
        private const string ViewTutorialImage = "view_tutorial.svg";
        private const string DarkModeImage = "dark_mode.svg";
        private const string LogoutImage = "logout.svg";
        private const string AboutDarkImage = "about_dark.svg";
        private const string HelpSupportDarkImage = "help_support_dark.svg";
        private const string GiveFeedbackDarkImage = "give_feedback_dark.svg";
        private const string PrivacyPolicyDarkImage = "privacy_policy_dark.svg";
        private const string TermsConditionsDarkImage = "terms_conditions_dark.svg";
        private const string ClearCacheDarkImage = "clear_cache_dark.svg";
        private const string ViewTutorialDarkImage = "view_tutorial_dark.svg";
        private const string DarkModeDarkImage = "dark_mode_dark.svg";
        private const string LogoutDarkImage = "logout_dark.svg";
        /// <summary>
        /// Icon views whose SVG source is replaced whenever the theme changes or the fragment
        /// resumes.
        /// </summary>
        private MvxSvgCachedImageView ivAchievement;
        private MvxSvgCachedImageView ivDraftIdeas;
        private MvxSvgCachedImageView ivHelpSupport;
        private MvxSvgCachedImageView ivGiveFeedBack;
        private MvxSvgCachedImageView ivPrivacyPolicy;
        private MvxSvgCachedImageView ivTermsAndConditions;
        private MvxSvgCachedImageView ivAbout;
        private MvxSvgCachedImageView ivClearCache;
        private MvxSvgCachedImageView ivViewTutorial;
        private MvxSvgCachedImageView ivDarkMode;
        private MvxSvgCachedImageView ivLogout;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Settings are resolved first because the checkbox initialisation further down reads
            // the stored theme.
            settings = Mvx.IoCProvider.Resolve<ISettings>();

            // The base result is discarded; the view returned is the one from BindingInflate
            // below, which also gives the bindings their context.
            base.OnCreateView(inflater, container, savedInstanceState);
            Xamarin.Essentials.Platform.Init(Activity, savedInstanceState);

            // Inflated without a parent, so the layout is not attached here; the fragment manager
            // attaches the returned view.
            var view = this.BindingInflate(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Layout.fragment_more_view, null);
            progressIndicator = view.FindViewById<ProgressBar>(Resource.Id.progress_indicator);
            _loginResponseHandler = Mvx.IoCProvider.Resolve<ILoginResponseHandler>();
            _rateProvider = Mvx.IoCProvider.Resolve<IRateProvider>();
            _dialogService = Mvx.IoCProvider.Resolve<IDialogService>();

            // Each handler added here is removed in OnDestroyView. Any new event hooked up here
            // needs a matching removal there, or the view model keeps calling into a destroyed
            // fragment.
            ViewModel.OnViewPrivacyPolicy += ShowPrivacyPolicy;
            ViewModel.OnViewTermsAndConditions += ShowTermsAndConditions;
            ViewModel.OnOpenHelp += SendEmail;
            ViewModel.OnLogOut += ViewModel_OnLogOut;

            tvDraftIdeas = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.tvDraftIdeas);
            lblAchievements = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.lblAchievements);
            lblTitle = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.lblTitle);
            lblJobTitle = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.lblJobTitle);
            lblHelp_Support = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.lblHelp_Support);
            lblGiveAFeedback = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.lblGiveAFeedback);
            lblPrivacyPolicy = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.lblPrivacyPolicy);
            lblTermsAndCondition = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.lblTermsAndCondition);
            lblAppVersion = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.lblAppVersion);
            tvViewTutorial = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.tvViewTutorial);
            tvDarkMode = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.tvDarkMode);
            lblLogout = view.FindViewById<TextView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.lblLogout);
            top_separator = view.FindViewById<LinearLayout>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.top_separator);

            // Views held only in locals are used just for bindings or click handlers inside this
            // method and are not touched later.
            var vCoverImageView = view.FindViewById<CoverImageView>(Resource.Id.vCoverImage);
            vAvatar = view.FindViewById<AvatarView>(Resource.Id.avAvatar);
            lblFullName = view.FindViewById<ExtendedPopupTextView>(Resource.Id.lblFullName);
            var jobTitleLabel = view.FindViewById<TextView>(Resource.Id.lblJobTitle);
            var viewTermsCondition = view.FindViewById<LinearLayout>(Resource.Id.viewTermsCondition);
            var viewRateApp = view.FindViewById<LinearLayout>(Resource.Id.viewRateApp);
            var viewPrivacyPoliccy = view.FindViewById<LinearLayout>(Resource.Id.viewPrivacyPoliccy);
            var viewHelpSupport = view.FindViewById<LinearLayout>(Resource.Id.viewHelpSupport);
            var viewAchievements = view.FindViewById<LinearLayout>(Resource.Id.about_section);
            var viewDraft = view.FindViewById<LinearLayout>(Resource.Id.viewDraft);
            ivAchievement = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAchivement);
            ivDraftIdeas = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivDraftIdeas);
            ivHelpSupport = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivHelpSupport);
            ivGiveFeedBack = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivGiveFeedBack);
            ivPrivacyPolicy = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivPrivacyPolicy);
            ivTermsAndConditions = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivTermsAndConditions);
            ivAbout = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAbout);
            ivClearCache = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivClearCache);
            ivViewTutorial = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivViewTutorial);
            ivDarkMode = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivDarkMode);
            ivLogout = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivLogout);
            lnlClearCache = view.FindViewById<LinearLayout>(Resource.Id.lnlClearCache);

            var viewLogout = view.FindViewById<LinearLayout>(Resource.Id.viewLogout);
            var viewMobileFooterBottom = view.FindViewById<LinearLayout>(Resource.Id.principal);
            tvClearCache = view.FindViewById<TextView>(Resource.Id.tvClearCache);

            tvTenantUrl = view.FindViewById<TextView>(Resource.Id.tvTenantUrl);
            var clearCacheLayoutColor = view.FindViewById<TextView>(Resource.Id.lblClearCacheLayoutColor);

            var viewTutorialLayout = view.FindViewById<LinearLayout>(Resource.Id.viewTutorial);
            // Setting Checked from code does not raise Click, so restoring the stored theme here
            // does not rerun the theme-switch logic.
            checkbox_dark_mode = view.FindViewById<CheckBox>(Resource.Id.checkbox_dark_mode);
            checkbox_dark_mode.Click += Checkbox_dark_mode_Click;
            // Only a stored dark value checks the box; any other value leaves it unchecked and is
            // treated as light.
            if (settings.CurentTheme == (int)Themes.dark) checkbox_dark_mode.Checked = true;

            var rlViewStyle = view.FindViewById<RelativeLayout>(Resource.Id.rlViewStyle);

            // Bindings added to this set have no effect until set.Apply() is called below.
            var set = this.CreateBindingSet<FragmentMoreView, MoreViewModel>();

            var innerLayoutHolder = view.FindViewById<RelativeLayout>(Resource.Id.widget_container);
            var userProfileWidget = this.AddUserProfileWidget(innerLayoutHolder, this);
            // The widget is configured before it is shared with the label and avatar, so both
            // receive the same row-style instance.
            userProfileWidget.TabBarShouldBePresented = true;
            
            userProfileWidget.IsRow = true;
            vUserProfile = userProfileWidget;
            lblFullName.UserProfileWidget = userProfileWidget;
            vAvatar.UserProfileWidget = userProfileWidget;
            vAvatar.IsCurrentUserAvatar = true;
            vAvatar.DownsampleWidth = 300.0;
            // The avatar gets both the image path and the whole user object from the view model,
            // and it is flagged as the current user's avatar.
            set.Bind(vAvatar).For(v => v.ImagePath).To(vm => vm.Avatar);
            set.Bind(vAvatar).For(v => v.UserProfile).To(vm => vm.CurrentUser);

            set.Bind(lblFullName).For(v => v.Text).To(vm => vm.Fullname);
            // Binds through the CurrentUser.UserId path, so the label's UserId updates when either
            // CurrentUser or its UserId changes.
            set.Bind(lblFullName).For(v => v.UserId).To(vm => vm.CurrentUser.UserId);
            set.Bind(jobTitleLabel).For(v => v.Text).To(vm => vm.JobTitle);

            // "Click" bindings run the named view-model command when the row is tapped; the
            // privacy, terms, help and logout commands then come back to this fragment through the
            // events hooked above.
            set.Bind(viewMobileFooterBottom).For("Click").To(vm => vm.ShowAppVersionAlert);
            set.Bind(viewHelpSupport).For("Click").To(vm => vm.OpenHelp);
            set.Bind(viewAchievements).For("Click").To(vm => vm.ShowAchievementsCommand);
            set.Bind(viewDraft).For("Click").To(vm => vm.ShowDraftIdeasCommand);
            set.Bind(viewLogout).For("Click").To(vm => vm.LogOut);
            set.Bind(lnlClearCache).For("Click").To(vm => vm.PurgeLocalCache);
            set.Bind(viewPrivacyPoliccy).For("Click").To(vm => vm.ViewPrivacyPolicy);
            set.Bind(viewTermsCondition).For("Click").To(vm => vm.ViewTermsAndConditions);
            set.Bind(vCoverImageView).For(v => v.ImagePath).To(vm => vm.OrganizationLogoUrl);
            set.Bind(clearCacheLayoutColor).For(v => v.Text).To(vm => vm.CurrentEnviroment);
            // The "Hidden" target turns the cover logo's visibility on or off from IsHiddenLogo.
            set.Bind(vCoverImageView).For("Hidden").To(vm => vm.IsHiddenLogo);
            set.Bind(tvTenantUrl).For(v => v.Text).To(vm => vm.TenantUrl);
            set.Bind(viewTutorialLayout).For("Click").To(vm => vm.ViewTutorialVideo);
            // Apply activates every binding collected above in one step.
            set.Apply();

            // Subscribes only when the layout contains a progress bar; OnDestroyView checks the
            // same condition so the subscription and its removal stay paired. The host activity
            // must be a MainActivity for this cast to work.
            if(progressIndicator != null)
                (Activity as MainActivity).InitialSyncState.SyncProgressChanged += SetProgress;

            // Rating is handled directly by the native rate provider rather than through a
            // view-model command.
            viewRateApp.Click += (sender, e) =>
            {
                _rateProvider.RateOrGiveFeedbackApp();
            };

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // While this view exists, any published OpenSafariMessage triggers DoLogout.
            _mvxSubscriptionToken = _messenger.Subscribe<OpenSafariMessage>(DoLogout);


            // Tapping anywhere on the style row goes through the checkbox, so the row and the box
            // share one theme-switch path.
            rlViewStyle.Click += RlViewStyle_Click;


            return view;
        }

        private void RlViewStyle_Click(object sender, EventArgs e)
        {
            // PerformClick toggles Checked and then raises Click, so Checkbox_dark_mode_Click
            // reads the new state.
            checkbox_dark_mode.PerformClick();
        }

        /// <summary>
        /// Stores the chosen theme, sets the activity theme and repaints. Views that already exist
        /// keep the colours resolved at inflation, so the repaint is done by hand.
        /// </summary>
        private void Checkbox_dark_mode_Click(object sender, EventArgs e)
        {
            // Reads the state after the toggle: checked means dark, unchecked means light.
            var isChecked = (sender as CheckBox).Checked;
            if (isChecked)
            {
                settings.CurentTheme = (int)Themes.dark;
                Activity.SetTheme(Resource.Style.AppTheme_Dark);
                UpdateUIThemeImidiatelly(Themes.dark);
            }
            else 
            {
                settings.CurentTheme = (int)Themes.light;
                Activity.SetTheme(Resource.Style.AppTheme_Light);

                UpdateUIThemeImidiatelly(Themes.light);
            }
        }

        /// <summary>
        /// Colours every themed label, the fragment background, the MainActivity tab bar and the
        /// separator drawable with fixed values for the chosen theme, then reloads the icons to
        /// match.
        /// </summary>
        private void UpdateUIThemeImidiatelly(Themes theme)
        {
            Color textColor;
            if (theme == Themes.light)
            {
                // Light palette: white background, one dark text colour for most labels, and a
                // separate colour for the job title.
                this.View.SetBackgroundColor(Color.White);
                lblAchievements.SetTextColor(Color.ParseColor("#de000000"));
                tvDraftIdeas.SetTextColor(Color.ParseColor("#de000000"));
                lblTitle.SetTextColor(Color.ParseColor("#de000000"));
                tvTenantUrl.SetTextColor(Color.ParseColor("#de000000"));
                lblFullName.SetTextColor(Color.ParseColor("#de000000"));
                lblJobTitle.SetTextColor(Color.ParseColor("#8b000000"));
                lblHelp_Support.SetTextColor(Color.ParseColor("#de000000"));
                lblGiveAFeedback.SetTextColor(Color.ParseColor("#de000000"));
                lblPrivacyPolicy.SetTextColor(Color.ParseColor("#de000000"));
                lblTermsAndCondition.SetTextColor(Color.ParseColor("#de000000"));
                lblAppVersion.SetTextColor(Color.ParseColor("#de000000"));
                tvClearCache.SetTextColor(Color.ParseColor("#de000000"));
                tvViewTutorial.SetTextColor(Color.ParseColor("#de000000"));
                tvDarkMode.SetTextColor(Color.ParseColor("#de000000"));
                lblLogout.SetTextColor(Color.ParseColor("#de000000"));
                (Activity as MainActivity).SetTabTheme(Color.White);
                top_separator.SetBackgroundResource(Resource.Drawable.border);
                LoadDarkModeImages(false);
                textColor = Color.ParseColor("#1d2733");
            }
            else
            {
                // Dark palette: the background and tab bar share one dark colour, most text is
                // white, and the job title gets its own grey.
                this.View.SetBackgroundColor(Color.ParseColor("#1d2733"));
                lblTitle.SetTextColor(Color.White);
                tvTenantUrl.SetTextColor(Color.White);
                lblFullName.SetTextColor(Color.White);
                lblJobTitle.SetTextColor(Color.ParseColor("#c8c7cc"));
                lblAchievements.SetTextColor(Color.White);
                tvDraftIdeas.SetTextColor(Color.White);
                lblHelp_Support.SetTextColor(Color.White);
                lblGiveAFeedback.SetTextColor(Color.White);
                lblPrivacyPolicy.SetTextColor(Color.White);
                lblTermsAndCondition.SetTextColor(Color.White);
                lblAppVersion.SetTextColor(Color.White);
                tvClearCache.SetTextColor(Color.White);
                tvViewTutorial.SetTextColor(Color.White);
                tvDarkMode.SetTextColor(Color.White);
                lblLogout.SetTextColor(Color.White);
                (Activity as MainActivity).SetTabTheme(Color.ParseColor("#1d2733"));
                top_separator.SetBackgroundResource(Resource.Drawable.border_dark);
                LoadDarkModeImages(true);

                textColor = Color.White;
            }
        }

        /// <summary>
        /// Tints the dark-mode checkbox. Each of the four state specs maps to the same colour, so
        /// the tint stays the same across enabled, checked and pressed states.
        /// </summary>
        private void SetupChackBox(Color checkBoxColor)
        {
            int[][] states = new[] {
                new[] { Android.Resource.Attribute.StateEnabled },
                new[] { Android.Resource.Attribute.StateEnabled }, //enabled
                new[] {Android.Resource.Attribute.StateChecked},
                new[] {Android.Resource.Attribute.StatePressed},
            };
            int[] colors = new[]
            {
                (int)checkBoxColor,
                (int)checkBoxColor,
                (int)checkBoxColor,
                (int)checkBoxColor,
            };
            // Each entry in states pairs with the entry at the same index in colors, so the two
            // arrays must stay the same length.
            var myList = new ColorStateList(states, colors);
            checkbox_dark_mode.ButtonTintList = myList;
        }
        

        /// <summary>
        /// On every resume, brings the progress bar and clear-cache row up to the current sync
        /// value, then reloads the icon set for the stored theme.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            SetProgress((Activity as MainActivity).InitialSyncState.LoadingProgress);
            if (settings.CurentTheme == (int)Themes.dark)
            {
                LoadDarkModeImages(true);
            }
            else 
            {
                LoadDarkModeImages(false);
            }
        }

        /// <summary>
        /// Progress arrives as a fraction: 0.42 sets the bar to 42, disables the clear-cache row
        /// and dims its text to 0.26 alpha. Only exactly 0 enables the row at full alpha. Nothing
        /// happens when the layout has no progress bar.
        /// </summary>
        public void SetProgress(float progress)
        {
            if (progressIndicator != null)
            {
                progressIndicator.Progress = (int)(progress * 100);
                lnlClearCache.Enabled = progress == 0;
                tvClearCache.Alpha = progress == 0 ? 1.0f : 0.26f;
                // Each update also resets the clear-cache text to plain black or white for the
                // stored theme, replacing the palette colour set by UpdateUIThemeImidiatelly.
                if(settings.CurentTheme == (int)Themes.light)
                    tvClearCache.SetTextColor(Color.Black);
                else tvClearCache.SetTextColor(Color.White);

            }
        }

        /// <summary>
        /// Undoes every subscription from OnCreateView: view-model events, sync progress (under the
        /// same progress-bar condition) and the messenger token.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            ViewModel.OnOpenHelp -= SendEmail;
            ViewModel.OnViewPrivacyPolicy -= ShowPrivacyPolicy;
            ViewModel.OnViewTermsAndConditions -= ShowTermsAndConditions;
            ViewModel.OnLogOut -= ViewModel_OnLogOut;
            if (progressIndicator != null)
                (Activity as MainActivity).InitialSyncState.SyncProgressChanged -= SetProgress;
            
            _messenger.Unsubscribe<OpenSafariMessage>(_mvxSubscriptionToken);
        }

        /// <summary>
        /// Signs out of the external login provider for this activity, then navigates to the
        /// enrollment email screen. Navigation waits until the logout call completes.
        /// </summary>
        private async void DoLogout(OpenSafariMessage ev)
        {
            var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            var externalLogin = Mvx.IoCProvider.Resolve<IExternalLoginService>();
            await externalLogin.Logout(Activity);
            await navigationService.Navigate<EnrollmentEmailViewModel>();
        }
        /// <summary>
        /// The path is appended to the environment-specific root in OpenRootUrl.
        /// </summary>
        private void ShowPrivacyPolicy()
        {
            OpenRootUrl("/privacy-policy/");
        }

        private void ShowTermsAndConditions()
        {
            OpenRootUrl("/terms/");
        }

        private void OpenRootUrl(string url)
        {
            var configurationManager = Mvx.IoCProvider.Resolve<IConfigurationManager>();
            string serviceUrl;

            if (configurationManager.ServerContext.Current.DiscoveryEnvironment == Environment.EnvironmentType.Production)
            {
                serviceUrl = configurationManager.ServerContext.Current.RootService + url;
            }
            else
            {
                var rootServiceSchemeSplitted = configurationManager.ServerContext.Current.RootService.Split(new[] { "//" }, StringSplitOptions.None);
                serviceUrl = string.Format("{0}//{1}.{2}{3}", rootServiceSchemeSplitted[0], configurationManager.ServerContext.Current.DiscoveryEnvironment, rootServiceSchemeSplitted[1], url);
            }

            // NoHistory keeps the web page activity out of the back stack once the user leaves it.
            // The URL travels in the extras under "url".
            var intendPrivacyPolicy = new Intent(Activity, typeof(WebViewActivity));
            intendPrivacyPolicy.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearWhenTaskReset | ActivityFlags.NoHistory);
            var bundle = new Bundle();
            bundle.PutString("url", serviceUrl);
            intendPrivacyPolicy.PutExtras(bundle);
            this.StartActivity(intendPrivacyPolicy);
        }

        /// <summary>
        /// Builds a mailto SENDTO intent so only email apps handle it; the recipient goes in
        /// ExtraEmail and the user chooses an app from the chooser.
        /// </summary>
        private void SendEmail(string preferredEmail)
        {
            string[] recipients = { "support@helpdesk.example" };

            var emailIntent = new Intent(Intent.ActionSendto, Android.Net.Uri.FromParts("mailto", string.Empty, null));
            emailIntent.PutExtra(Intent.ExtraEmail, recipients);
            emailIntent.AddFlags(ActivityFlags.NewTask);
            this.StartActivity(Intent.CreateChooser(emailIntent, "Send mail"));
        }

        /// <summary>
        /// On logout, resets the saved instance of the analytics widget.
        /// </summary>
        private void ViewModel_OnLogOut()
        {
            GlobalAnalyticWidget.ResetSavedInstance();
        }

        public async override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            
        }

        /// <summary>
        /// Does nothing when the path or the view is null. Otherwise it loads the compiled SVG
        /// resource, renders it at a width of 200 through the SVG resolver, and places it into the
        /// view.
        /// </summary>
        private void LoadSvg(string imagePath, MvxSvgCachedImageView image)
        {
            if (imagePath != null && image != null)
            {
                var dataResolver = new SvgDataResolver(width: 200);
                FFImageLoading.ImageService.Instance
                                 .LoadCompiledResource(imagePath)
                                 .WithCustomDataResolver(dataResolver)
                                 .Into(image);
            }
        }

        /// <summary>
        /// Assigns all eleven icon views, one variant each: dark names when isDarkMode is true,
        /// light names otherwise.
        /// </summary>
        private void LoadDarkModeImages(bool isDarkMode)
        {
            if (isDarkMode)
            {
                LoadSvg(HelpSupportDarkImage, ivHelpSupport);
                LoadSvg(GiveFeedbackDarkImage, ivGiveFeedBack);
                LoadSvg(PrivacyPolicyDarkImage, ivPrivacyPolicy);
                LoadSvg(TermsConditionsDarkImage, ivTermsAndConditions);
                LoadSvg(AboutDarkImage, ivAbout);
                LoadSvg(ClearCacheDarkImage, ivClearCache);
                LoadSvg(ViewTutorialDarkImage, ivViewTutorial);
                LoadSvg(DarkModeDarkImage, ivDarkMode);
                LoadSvg(LogoutDarkImage, ivLogout);
                LoadSvg(DraftIdeasImageDark, ivDraftIdeas);
                LoadSvg(CupDarkImage, ivAchievement);
            }

            else
            {
                LoadSvg(HelpSupportImage, ivHelpSupport);
                LoadSvg(GiveFeedbackImage, ivGiveFeedBack);
                LoadSvg(PrivacyPolicyImage, ivPrivacyPolicy);
                LoadSvg(TermsConditionsImage, ivTermsAndConditions);
                LoadSvg(AboutImage, ivAbout);
                LoadSvg(ClearCacheImage, ivClearCache);
                LoadSvg(ViewTutorialImage, ivViewTutorial);
                LoadSvg(DarkModeImage, ivDarkMode);
                LoadSvg(LogoutImage, ivLogout);
                LoadSvg(DraftIdeasImage, ivDraftIdeas);
                LoadSvg(CupImage, ivAchievement);
            }
            
        }
    }
}
