/*
 * Shows the Think list of challenges as an MvvmCross fragment bound to ThinkViewModel.
 * OnCreateView inflates the layout, wires the selected-filter strip and the paged challenge list,
 * binds visibility, text and click commands to view-model properties, and subscribes to
 * view-model, widget and activity events. OnDestroyView removes those same subscriptions. A search
 * mode swaps the title bar for a search field, moves keyboard focus and toggles the host
 * activity's tab bar. The challenge count flows back through a bound property that recolours the
 * list backgrounds for the current theme, and a progress bar follows the activity's initial sync.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Filters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Deliver;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.More;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.News;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think
{
    /// <summary>
    /// Presented inside MainViewModel's content frame and added to the back stack, so Back returns
    /// to the previous fragment; the Register name gives the Java side a fixed class name.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, false, AddToBackStack = true,
        EnterAnimation = Resource.Drawable.abc_fade_out)]
    [Register("FragmentThinkView")]
    public class FragmentThinkView : MvxFragment<ThinkViewModel>
    {
        /// <summary>
        /// Widget references are looked up once in OnCreateView and reused by the click handlers,
        /// the keyboard helpers and the background recolouring.
        /// </summary>
        LinearLayout llDefaultTitleContainer;
        LinearLayout llSearchContainer;
        MvvmCross.DroidX.RecyclerView.MvxRecyclerView recyclerView;
        ImageButton ibSearch, ibFilter;
        FragmentInfoView infoView;
        EditText etSearchValue;
        ImageButton bntClearSearchField;
        ImageButton btnBack;
        MvxSwipeRefreshLayout lRefresh;
        ProgressBar progressIndicator;
        RelativeLayout rlChallenges;
        View vTableBackgroung;
        RelativeLayout rlTHinkZeroState;

        /// <summary>
        /// Holds the last challenge count pushed from the view model; it is used only to pick
        /// background colours.
        /// </summary>
        private int _challengesCountToBackground;

        /// <summary>
        /// Binding target for vm.Challenges.Count; each set recolours the backgrounds at once
        /// through UpdateBindings.
        /// </summary>
        public int ChallengesCountToBackground
        {
            get => _challengesCountToBackground;
            set
            {
                _challengesCountToBackground = value;
                UpdateBindings(_challengesCountToBackground);
            }
        }

        /// <summary>
        /// With no challenges, every list background becomes transparent. With one or more, colours
        /// depend on the active theme: the light and dark themes each use their own fixed pair of
        /// colours.
        /// </summary>
        void UpdateBindings(int count)
        {
            if (count == 0)
            {
                recyclerView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                rlChallenges.SetBackgroundColor(Android.Graphics.Color.Transparent);
                lRefresh.SetBackgroundColor(Android.Graphics.Color.Transparent);
                vTableBackgroung.SetBackgroundColor(Android.Graphics.Color.Transparent);
            }
			else 
			{
                if (ThemesDecorator.Instance().GetCurentTheme() == Themes.LightTheme)
                {
                    recyclerView.SetBackgroundColor(Android.Graphics.Color.ParseColor("#D7D7D7"));
                    rlChallenges.SetBackgroundColor(Android.Graphics.Color.White);
                    lRefresh.SetBackgroundColor(Android.Graphics.Color.White);
                    vTableBackgroung.SetBackgroundColor(Android.Graphics.Color.White);
                }
                else
                {
                    recyclerView.SetBackgroundColor(Android.Graphics.Color.Black);
                    rlChallenges.SetBackgroundColor(Android.Graphics.Color.ParseColor("#1d2733"));
                    lRefresh.SetBackgroundColor(Android.Graphics.Color.ParseColor("#1d2733"));
                    vTableBackgroung.SetBackgroundColor(Android.Graphics.Color.ParseColor("#1d2733"));
                }
            }
        }

        /// <summary>
        /// The bound setter for ChallengesCountToBackground touches recyclerView, rlChallenges,
        /// lRefresh and vTableBackgroung. All four are assigned before bindingSet.Apply runs, which
        /// is when the first count arrives.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The layout is inflated through the binding context with no parent, so the returned
            // view is the fragment's root.
            var view = this.BindingInflate(Resource.Layout.fragment_think_view, null);

            // Sync progress is only subscribed when the layout has a loader; OnDestroyView checks
            // the same condition before unsubscribing.
            progressIndicator = view.FindViewById<ProgressBar>(Resource.Id.pbLoader);
            if (progressIndicator != null)
            {
                ((MainActivity)Activity).InitialSyncState.SyncProgressChanged += SetProgress;
            }

            // The selected filters appear as a horizontal strip with its own adapter sharing this
            // fragment's binding context.
            var rvSelectedFilters = view.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.rvSelectedFilters);
            if (rvSelectedFilters != null)
            {
                rvSelectedFilters.HasFixedSize = true;
                var layoutManager = new LinearLayoutManager(Activity, LinearLayoutManager.Horizontal, false);
                var adapter = new MvxSelectedFiltersAdapter(BindingContext);
                rvSelectedFilters.SetLayoutManager(layoutManager);
                rvSelectedFilters.Adapter = adapter;
            }

            var llRetryCreateChallengDraft = view.FindViewById<RelativeLayout>(Resource.Id.llRetryCreateChallengDraft);
            var llRetryLoadMoreChallenges = view.FindViewById<RelativeLayout>(Resource.Id.llRetryLoadMoreChallenges);
            var llRetryGetChallengesByFilter = view.FindViewById<RelativeLayout>(Resource.Id.llRetryGetChallengesByFilter);
            var btnCreateNewChallengeRetry = view.FindViewById<Button>(Resource.Id.btnCreateNewChallengeRetry);
            rlChallenges = view.FindViewById<RelativeLayout>(Resource.Id.rlChallenges);
            rlTHinkZeroState = view.FindViewById<RelativeLayout>(Resource.Id.relativeLayoutEmptyChallenges);
            vTableBackgroung = view.FindViewById<View>(Resource.Id.viewTableBackgroung);
            lRefresh = view.FindViewById<MvvmCross.DroidX.MvxSwipeRefreshLayout>(Resource.Id.lRefreshDashboards);
            var loadMoreIndicator = view.FindViewById<ProgressBar>(Resource.Id.pbLoadMore);
            var btnRefreshChallenges = view.FindViewById<Button>(Resource.Id.btnRetryRefreshChallenges);
            var btnGettingChallengesByFilterRetry = view.FindViewById<Button>(Resource.Id.btnGettingChallengesByFilterRetry);
            llDefaultTitleContainer = view.FindViewById<LinearLayout>(Resource.Id.llDefaultTitle);
            ibFilter = view.FindViewById<ImageButton>(Resource.Id.imgFilter);
            var btnOpenFilter = view.FindViewById<Button>(Resource.Id.btnOpenFilter);
            ibSearch = view.FindViewById<ImageButton>(Resource.Id.imgbSearch);
            llSearchContainer = view.FindViewById<LinearLayout>(Resource.Id.llSearchElements);
            btnBack = view.FindViewById<ImageButton>(Resource.Id.imgBack);
            etSearchValue = view.FindViewById<EditText>(Resource.Id.etSearchValue);
            bntClearSearchField = view.FindViewById<ImageButton>(Resource.Id.btnClearSearchValue);

            // Every handler attached here is detached in OnDestroyView, so a destroyed view is not
            // left referenced by its widgets or by the view model.
            ibSearch.Click += IbSearch_Click;
            btnBack.Click += BtnBack_Click;
            bntClearSearchField.Click += BntClearSearchField_Click;
            lRefresh.Refresh += LRefresh_Refresh;
            // The pull distance for swipe-to-refresh comes from the host activity, so this screen
            // matches the others.
            lRefresh.SetDistanceToTriggerSync(((MainActivity)Activity).GetSwipeToRefreshDistanceInDp());
            // Lets the view model open or close the search field without a tap on the search
            // button.
            ViewModel.OnOpenSearchField += ShowHideSearchContainer;

            var bindingSet = this.CreateBindingSet<FragmentThinkView, ThinkViewModel>();
            recyclerView = view.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.rvChallenges);

            if (recyclerView != null)
            {
                recyclerView.HasFixedSize = true;
                var layoutManager = new LinearLayoutManager(Activity);

				// Paging: the listener reads positions from the same layout manager and runs
				// LoadMoreCommand on the view model as the list scrolls.
				var scrollListener = new LoadMoreOnScrollListener(layoutManager)
                {
                    LoadMoreCommand = ViewModel.LoadMoreCommand
                };

                recyclerView.AddOnScrollListener(scrollListener);

                // The adapter receives the view model as well as the binding context.
                var adapter = new MvxThinkAdapter(BindingContext, ViewModel);
                recyclerView.SetLayoutManager(layoutManager);
                recyclerView.Adapter = adapter;
                recyclerView.SetLayoutManager(layoutManager);
            }

            // A Hidden binding with the inverse converter makes the widget visible while the bound
            // flag is true; for example, IsSelectedFiltersVisible = true shows the filter strip.
            bindingSet.Bind(rvSelectedFilters).For(rv => rv.ItemsSource).To(vm => vm.SelectedFilters);
            bindingSet.Bind(rvSelectedFilters).For("Hidden").To(vm => vm.IsSelectedFiltersVisible).WithConversion(new InverseValueBooleanConverter());
            bindingSet.Bind(btnRefreshChallenges).For("Click").To(vm => vm.RefreshChallengesCommand);
            bindingSet.Bind(btnGettingChallengesByFilterRetry).For("Click").To(vm => vm.RefreshChallengesCommand);
            bindingSet.Bind(loadMoreIndicator).For("Hidden").To(vm => vm.IsLoadingMore).WithConversion(new InverseValueBooleanConverter());
            bindingSet.Bind(recyclerView).For(v => v.ItemsSource).To(vm => vm.Challenges);
            // The challenge list is shown only while EverythingIsOk is true. The load-more retry
            // row below is bound without the inverse converter, so it is shown only while that
            // flag is false.
            bindingSet.Bind(recyclerView).For("Hidden").To(vm => vm.EverythingIsOk).WithConversion(new InverseValueBooleanConverter());
            bindingSet.Bind(vTableBackgroung).For(v => v.Visibility).To(vm => vm.ShowTableBackground).WithConversion(new BoolToGoneVisibilityConverter());
            bindingSet.Bind(this).For(v => v.ChallengesCountToBackground).To(vm => vm.Challenges.Count);
            // The spinner follows IsLoading, and a pull also runs RefreshChallengesCommand;
            // LRefresh_Refresh adds search-mode handling on top of this.
            bindingSet.Bind(lRefresh).For(v => v.Refreshing).To(vm => vm.IsLoading);
            bindingSet.Bind(lRefresh).For("Refresh").To(vm => vm.RefreshChallengesCommand);
            bindingSet.Bind(this).For(v => v.ChallengesCountToBackground).To(vm => vm.Challenges.Count);
            bindingSet.Bind(lRefresh).For("Hidden").To(vm => vm.IsInitialSyncFailed);
            bindingSet.Bind(rlTHinkZeroState).For("Hidden").To(vm => vm.IsZeroStateHidden);
            bindingSet.Bind(llRetryCreateChallengDraft).For("Hidden").To(vm => vm.IsNoSearchResultHidden);
            // The by-filter retry row, the filter title button and the filter icon all open the
            // filter page.
            bindingSet.Bind(llRetryGetChallengesByFilter).For("Click").To(vm => vm.OpenFilterPage);
            bindingSet.Bind(btnOpenFilter).For(button => button.Text).To(vm => vm.Title);
            bindingSet.Bind(btnOpenFilter).For("Click").To(vm => vm.OpenFilterPage);
            bindingSet.Bind(ibFilter).For("Click").To(vm => vm.OpenFilterPage);
            bindingSet.Bind(llRetryLoadMoreChallenges).For("Hidden").To(vm => vm.EverythingIsOk);
            // Two-way text binding: typing updates SearchKey, and setting SearchKey in code
            // updates the field.
            bindingSet.Bind(etSearchValue).For(v => v.Text).To(vm => vm.SearchKey);
            // CanSearch both shows and enables the search button; IsFilterEnable does the same for
            // the filter button through a visibility converter.
            bindingSet.Bind(ibSearch).For("Hidden").To(vm => vm.CanSearch).WithConversion(new InverseValueBooleanConverter());
            bindingSet.Bind(ibSearch).For(v => v.Enabled).To(vm => vm.CanSearch);
            bindingSet.Bind(ibFilter).For(v => v.Visibility).To(vm => vm.IsFilterEnable).WithConversion(new BoolToVisibilityConverter());
            bindingSet.Bind(ibFilter).For(v => v.Enabled).To(vm => vm.IsFilterEnable);
            bindingSet.Apply();

            // The snackbar action reloads from the server but keeps the scroll position. A filter
            // change, by contrast, scrolls the list to the top.
            infoView = this.AddInfoView();
            infoView.OnSnackbarAction += () => ViewModel.InitialRefresh(pullFromServer: true, shouldScrollToTop: false);
            ViewModel.OnFilterApplied += ScrollToTop;

            return view;
        }

        /// <summary>
        /// While search is active, the refresh spinner is switched off as soon as the pull fires,
        /// so it does not keep spinning.
        /// </summary>
        void LRefresh_Refresh(object sender, System.EventArgs e)
        {
            if (ViewModel.IsSearchEnable)
            {
                ((MvxSwipeRefreshLayout)sender).Refreshing = false;
            }
        }

        /// <summary>
        /// Leaves search mode. The key is cleared without a property-changed notification, the list
        /// is reloaded from the server and scrolled to the top, and the search bar is hidden. Since
        /// IsSearchEnable is already false, passing false takes the hide branch.
        /// </summary>
        void BtnBack_Click(object sender, System.EventArgs e)
        {
            ViewModel.IsSearchEnable = false;
            ViewModel.SetSearchKeyWithoutChangePropertyNotification(string.Empty);
            ViewModel.InitialRefresh(pullFromServer: true, shouldScrollToTop: true);
            ShowHideSearchContainer(false);
        }

        /// <summary>
        /// Clears only a non-empty key, so an already empty field raises no property change.
        /// </summary>
        void BntClearSearchField_Click(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(ViewModel.SearchKey))
            {
                ViewModel.SearchKey = string.Empty;
            }
        }

        /// <summary>
        /// Flips search mode, then lets ShowHideSearchContainer pick the show or hide branch from
        /// the new value.
        /// </summary>
        void IbSearch_Click(object sender, System.EventArgs e)
        {
            ViewModel.IsSearchEnable = !ViewModel.IsSearchEnable;
            ShowHideSearchContainer();
        }

        /// <summary>
        /// Shows the search bar when search is enabled or when inverse is true. The
        /// non-short-circuit | evaluates both operands, so a true argument forces the show branch
        /// even with search off.
        /// </summary>
        void ShowHideSearchContainer(bool inverse = false)
        {
            if (ViewModel.IsSearchEnable | inverse)
            {
                llSearchContainer.Visibility = ViewStates.Visible;
                llSearchContainer.Alpha = 0;
                // Fades the search bar in from fully transparent over one second, then focuses the
                // field and raises the keyboard.
                llSearchContainer.Animate().Alpha(1).SetDuration(1000);

                llDefaultTitleContainer.Animate().Alpha(0).SetDuration(1000);
                llDefaultTitleContainer.Visibility = ViewStates.Gone;
                etSearchValue.RequestFocus();
                ShowSoftwareKeyboard();
            }
            else
            {
                llSearchContainer.Animate().Alpha(0).SetDuration(1000);
                llSearchContainer.Visibility = ViewStates.Gone;

                // Restores the default title, drops focus from the field, hides the keyboard and
                // always shows the tab bar again.
                llDefaultTitleContainer.Animate().Alpha(1).SetDuration(1000);
                llDefaultTitleContainer.Visibility = ViewStates.Visible;
                etSearchValue.ClearFocus();
                HideSoftwareKeyboard();
                ((MainActivity)Activity).IsTabBarVisible = true;
            }
        }

        /// <summary>
        /// Catches the progress bar up with the activity's current sync progress, since progress
        /// events may have fired while the fragment was not resumed.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            SetProgress(((MainActivity)Activity).InitialSyncState.LoadingProgress);
        }

        /// <summary>
        /// Progress is taken as a fraction and truncated to a whole number; for example, 0.456
        /// becomes 45.
        /// </summary>
        public void SetProgress(float progress)
        {
            if (progressIndicator != null)
            {
                progressIndicator.Progress = (int)(progress * 100);
            }
        }

        /// <summary>
        /// Mirrors the subscriptions made in OnCreateView, including the conditional sync-progress
        /// handler.
        /// </summary>
        public override void OnDestroyView()
        {
            ViewModel.OnOpenSearchField -= ShowHideSearchContainer;
            ViewModel.OnFilterApplied -= ScrollToTop;
            ibSearch.Click -= IbSearch_Click;
            lRefresh.Refresh -= LRefresh_Refresh;
            btnBack.Click -= BtnBack_Click;
            bntClearSearchField.Click -= BntClearSearchField_Click;
            if (progressIndicator != null)
            {
                ((MainActivity)Activity).InitialSyncState.SyncProgressChanged -= SetProgress;
            }

            // The keyboard is hidden before base.OnDestroyView, because HideSoftwareKeyboard does
            // nothing once View is null.
            if (ViewModel.IsSearchEnable)
            {
                HideSoftwareKeyboard();
            }

            base.OnDestroyView();
        }

        /// <summary>
        /// Shows the keyboard for whichever view currently has focus in the activity, and hides the
        /// tab bar while it is up.
        /// </summary>
        private void ShowSoftwareKeyboard()
        {
            if (View != null)
            {
                var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.ShowSoftInput(Activity.CurrentFocus, 0);

                ((MainActivity)Activity).IsTabBarVisible = false;
            }
        }

        /// <summary>
        /// Hides the keyboard using this fragment's window token. On Android versions above O, the
        /// tab bar is shown again only when the fragment manager holds at least one of the listed
        /// fragments.
        /// </summary>
        private void HideSoftwareKeyboard()
        {
            if (View != null)
            {
                var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(View.WindowToken, 0);

                if (Build.VERSION.SdkInt > BuildVersionCodes.O)
                {
                    if (FragmentManager.Fragments.Any(f => f is FragmentDashboardView ||
                                                            f is FragmentVPDashboardView ||
                                                            f is FragmentNewsView ||
                                                            f is FragmentDeliverView ||
                                                            f is FragmentMoreView ||
                                                            f is FragmentDraftIdeasView))
                    {
                        ((MainActivity)Activity).IsTabBarVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the view model reports an applied filter, so the filtered results start from
        /// the first item.
        /// </summary>
        void ScrollToTop()
        {
            recyclerView.ScrollToPosition(0);
        }
    }
}
