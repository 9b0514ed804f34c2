/*
 * Shows the news feed of daily activities in the main activity's content frame, sliding in from
 * the right and pushed onto the back stack. OnCreateView inflates a swipe-to-refresh list with
 * several overlays (loading, zero state, no connection, no access) and attaches a user profile
 * widget that the list adapter also gets. Paging runs through a scroll listener that calls the
 * view model's LoadMoreCommand. Bindings applied at the end drive every overlay's visibility and
 * the refresh spinner.
 */
using System;
using System.Linq;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Activity;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using AndroidX.SwipeRefreshLayout.Widget;
using MvvmCross.DroidX;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.News
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true, EnterAnimation = Resource.Animation.slide_in_right)]
    [Android.Runtime.Register(nameof(FragmentNewsView))]
    public class FragmentNewsView : TIDBaseMvxFragment<NewsViewModel>
    {
        MvxRecyclerView recyclerView;
        MvxSwipeRefreshLayout lRefresh;
        /// <summary>
        /// Kept as a field so the adapter built later receives the same widget instance that sits
        /// in the header container.
        /// </summary>
        FragmentUserProfileWidget vUserProfile;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Assumes the host is MainActivity; with any other activity the cast yields null and
            // setting the property throws.
            base.OnCreateView(inflater, container, savedInstanceState);
            (Activity as MainActivity).IsTabBarVisible = true;

            var view = this.BindingInflate(Resource.Layout.fragment_refresh_recyclerview, null);

            var vUserProfileContainer = view.FindViewById<RelativeLayout>(Resource.Id.userProfileWidgetContainer);
            vUserProfile = this.AddUserProfileWidget(vUserProfileContainer, this);
            // Both flags are set right after creation, before the adapter takes the widget, so the
            // adapter sees the row-style configuration.
            vUserProfile.TabBarShouldBePresented = true;
            vUserProfile.IsRow = true;

            var lNoAccess = view.FindViewById<RelativeLayout>(Resource.Id.progressBarNoAccess);
            var btTryAgain = view.FindViewById<Button>(Resource.Id.btTryAgain);
            var lNoConnection = view.FindViewById<RelativeLayout>(Resource.Id.lNoConnectionView);
            var lProgress = view.FindViewById<RelativeLayout>(Resource.Id.progressBarView);
            var lZeroState = view.FindViewById<RelativeLayout>(Resource.Id.lZeroStateView);

            var btTryAgainNoConnection = view.FindViewById<Button>(Resource.Id.btTryAgainNoConnection);
            var btRefreshList = view.FindViewById<Button>(Resource.Id.btRefreshList);


            lRefresh = view.FindViewById<MvxSwipeRefreshLayout>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.listSwipeRefresh);
            var pbLoadingMore = view.FindViewById<ProgressBar>(Resource.Id.progressBarLoadingMore);
            // The local handler clears the spinner as soon as the user swipes. After that the
            // spinner follows IsLoading through the binding below, while the command bound to
            // Refresh does the actual reload.
            lRefresh.Refresh += LRefresh_Refresh;
            lRefresh.SetDistanceToTriggerSync((Activity as MainActivity).GetSwipeToRefreshDistanceInDp());

            recyclerView = view.FindViewById<MvxRecyclerView>(SyraRix.ThinkIterateDeliver.Mobile.Droid.Resource.Id.rvList);
            if (recyclerView != null)
            {
                recyclerView.HasFixedSize = true;
                var lLinearLayoutManager = new LinearLayoutManager(Activity);
                // The listener uses the same layout manager that is given to the list further
                // down, so it reads scroll positions from the manager that lays out the items.
                var loadMoreListener = new LoadMoreOnScrollListener(lLinearLayoutManager, null);
                // ViewModel must already be set here, because its LoadMoreCommand is read once and
                // is not re-read if the view model changes.
                loadMoreListener.LoadMoreCommand = ViewModel.LoadMoreCommand;
                recyclerView.AddOnScrollListener(loadMoreListener);
                var adapter = new MvxDailyActivityAdapter(BindingContext, ViewModel) { vUserInfo = this.vUserProfile };

                recyclerView.Adapter = adapter;
                recyclerView.SetLayoutManager(lLinearLayoutManager);
            }


            var set = this.CreateBindingSet<FragmentNewsView, NewsViewModel>();
            set.Bind(btTryAgainNoConnection).For("Click").To(vm => vm.RefreshNewsCommand);
            set.Bind(btRefreshList).For("Click").To(vm => vm.RefreshNewsCommand);
            set.Bind(lNoConnection).For("Hidden").To(vm => vm.IsConnectedToInternet);
            // The inverse converter makes the bottom spinner visible only while IsLoadingMore is
            // true: true gives Hidden false.
            set.Bind(pbLoadingMore).For("Hidden").To(vm => vm.IsLoadingMore).WithConversion<InverseValueBooleanConverter>();
            set.Bind(recyclerView).For(v => v.ItemsSource).To(vm => vm.DailyActivities);
            // Together with the progress binding further down, when IsAllDataFilled is true the
            // list shows and the full-screen progress hides. When it is false, the reverse
            // happens.
            set.Bind(recyclerView).For("Hidden").To(vm => vm.IsAllDataFilled).WithConversion<InverseValueBooleanConverter>();
            set.Bind(recyclerView).For(v => v.Background).To(vm => vm.DailyActivities.Count);
            set.Bind(lRefresh).For(v => v.Refreshing).To(vm => vm.IsLoading);
            set.Bind(lRefresh).For("Refresh").To(vm => vm.RefreshNewsCommand);
            set.Bind(lRefresh).For(v => v.Background).To(vm => vm.DailyActivities.Count);
            set.Bind(lZeroState).For("Hidden").To(vm => vm.IsZeroStateHidden);


            set.Bind(lProgress).For("Hidden").To(vm => vm.IsAllDataFilled);
            // Inverted, so the no-access overlay appears when IsNoAccessToEntityVisible is true,
            // and its try-again button runs HideNoAccessMessageCommand.
            set.Bind(lNoAccess).For("Hidden").To(vm => vm.IsNoAccessToEntityVisible).WithConversion<InverseValueBooleanConverter>();

            set.Bind(btTryAgain).For("Click").To(vm => vm.HideNoAccessMessageCommand);

            // No binding above takes effect until Apply runs, so it must come after every Bind
            // call and before the view is returned.
            set.Apply();
            return view;
        }
        private void LRefresh_Refresh(object sender, EventArgs e)
        {
            // This handler is wired only to the swipe layout, so the sender is that layout.
            var swipeRefresh = (sender as MvxSwipeRefreshLayout);
            swipeRefresh.Refreshing = false;
        }


    }
}
