/*
 * Plays an embedded video in a WebView inside the home content frame. OnCreateView inflates the
 * bound layout and attaches a chrome client whose progress event hides the spinner. It then
 * enables the WebView script and zoom settings, records in the resolved ISettings that the
 * tutorial was viewed, and loads an inline HTML page holding the iframe. OnResume and OnPause
 * toggle the host activity's IsTutorialVideoOpen flag. The toolbar back button runs the view
 * model's BackCommand.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.More;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views
{
    /// <summary>
    /// Slides in from the right and is added to the back stack, so system back pops it.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame_home, true, EnterAnimation = Resource.Animation.slide_in_right, AddToBackStack = true)]
    [Register("FragmentEducationalVideoView")]
    public class FragmentEducationalVideoView : MvxFragment<EducationalVideoViewModel>, View.IOnClickListener
    {
        private ProgressBar progressBar;
        private WebView displayYoutubeVideo;
        private CustomWebChromeClient client;

        private const string videoId = "zhnCsIh4954";
        private const string pageStyle = "{ margin: 0%; }";
        /// <summary>
        /// Built once per instance from the two constants. The zero body margin and the 100% iframe
        /// size make the player fill the WebView, and the query asks for controls and autoplay.
        /// </summary>
        private string frameVideo = $@"<html> <head> <style type=""text/css"">body {pageStyle}</style></head><body> <iframe width=""100%"" height=""100%"" src=""https://www.youtube.com/embed/{videoId}?controls=1&autoplay=1&rel=0"" modestbranding=""1"" frameborder=""0"" rel=""0"" allow=""autoplay; encrypted-media"" allowfullscreen=""allowFullScreen""></iframe></body></html>";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// The flag is set on every resume and cleared on every pause, so it is true only while
        /// this fragment is in the foreground.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            (this.Activity as MainActivity).IsTutorialVideoOpen = true;
        }

        public override void OnPause()
        {
            base.OnPause();
            (this.Activity as MainActivity).IsTutorialVideoOpen = false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_educational_video_activity, null);
            displayYoutubeVideo = view.FindViewById<WebView>(Resource.Id.webViewVideo);
            progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressBar1);

            // Kept in a field so OnDestroyView can detach the same handler. Each new view gets a
            // fresh client, so handlers never pile up.
            client = new CustomWebChromeClient();
            client.OnProgressChange += HideProgressBar;
            displayYoutubeVideo.SetWebChromeClient(client);

            var settings = displayYoutubeVideo.Settings;
            settings.JavaScriptEnabled = true;
            settings.SetPluginState(WebSettings.PluginState.On);
            settings.DomStorageEnabled = true;
            settings.JavaScriptCanOpenWindowsAutomatically = true;
            settings.SetAppCacheEnabled(true);
            // Scale 1, overview mode and wide viewport together make the page fit the view width.
            displayYoutubeVideo.SetInitialScale(1);
            settings.LoadWithOverviewMode = true;
            settings.UseWideViewPort = true;
            settings.AllowFileAccessFromFileURLs = true;

            // Recorded as soon as the view is built, whether or not the video ever plays.
            var settingsSections = Mvx.IoCProvider.Resolve<ISettings>();
            settingsSections.IsAlreadyViewTutorial = true;
            displayYoutubeVideo.LoadData(frameVideo, "text/html", "utf-8");
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The fragment itself is the click listener, so OnClick handles this button.
            var toolbarBack = this.View.FindViewById<ImageView>(Resource.Id.btn_back);
            toolbarBack.SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // Does nothing while no view model is attached.
            ViewModel?.BackCommand.Execute();
        }

        private void HideProgressBar()
        {
            progressBar.Visibility = ViewStates.Gone;
        }

        public override void OnDestroyView()
        {
            // Detaches before the view goes away so the client no longer calls into this fragment.
            client.OnProgressChange -= HideProgressBar;
            base.OnDestroyView();
        }
    }
}
