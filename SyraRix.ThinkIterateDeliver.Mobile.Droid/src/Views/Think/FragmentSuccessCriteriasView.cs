/*
 * Shows the success-criteria list screen as a fragment placed in the main view model's content
 * frame, added to the back stack and entering with a right-to-left animation. OnCreateView
 * inflates the layout with binding support, binds the list, the progress indicators, the
 * no-connection panel and both reload buttons to the view model, and then gives the list a layout
 * manager and a custom adapter. The info view's snackbar action, the try-connect button and the
 * reload button all run the same ReloadDataCommand. The back button handler is attached in
 * OnCreateView and detached in OnDestroyView, so those two steps must stay paired.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.SuccessCritera;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true, EnterAnimation = Resource.Animation.anim_right_left)]
    [Register("FragmentSuccessCriteriasView")]
    public class FragmentSuccessCriteriasView : MvxFragment<SuccessCriteriasViewModel>
    {
        private ImageButton btnBack;
        private FragmentInfoView infoView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The layout is inflated with a null root, so it is not attached to the container
            // here; the returned view is what the fragment shows.
            var view = this.BindingInflate(Resource.Layout.survey_section_5, null);

            var progressResult = view.FindViewById<ProgressBar>(Resource.Id.progressResult);
            var successCriteriasRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.successCriteriasRecyclerView);
            var noConnectionView = view.FindViewById<RelativeLayout>(Resource.Id.noConnectionView);
            var tryConnectButton = view.FindViewById<Button>(Resource.Id.tryConnectButton);
            var progressLayout = view.FindViewById<RelativeLayout>(Resource.Id.progressLayout);
            var reloadDataButton = view.FindViewById<Button>(Resource.Id.reloadDataButton);

            var bindingSet = this.CreateBindingSet<FragmentSuccessCriteriasView, SuccessCriteriasViewModel>();

            bindingSet.Bind(successCriteriasRecyclerView).For(v => v.ItemsSource).To(vm => vm.VotingCriterias);
            // The converter inverts IsInitialLoading before it reaches "Hidden", so the spinner is
            // visible only while the initial load is running.
            bindingSet.Bind(progressResult).For("Hidden").To(vm => vm.IsInitialLoading).WithConversion<InverseValueBooleanConverter>();

            bindingSet.Bind(progressLayout).For("Hidden").To(vm => vm.IsBarrierHidden);
            bindingSet.Bind(noConnectionView).For("Hidden").To(vm => vm.IsNoConnectionViewHidden);
            // The try-connect button is disabled while offline, so its Click binding below can
            // fire only when a connection exists.
            bindingSet.Bind(tryConnectButton).For(v => v.Enabled).To(vm => vm.IsConnectedToInternet);
            bindingSet.Bind(tryConnectButton).For("Click").To(vm => vm.ReloadDataCommand);
            bindingSet.Bind(reloadDataButton).For("Click").To(vm => vm.ReloadDataCommand);

            // Apply activates the bindings declared above on this set.
            bindingSet.Apply();

            if (successCriteriasRecyclerView != null)
            {
                // The list is configured only when the layout contains it; HasFixedSize tells
                // RecyclerView that item changes do not resize the list itself.
                successCriteriasRecyclerView.HasFixedSize = true;
                var layoutManager = new LinearLayoutManager(Activity);
                // The adapter is given the fragment's binding context, so its item views bind
                // through the same context as the rest of the screen.
                var successCriterasAdapter = new MvxSuccesCriteriaAdapter((IMvxAndroidBindingContext)BindingContext);
                successCriteriasRecyclerView.SetLayoutManager(layoutManager);
                successCriteriasRecyclerView.Adapter = successCriterasAdapter;
            }

            infoView = this.AddInfoView();
            infoView.OnSnackbarAction += () => ViewModel.ReloadDataCommand.Execute(null);
            btnBack = view.FindViewById<ImageButton>(Resource.Id.brn_back);
            // One handler is added for each OnCreateView call and removed in OnDestroyView, so a
            // recreated view does not also run the old handler.
            btnBack.Click += CloseView;
            return view;
        }

        private void CloseView(object sender, EventArgs e)
        {
            // If no view model is set, the tap does nothing.
            ViewModel?.BackCommand.Execute(null);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            btnBack.Click -= CloseView;
        }
    }
}
