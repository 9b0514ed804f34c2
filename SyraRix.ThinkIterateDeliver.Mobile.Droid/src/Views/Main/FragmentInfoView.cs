/*
 * Shows the state of an InfoViewModel (no connection, something went wrong, connecting, lost
 * connection) as a snackbar on the activity on top. The view is never placed in a layout: the fragment
 * that asks for it (UIExtensions.AddInfoView) only listens to OnSnackbarAction, raised when the user
 * taps the snackbar's Retry. Connecting and LostConnection are chat connection states and show only
 * when IsChatConnectionMessageSupport is set.
 */
using System;
using System.ComponentModel;
using Android.Runtime;
using Google.Android.Material.Snackbar;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main
{
    [Register(nameof(FragmentInfoView))]
    public class FragmentInfoView : MvxFragment<InfoViewModel>
    {
        private Snackbar _snackbar;

        public bool IsChatConnectionMessageSupport { get; set; }

        public event Action OnSnackbarAction;

        public new InfoViewModel ViewModel
        {
            get => base.ViewModel;
            set
            {
                if (base.ViewModel != null)
                {
                    base.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }
                base.ViewModel = value;
                if (value != null)
                {
                    value.PropertyChanged += ViewModel_PropertyChanged;
                    UpdateSnackbar();
                }
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(InfoViewModel.Type) || e.PropertyName == nameof(InfoViewModel.HideInfoView))
            {
                UpdateSnackbar();
            }
        }

        private void UpdateSnackbar()
        {
            var type = ViewModel.Type;
            var isChatState = type == InfoViewType.Connecting || type == InfoViewType.LostConnection;
            var hidden = ViewModel.HideInfoView || type == InfoViewType.None || (isChatState && !IsChatConnectionMessageSupport);

            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>()?.Activity;
            var root = activity?.FindViewById(Android.Resource.Id.Content);
            if (root == null)
            {
                return;
            }
            activity.RunOnUiThread(() =>
            {
                _snackbar?.Dismiss();
                _snackbar = null;
                if (hidden)
                {
                    return;
                }
                _snackbar = Snackbar.Make(root, type.GetMessage(), Snackbar.LengthIndefinite);
                if (type != InfoViewType.Connecting)
                {
                    _snackbar.SetAction("Retry", v => OnSnackbarAction?.Invoke());
                }
                _snackbar.Show();
            });
        }
    }
}
