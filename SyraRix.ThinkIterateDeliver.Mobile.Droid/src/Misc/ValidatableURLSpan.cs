using Android.App;
using Android.Content;
using Android.Net;
using Android.Text.Style;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc
{
    /// <summary>
    /// A clickable text span that checks its URL before opening it. Well-formed absolute URLs go to
    /// an external app, and anything else shows an alert through the injected dialog service.
    /// </summary>
    public class ValidatableURLSpan : ClickableSpan
    {
        private readonly IDialogService _dialogService;

        private readonly string _url;

        public ValidatableURLSpan(string url, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _url = url;
        }

        public override void OnClick(View widget)
        {

            if (System.Uri.IsWellFormedUriString(_url, UriKind.Absolute))
            {
                try
                {
                    var openURL = new Intent(Intent.ActionView, Android.Net.Uri.Parse(_url));
                    // Starting from Application.Context, which is not an activity, requires
                    // NewTask. NoHistory and ClearTask keep the opened app out of this app's back
                    // stack.
                    openURL.AddFlags(ActivityFlags.NewTask);
                    openURL.AddFlags(ActivityFlags.NoHistory);
                    openURL.AddFlags(ActivityFlags.ClearTask);

                    Application.Context.StartActivity(openURL);
                }
                catch (ActivityNotFoundException)
                {
                    Toast.MakeText(Application.Context, "No application can handle this request. Please install a webbrowser", ToastLength.Long).Show();
                }
            }
            else
            {
                _dialogService.ShowAlert("Sorry, the requested link cannot be opened", "There might be a typing error in the address.");
            }
        }
    }
}
