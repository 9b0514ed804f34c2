/*
 * Builds the deliver screen for a DeliverViewModel: it inflates the layout with bindings, sets up
 * the project list with paged loading, and binds container visibility, pull-to-refresh and the
 * retry buttons to view-model state. Sync progress from the hosting MainActivity's
 * InitialSyncState is pushed into a progress bar. The fragment subscribes SetProgress once the
 * bindings are applied, re-reads the current value in OnResume, and unsubscribes in OnDestroyView.
 * A snackbar action on the info view calls ViewModel.InitialRefresh(true).
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.DroidX;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Deliver;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Deliver
{
    public class FragmentDeliverView : MvxFragment<DeliverViewModel>
    {
        private FragmentInfoView infoView;
        /// <summary>
        /// May be null when the layout has no syncIndicator, so every use and the event
        /// subscription check it first.
        /// </summary>
        private ProgressBar progressIndicator;
        private MvxRecyclerView recyclerView;
        private MvxSwipeRefreshLayout lRefresh;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with a null root, so the layout is not attached to the container here; the
            // fragment host attaches the returned view.
            var view = this.BindingInflate(Resource.Layout.view_fragment_deliver, null);

            progressIndicator = view.FindViewById<ProgressBar>(Resource.Id.syncIndicator);

            infoView = this.AddInfoView();

            var lZeroScreen = view.FindViewById<RelativeLayout>(Resource.Id.l_zero_screen);
            var lDeliveries = view.FindViewById<RelativeLayout>(Resource.Id.l_deliveries);

            var lConnectionError = view.FindViewById<RelativeLayout>(Resource.Id.l_connection_error_container);
            var lNoData = view.FindViewById<RelativeLayout>(Resource.Id.l_no_data_container);

            lRefresh = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.l_refresh);
            var progress = view.FindViewById<ProgressBar>(Resource.Id.pr_loading);

            var retryConnectingButton = view.FindViewById<Button>(Resource.Id.retryConnectingButton);
            var retryRefreshButton = view.FindViewById<Button>(Resource.Id.retryButton);

            lRefresh.Refresh += LRefresh_Refresh;

            recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);

            if (recyclerView != null)
            {
                recyclerView.HasFixedSize = true;
                var lmanager = new LinearLayoutManager(Activity);
                // The listener is given the same layout manager that is set on the list below, so
                // the positions it reads are the ones actually laid out.
                var scrollListener = new LoadMoreOnScrollListener(lmanager) { LoadMoreCommand = ViewModel.LoadMoreCommand };
                recyclerView.AddOnScrollListener(scrollListener);
                var adapter = new MvxDeliverProjectAdapter(this.BindingContext, ViewModel);
                recyclerView.SetLayoutManager(lmanager);
                recyclerView.Adapter = adapter;
                recyclerView.SetLayoutManager(lmanager);
            }

            var set = this.CreateBindingSet<FragmentDeliverView, DeliverViewModel>();

            set.Bind(retryConnectingButton).For("Click").To(vm => vm.RefreshDeliverCommand);
            set.Bind(retryRefreshButton).For("Click").To(vm => vm.RefreshDeliverCommand);

            // Each container's Hidden state follows one view-model flag through
            // InverseValueBooleanConverter. lConnectionError and lRefresh both follow
            // IsInitialSyncFailed, and recyclerView and lNoData both follow IsAllDataFilled, so
            // each pair switches on the same flag.
            set.Bind(lConnectionError).For("Hidden").To(vm => vm.IsInitialSyncFailed).WithConversion<InverseValueBooleanConverter>();
            set.Bind(progress).For("Hidden").To(vm => vm.IsLoadingMore).WithConversion<InverseValueBooleanConverter>();

            set.Bind(recyclerView).For(v => v.ItemsSource).To(vm => vm.DeliverProjects);
            set.Bind(recyclerView).For("Hidden").To(vm => vm.IsAllDataFilled).WithConversion<InverseValueBooleanConverter>();

            set.Bind(recyclerView).For(v => v.Background).To(vm => vm.DeliverProjects.Count).WithConversion("Visibility");
            set.Bind(lRefresh).For(v => v.Refreshing).To(vm => vm.IsLoading);

            set.Bind(lRefresh).For("Refresh").To(vm => vm.RefreshDeliverCommand);

            set.Bind(lRefresh).For(v => v.Background).To(vm => vm.DeliverProjects.Count).WithConversion("Visibility");
            set.Bind(lRefresh).For("Hidden").To(vm => vm.IsInitialSyncFailed).WithConversion<InverseValueBooleanConverter>();
            set.Bind(lDeliveries).For("Hidden").To(vm => vm.IsZeroStateHidden).WithConversion<InverseValueBooleanConverter>();
            set.Bind(lNoData).For("Hidden").To(vm => vm.IsAllDataFilled).WithConversion<InverseValueBooleanConverter>();

            // None of the bindings above take effect until Apply runs, so it must follow the last
            // Bind call.
            set.Apply();

            // The subscription is made only when the bar exists, which matches the guarded
            // unsubscribe in OnDestroyView. The cast assumes the host activity is MainActivity.
            if (progressIndicator != null)
            {
                (Activity as MainActivity).InitialSyncState.SyncProgressChanged += SetProgress;
            }

            infoView.OnSnackbarAction += () => ViewModel.InitialRefresh(true);

            return view;
        }

        /// <summary>
        /// Clears the swipe spinner the moment the gesture fires. Refreshing is also bound to
        /// IsLoading, which drives the spinner while RefreshDeliverCommand loads.
        /// </summary>
        private void LRefresh_Refresh(object sender, EventArgs e)
        {
            (sender as MvxSwipeRefreshLayout).Refreshing = false;
        }

        /// <summary>
        /// Expects a fraction and scales it to 0–100 for the bar. 0.425f becomes 42, because the
        /// int cast truncates rather than rounds.
        /// </summary>
        public void SetProgress(float progress) 
        {
            if (progressIndicator != null)
            {
                progressIndicator.Progress = (int)(progress * 100);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Shows the current value on resume, including the first time, when no
            // SyncProgressChanged event may have arrived yet.
            SetProgress((Activity as MainActivity).InitialSyncState.LoadingProgress);
        }

        public override void OnDestroyView()
        {
            // Detaches from the activity's long-lived sync state so it stops calling into this
            // fragment once its view is gone.
            if (progressIndicator != null)
            {
                (Activity as MainActivity).InitialSyncState.SyncProgressChanged -= SetProgress;
            }

            base.OnDestroyView();
        }
    }
}
