/*
 * Shows the chat list for AllChatsViewModel inside the main activity's content frame, with
 * swipe-to-refresh, paging on scroll, a search bar that can be toggled, and a sync progress bar.
 * OnCreateView inflates the bound layout and looks up its views. It then subscribes to the view
 * model's send-completed event and the activity's sync progress, wires the recycler view to its
 * adapter and scroll listener, binds the views to view-model properties, and tints icons for the
 * current theme. Search clicks flip IsSearchEnable and pass through ShowHideSearchContainer, which
 * also drives the soft keyboard and MainActivity's tab bar. OnDestroyView removes the
 * subscriptions that OnCreateView added.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.AllChats;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.AllChats;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.News;
using System;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.More
{
    /// <summary>
    /// Presented in content_frame under MainViewModel and added to the back stack, so Back returns
    /// to the previous fragment; it slides in with right_to_left_in.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.content_frame,
        AddToBackStack = true,
        EnterAnimation = Resource.Animation.right_to_left_in)]
    [Register("FragmentAllChatsView")]
    public class FragmentAllChatsView : MvxFragment<AllChatsViewModel>
    {
        MvxSwipeRefreshLayout lRefresh;
        RichTextEditor etMessage;
        MvxRecyclerView rvChatMessages;
        EditText etSearchValue;
        ProgressBar progressIndicator;
        /// <summary>
        /// Kept as a field so OnSendCompleted can tell it to redraw after a message is sent.
        /// </summary>
        private AllChatsAdapter challengesAdapter;
        /// <summary>
        /// Resolved at the start of OnCreateView; it is read only for the theme check.
        /// </summary>
        private ISettings settings;
        private RelativeLayout rlDefaultTitleContainer;
        private LinearLayout llSearchContainer;


        public override View OnCreateView(
            LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            settings = MvvmCross.Mvx.IoCProvider.Resolve<ISettings>();
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate ties the inflated views to this fragment's BindingContext; passing a
            // null parent means no layout params come from the container.
            View view = this.BindingInflate(Resource.Layout.Navigation_Container_ChatMore_Fragment, null);

            // Each created view adds one subscription, and OnDestroyView removes it, so a fragment
            // that is recreated from the back stack does not stack handlers.
            ViewModel.OnSendCompleted += OnSendCompleted;

            rlDefaultTitleContainer = view.FindViewById<RelativeLayout>(Resource.Id.llDefaultTitleContainer);
            var ivInboxIcon = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivUpdateIcon);
            var ivCategory = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivCategory);
            llSearchContainer = view.FindViewById<LinearLayout>(Resource.Id.llSearchContainer);
            var btnBack = view.FindViewById<ImageButton>(Resource.Id.ibSearchClose);
            etSearchValue = view.FindViewById<EditText>(Resource.Id.etSearchValue);
            var bntClearSearchField = view.FindViewById<RelativeLayout>(Resource.Id.ivSearchClear);

            var statusBarContainer = view.FindViewById<LinearLayout>(Resource.Id.llStatusBarContainer);

            var rlContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlContainer);

            var ivSearchIcon = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivSearchIcon);

            var tvNoActivityText = view.FindViewById<TextView>(Resource.Id.tvNoActivityText);
            var tvNoActivityDescription = view.FindViewById<TextView>(Resource.Id.tvNoActivityDescription);

            lRefresh = view.FindViewById<MvxSwipeRefreshLayout>(Resource.Id.rlRefresh);
            etMessage = view.FindViewById<RichTextEditor>(Resource.Id.etMessage);
            rvChatMessages = view.FindViewById<MvxRecyclerView>(Resource.Id.rvChatMessages);
            progressIndicator = view.FindViewById<ProgressBar>(Resource.Id.progressIndicator);
            // Subscribes only when the layout contains a progress bar; OnDestroyView uses the same
            // check, so subscribe and unsubscribe stay paired.
            if (progressIndicator != null)
            {
                (Activity as MainActivity).InitialSyncState.SyncProgressChanged += SetProgress;
            }

            // This handler only resets the spinner; the refresh work comes from the Refresh
            // binding to RefreshChatsCommand below.
            lRefresh.Refresh += LRefresh_Refresh;
            lRefresh.SetDistanceToTriggerSync((Activity as MainActivity).GetSwipeToRefreshDistanceInDp());

            if (rvChatMessages != null)
            {
                // The listener and the recycler view share one layout manager, so the listener
                // reads the scroll positions of the list it is watching.
                var layoutManager = new LinearLayoutManager(Activity);
                var scrollListener = new LoadMoreOnScrollListener(layoutManager);
                scrollListener.LoadMoreCommand = ViewModel.LoadMoreCommand;
                rvChatMessages.AddOnScrollListener(scrollListener);

                challengesAdapter = new AllChatsAdapter(BindingContext);
                rvChatMessages.Adapter = challengesAdapter;
                rvChatMessages.SetLayoutManager(layoutManager);
            }

            var set = this.CreateBindingSet<FragmentAllChatsView, AllChatsViewModel>();
            // The inverse converter makes this icon hidden exactly when the zero-state container
            // below is shown: if IsZeroStateHidden is false, the container is visible and the icon
            // is hidden.
            set.Bind(ivInboxIcon).For("Hidden").To(vm => vm.IsZeroStateHidden).WithConversion<InverseValueBooleanConverter>();
            set.Bind(ivInboxIcon).For(v => v.ImagePath).To(vm => vm.SearchIcon);
            set.Bind(rlContainer).For("Hidden").To(vm => vm.IsZeroStateHidden);
            set.Bind(ivSearchIcon).For(v => v.ImagePath).To(vm => vm.NoActivityIcon);
            set.Bind(ivCategory).For(v => v.ImagePath).To(vm => vm.CloseIcon);
            set.Bind(tvNoActivityText).For(v => v.Text).To(vm => vm.NoActivityText);
            set.Bind(tvNoActivityDescription).For(v => v.Text).To(vm => vm.NoActivityDescription);
            set.Bind(tvNoActivityDescription).For("Hidden").To(vm => vm.IsZeroStateHidden);
            set.Bind(etSearchValue).For(v => v.Text).To(vm => vm.SearchKey);
            set.Bind(rvChatMessages).For(v => v.ItemsSource).To(vm => vm.Chats);
            // The spinner follows IsLoading, so after LRefresh_Refresh clears it, it reappears
            // while the view model reports loading.
            set.Bind(lRefresh).For(v => v.Refreshing).To(vm => vm.IsLoading);
            set.Bind(lRefresh).For("Refresh").To(vm => vm.RefreshChatsCommand);
            set.Bind(lRefresh).For(v => v.Background).To(vm => vm.Chats.Count);
            set.Apply();

            // The icon bound to SearchIcon opens search, ivSearchClear empties the field and
            // ibSearchClose closes the bar.
            ivInboxIcon.Click += IvSearchIcon_Click;
            bntClearSearchField.Click += BntClearSearchField_Click;
            btnBack.Click += BtnBack_Click;

            if (settings.CurentTheme == 4)//darkTheme
            {
                // SrcIn replaces each icon's colour with solid white or black, so it contrasts
                // with the container background set next to it.
                ivCategory.SetColorFilter(Color.White, PorterDuff.Mode.SrcIn);
                ivInboxIcon.SetColorFilter(Color.White, PorterDuff.Mode.SrcIn);
                rlContainer.SetBackgroundColor(Color.ParseColor("#1B232D"));
            }
            else
            {
                ivCategory.SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);

                ivInboxIcon.SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);
                rlContainer.SetBackgroundColor(Color.White);
            }

            return view;
        }

        /// <summary>
        /// Empties the field and flips IsSearchEnable rather than setting it to false, then lets
        /// ShowHideSearchContainer choose a branch from the new value; if search was on, the bar
        /// hides.
        /// </summary>
        private void BtnBack_Click(object sender, EventArgs e)
        {
            etSearchValue.Text = "";
            ViewModel.IsSearchEnable = !ViewModel.IsSearchEnable;
            etSearchValue.ClearFocus();
            ShowHideSearchContainer(false);
        }

        private void BntClearSearchField_Click(object sender, EventArgs e)
        {
            // The command resets the search state in the view model, and the next line empties the
            // visible field.
            ViewModel.ClearSearchCommand.Execute();
            etSearchValue.Text = "";
        }
        /// <summary>
        /// Clears any earlier search first, then flips the flag; the new value decides whether the
        /// bar opens or closes.
        /// </summary>
        private void IvSearchIcon_Click(object sender, EventArgs e)
        {
            ViewModel.ClearSearchCommand.Execute();
            ViewModel.IsSearchEnable = !ViewModel.IsSearchEnable;
            ShowHideSearchContainer();
        }

        /// <summary>
        /// Passing true forces the show branch whatever IsSearchEnable is; with false, the flag
        /// alone decides.
        /// </summary>
        private void ShowHideSearchContainer(bool inverse = false)
        {
            if (ViewModel.IsSearchEnable || inverse)
            {
                llSearchContainer.Visibility = ViewStates.Visible;
                // Alpha is set to 0 before the 1000 ms fade, so the bar fades in from transparent
                // instead of jumping to full opacity.
                llSearchContainer.Alpha = 0;
                llSearchContainer.Animate().Alpha(1f).SetDuration(1000);
                rlDefaultTitleContainer.Animate().Alpha(0f).SetDuration(1000);
                rlDefaultTitleContainer.Visibility = ViewStates.Gone;
                // Focus goes to the search field first because ShowSoftwareKeyboard opens the
                // keyboard for Activity.CurrentFocus.
                etSearchValue.RequestFocus();
                ShowSoftwareKeyboard();
            }
            else
            {
                llSearchContainer.Animate().Alpha(0f).SetDuration(1000);
                llSearchContainer.Visibility = ViewStates.Gone;
                rlDefaultTitleContainer.Animate().Alpha(1f).SetDuration(1000);
                rlDefaultTitleContainer.Visibility = ViewStates.Visible;
                etSearchValue.ClearFocus();
                HideSoftwareKeyboard();
                (Activity as MainActivity).IsTabBarVisible = true;
            }
        }

        private void ShowSoftwareKeyboard()
        {
            // Skips the work when the fragment has no view, that is, before OnCreateView returns
            // or after the view is destroyed.
            if (View != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.ShowSoftInput(Activity.CurrentFocus, 0);
                (Activity as MainActivity).IsTabBarVisible = false;
            }
        }

        private void HideSoftwareKeyboard()
        {
            if (View != null)
            {
                InputMethodManager inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(View.WindowToken, HideSoftInputFlags.None);

                // Only for API levels above O (26), that is, 27 and up; the tab bar returns only
                // if one of the listed top-level fragments is in the fragment manager.
                if ((int)Android.OS.Build.VERSION.SdkInt > (int)Android.OS.BuildVersionCodes.O)
                {
                    if (FragmentManager.Fragments.Any(f =>
                            f is FragmentDashboardView ||
                            f is FragmentVPDashboardView ||
                            f is FragmentNewsView ||
                            f is FragmentAllChatsView ||
                            f is FragmentMoreView ||
                            f is FragmentDraftIdeasView
                            ))
                    {
                        (Activity as MainActivity).IsTabBarVisible = true;
                    }

                }

            }
        }

        /// <summary>
        /// Clears the spinner at once on a pull; the IsLoading binding then controls whether it
        /// shows.
        /// </summary>
        private void LRefresh_Refresh(object sender, EventArgs e) => (sender as MvxSwipeRefreshLayout).Refreshing = false;

        private void OnSendCompleted()
        {
            // Adapter changes must run on the UI thread, so the notification is posted there
            // whatever thread raises the event.
            Activity.RunOnUiThread(() =>
            {
                challengesAdapter.NotifyDataSetChanged();
            });
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public void SetProgress(float progress)
        {
            if (progressIndicator != null)
            {
                // Scales a fraction to the bar's 0–100 range; for example, 0.42 gives 42, and the
                // int cast truncates, so 0.999 gives 99.
                progressIndicator.Progress = (int)(progress * 100);
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Mirrors the subscriptions in OnCreateView so that the view model and the activity
            // stop calling into a destroyed view.
            ViewModel.OnSendCompleted -= OnSendCompleted;
            if (progressIndicator != null)
            {
                (Activity as MainActivity).InitialSyncState.SyncProgressChanged -= SetProgress;
            }
        }
    }
}
