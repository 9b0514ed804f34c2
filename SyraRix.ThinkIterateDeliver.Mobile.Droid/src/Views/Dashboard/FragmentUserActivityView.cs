/*
 * Shows user-activity statistics as a bar chart, with popup filters for date range and activity
 * type, a zero-state panel and per-phase timeline details. OnCreateView finds and caches the
 * views, styles the chart, then binds everything to UserActivityViewModel. Two bound properties on
 * the fragment, UserActivityByDate and IsZeroStateActive, push view-model data into the chart and
 * the zero-state layout through their setters. Both filter popups share the popupMenu field and
 * the _isMenuOpened flag, so only one can be open at a time. ConfigureChart must run before the
 * bindings are applied, because SetDataToChart relies on the chart, the cached xAxis and the
 * foreground panel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using FFImageLoading.Views;
using Google.Android.Material.AppBar;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Formatter;
using MikePhil.Charting.Highlight;
using MikePhil.Charting.Listener;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

using Activity = Android.App.Activity;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard
{
    /// <summary>
    /// Places the fragment in the MainViewModel host's content_frame and adds it to the back stack,
    /// so Back returns to the previous fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame,
        AddToBackStack = true, EnterAnimation = Resource.Animation.fragment_slide_down_up)]
    [Register("FragmentUserActivityView")]
    public class FragmentUserActivityView : TIDBaseMvxFragment<UserActivityViewModel>
    {
        /// <summary>
        /// Holds whichever of the two popups was opened last. _isMenuOpened blocks a second popup
        /// until the current one is dismissed or an item is clicked.
        /// </summary>
        private PopupMenu popupMenu;
        private bool _isMenuOpened;

        private BarChart _barChart;

        private ImageView ivBack;
        private TextView vBtnFiterByDate;
        private TextView vBtnFiterByUserActivity;
        private RelativeLayout rluserActivityWidgetForeground;
        private TextView tvSelectedActiveUsers;
        private TextView tvSelectedDate;
        private FragmentInfoView infoView;
        private ObservableCollection<DateTimeStatisticItem> _userActivityByDate;
        private RelativeLayout vNoUserActivityContainer;
        private TextView vNoUserActivityTitle;
        private TextView vNoUserActivityMessage;
        private RelativeLayout vFiltersContainer;
        private LinearLayout userActivityBlock;
        private RelativeLayout vRoot;
        private Button btnDiscardSelectedUserActivity;

        /// <summary>
        /// This list is reused across loads. ConfigureChart builds the initial, empty data set over
        /// it, and SetDataToChart clears and refills it with one entry per statistic item.
        /// </summary>
        private List<BarEntry> chartDataEntries = new List<BarEntry>();
        private UserActivityWidget vUserActivityWidget;
        private RelativeLayout vTimerangeFilter;
        private TextView tvSeletedActivity;
        private RelativeLayout vShareTypeFilter;
        private RelativeLayout rlChartContainer;
        private ProgressBar activityIndicator;
        /// <summary>
        /// Cached by ConfigureChart and stays null until it runs. SetDataToChart swaps its label
        /// formatter on every data load.
        /// </summary>
        private XAxis xAxis;
        private ISettings settings;

        /// <summary>
        /// Binding target for the view model's UserActivityByDate. The chart is redrawn only when a
        /// collection is assigned, not when items inside it change. The value must not be null,
        /// because SetDataToChart enumerates it.
        /// </summary>
        public ObservableCollection<DateTimeStatisticItem> UserActivityByDate
        {
            get
            {
                return _userActivityByDate;
            }
            set
            {
                _userActivityByDate = value;
                SetDataToChart(value);
            }
        }

        private bool _isZeroStateActive;
        /// <summary>
        /// Binding target for IsZeroStateVisible. Every assignment, even of an unchanged value,
        /// reapplies the zero-state visibility, texts and layout.
        /// </summary>
        public bool IsZeroStateActive
        {
            get
            {
                return _isZeroStateActive;
            }
            set
            {
                _isZeroStateActive = value;
                ConfigureZeroSate(_isZeroStateActive);
            }
        }

        /// <summary>
        /// Toggles the zero-state panel and always refreshes its title and message from the view
        /// model, even when hiding it. For Overall, the panel stretches from below the filters to
        /// the bottom of the root. For any other activity type, it stops above userActivityBlock so
        /// that block stays visible. Fresh LayoutParams replace the previous ones on each call.
        /// </summary>
        private void ConfigureZeroSate(bool isZeroStateActive)
        {
            vNoUserActivityContainer.Visibility = isZeroStateActive ? ViewStates.Visible : ViewStates.Gone;

            vNoUserActivityTitle.Text = ViewModel.ConfigureZeroStateTitle();
            vNoUserActivityMessage.Text = ViewModel.ConfigureZeroStateMessage();
            RelativeLayout.LayoutParams lpLayout = null;
            if (ViewModel.ActiveUserActivityType == UserActivityType.Overall)
            {
                lpLayout = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
                lpLayout.AddRule(LayoutRules.Below, vFiltersContainer.Id);
                lpLayout.AddRule(LayoutRules.AlignBottom, vRoot.Id);
            }
            else
            {
                lpLayout = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
                lpLayout.AddRule(LayoutRules.Below, vFiltersContainer.Id);
                lpLayout.AddRule(LayoutRules.Above, userActivityBlock.Id);
            }

            vNoUserActivityContainer.LayoutParameters = lpLayout;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Views are looked up and ConfigureChart runs before the binding set is applied. Applied
        /// bindings can call the UserActivityByDate and IsZeroStateActive setters, which use those
        /// cached views. Click handlers attached here by hand are detached in OnDestroyView.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            settings = Mvx.IoCProvider.Resolve<ISettings>();
            // Inflated through MvvmCross so binding attributes in the layout are processed against
            // this fragment's binding context. This view, not the base result, is what the method
            // returns.
            var view = this.BindingInflate(Resource.Layout.fragment_user_activity, null);
            vUserActivityWidget = view.FindViewById<UserActivityWidget>(Resource.Id.userActivityWidget);
            // Uses the same id as vNoUserActivityContainer further down, so both fields point to
            // one view. Its visibility is set by the IsUserActivityEmpty binding and by
            // ConfigureZeroSate, and whichever runs last decides.
            RelativeLayout vNoUserActivity = view.FindViewById<RelativeLayout>(Resource.Id.noUserActivityContanier);
            Button btnRetry = view.FindViewById<Button>(Resource.Id.btnRetry);
            tvSeletedActivity = view.FindViewById<TextView>(Resource.Id.tvSelectedActivity);
            AvatarView tvTimelineAvatar = view.FindViewById<AvatarView>(Resource.Id.tvTimelineAvatar);
            RelativeLayout avatarContainer = view.FindViewById<RelativeLayout>(Resource.Id.userAvatarContainer);
            RelativeLayout vLearnMoreForeground = view.FindViewById<RelativeLayout>(Resource.Id.learnMoreForeground);

            RelativeLayout vIdeateMoreForeground = view.FindViewById<RelativeLayout>(Resource.Id.ideateMoreForeground);
            RelativeLayout vVoteMoreForground = view.FindViewById<RelativeLayout>(Resource.Id.voteMoreForeground);
            TextView tvFullTimline = view.FindViewById<TextView>(Resource.Id.tvFullTimline);
            TextView tvLearnTimeLine = view.FindViewById<TextView>(Resource.Id.tvLearnTimeLine);
            TextView tvIdeateTimeLine = view.FindViewById<TextView>(Resource.Id.tvIdeateTimeLine);
            TextView tvVoteTimeLine = view.FindViewById<TextView>(Resource.Id.tvVoteTimeLine);
            TextView tvExperimentTimeLIne = view.FindViewById<TextView>(Resource.Id.tvExperimentTimeLIne);
            TextView tvLearnTimeLineTitle = view.FindViewById<TextView>(Resource.Id.learnTimelineTitle);
            TextView tvIdeateTimeLineTitle = view.FindViewById<TextView>(Resource.Id.ideateTimelineTitle);
            TextView tvVoteTimeLineTitle = view.FindViewById<TextView>(Resource.Id.voteTimelineTitle);
            TextView tvExperimentTimeLIneTitle = view.FindViewById<TextView>(Resource.Id.experimentTimelineTitle);
            LinearLayout llLearnTimeLine = view.FindViewById<LinearLayout>(Resource.Id.llLearnTimeLine);
            LinearLayout llIdeateTimeLine = view.FindViewById<LinearLayout>(Resource.Id.llIdeateTimeLine);
            LinearLayout llVoteTimeLine = view.FindViewById<LinearLayout>(Resource.Id.llVoteTimeLine);
            LinearLayout llExperimentTimeLine = view.FindViewById<LinearLayout>(Resource.Id.llExperimentTimeLine);

            vNoUserActivityContainer = view.FindViewById<RelativeLayout>(Resource.Id.noUserActivityContanier);
            vNoUserActivityTitle = view.FindViewById<TextView>(Resource.Id.tvNoDataTitle);
            vNoUserActivityMessage = view.FindViewById<TextView>(Resource.Id.tvNoDataMessage);
            vFiltersContainer = view.FindViewById<RelativeLayout>(Resource.Id.laFiltersContainer);
            userActivityBlock = view.FindViewById<LinearLayout>(Resource.Id.userActivityBlock);
            vRoot = view.FindViewById<RelativeLayout>(Resource.Id.root);

            vTimerangeFilter = view.FindViewById<RelativeLayout>(Resource.Id.vTimerangeFilter);
            vBtnFiterByDate = view.FindViewById<TextView>(Resource.Id.btnFilterByDate);
            vBtnFiterByUserActivity = view.FindViewById<TextView>(Resource.Id.btnFilterByUserActivity);
            _barChart = view.FindViewById<BarChart>(Resource.Id.statisticsChart);
            tvSelectedActiveUsers = view.FindViewById<TextView>(Resource.Id.tvForeGroundViewBarItemUsers);
            tvSelectedDate = view.FindViewById<TextView>(Resource.Id.tvForeGroundViewBarItemValue);
            rluserActivityWidgetForeground = view.FindViewById<RelativeLayout>(Resource.Id.userActivityWidgetForeground);
            ivBack = view.FindViewById<ImageView>(Resource.Id.ivBackBtn);
            btnDiscardSelectedUserActivity = view.FindViewById<Button>(Resource.Id.btnDiscardSelectedUserActivity);
            vShareTypeFilter = view.FindViewById<RelativeLayout>(Resource.Id.vShareTypeFilter);
            rlChartContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlChartContainer);
            activityIndicator = view.FindViewById<ProgressBar>(Resource.Id.progressBarActivityIndicator);
            // Starts invisible. After that, the Busy binding controls its visibility.
            activityIndicator.Visibility = ViewStates.Invisible;

            ConfigureChart();

            // Binds the fragment's controls and its own bound properties to the view model.
            // Nothing takes effect until set.Apply.
            var set = this.CreateBindingSet<FragmentUserActivityView, UserActivityViewModel>();

            set.Bind(ivBack).For("Click").To(vm => vm.BackCommand);
            set.Bind(vUserActivityWidget).For("UserActivityInfo").To(vm => vm.UsersActivityInfo);
            set.Bind(vTimerangeFilter).For("Hidden").To(vm => vm.IsDatePickerHidden);
            set.Bind(vBtnFiterByDate).For(v => v.Text).To(vm => vm.FilterByRangeTitle);
            set.Bind(vBtnFiterByUserActivity).For(v => v.Text).To(vm => vm.FilterByUserActivityTitle);
            // Binds the fragment itself, so each new collection from the view model goes through
            // the UserActivityByDate setter into SetDataToChart.
            set.Bind(this).For(v => v.UserActivityByDate).To(vm=>vm.UserActivityByDate);
            set.Bind(vNoUserActivity).For("Hidden").To(vm => vm.IsUserActivityEmpty).WithConversion<InverseValueBooleanConverter>();
            set.Bind(btnRetry).For("Click").To(vm => vm.RetryCommand);
            set.Bind(tvTimelineAvatar).For(v => v.ImagePath).To(vm => vm.SelectedUserActivityAvatar);
            set.Bind(tvTimelineAvatar).For(v => v.UserId).To(vm => vm.SelectedUserId);
            set.Bind(tvTimelineAvatar).For(v => v.FullName).To(vm => vm.SelectedUserActivityName);
            set.Bind(tvTimelineAvatar).For("Hidden").To(vm => vm.IsUserActivityAvatarHidden);
            set.Bind(tvSeletedActivity).For(v => v.Text).To(vm => vm.SelectedUserActivityName);

            set.Bind(avatarContainer).For("Hidden").To(vm => vm.IsUserActivityContainerHidden);
            // Routes the view model's zero-state flag into ConfigureZeroSate through the
            // IsZeroStateActive setter.
            set.Bind(this).For(v => v.IsZeroStateActive).To(vm => vm.IsZeroStateVisible);
           
            // Tapping the selected-activity label or the ideate foreground opens the phase detail.
            // Tapping the learn or vote foreground closes it.
            set.Bind(tvSeletedActivity).For("Click").To(vm => vm.OpenPhaseDetail);
            set.Bind(vIdeateMoreForeground).For("Click").To(vm => vm.OpenPhaseDetail);
            // Visibility of the learn foreground follows IsTimeLineDetailHidden. The vote and
            // ideate foregrounds have no visibility binding here.
            set.Bind(vLearnMoreForeground).For("Hidden").To(vm => vm.IsTimeLineDetailHidden);
            
            set.Bind(vLearnMoreForeground).For("Click").To(vm => vm.ClosePhaseDetail);
            set.Bind(vVoteMoreForground).For("Click").To(vm => vm.ClosePhaseDetail);
            set.Bind(tvLearnTimeLine).For(tv => tv.Text).To(vm => vm.LearnTimeLine);
            set.Bind(tvIdeateTimeLine).For(tv => tv.Text).To(vm => vm.IdeateTimeLine);
            set.Bind(tvVoteTimeLine).For(tv => tv.Text).To(vm => vm.VoteTimeLine);
            set.Bind(tvExperimentTimeLIne).For(tv => tv.Text).To(vm => vm.ExperimentTimeLine);
            set.Bind(tvFullTimline).For(tv => tv.Text).To(vm => vm.FullTimeLine);

            set.Bind(tvLearnTimeLineTitle).For(tv => tv.Text).To(vm => vm.LearnTimeLineTitle);
            set.Bind(tvIdeateTimeLineTitle).For(tv => tv.Text).To(vm => vm.IdeateTimeLineTitle);
            set.Bind(tvVoteTimeLineTitle).For(tv => tv.Text).To(vm => vm.VoteTimeLineTitle);
            set.Bind(tvExperimentTimeLIneTitle).For(tv => tv.Text).To(vm => vm.ExperimentTimeLineTitle);


            // Each timeline row's visibility is derived from its own text through
            // StringToVisibilityConverter. The same property feeds both the row's text and whether
            // it shows.
            set.Bind(llLearnTimeLine).For(v => v.Visibility).To(vm => vm.LearnTimeLine).WithConversion<StringToVisibilityConverter>();
            set.Bind(llIdeateTimeLine).For(v => v.Visibility).To(vm => vm.IdeateTimeLine).WithConversion<StringToVisibilityConverter>();
            set.Bind(llVoteTimeLine).For(v => v.Visibility).To(vm => vm.VoteTimeLine).WithConversion<StringToVisibilityConverter>();
            set.Bind(llExperimentTimeLine).For(v => v.Visibility).To(vm => vm.ExperimentTimeLine).WithConversion<StringToVisibilityConverter>();


            set.Bind(activityIndicator).For("Hidden").To(vm => vm.Busy).WithConversion<InverseValueBooleanConverter>();
            set.Apply();

            // The info view's snackbar action runs the same RetryCommand as the zero-state retry
            // button.
            infoView = this.AddInfoView();
            infoView.OnSnackbarAction += () => { ViewModel.RetryCommand.Execute(null); };
            // These three handlers are attached here rather than bound, so each one must keep its
            // matching removal in OnDestroyView.
            vTimerangeFilter.Click += OpenFilterDialog;
            btnDiscardSelectedUserActivity.Click += BtnDiscardSelectedUserActivity_Click;
            vShareTypeFilter.Click += OpenActivitiesFilterDialog;

            // Picks the ideate foreground's ring drawable from the stored theme. Any value other
            // than Dark gets the light drawable.
            if (settings.CurentTheme == (byte)Themes.Dark)
            {
                vIdeateMoreForeground.SetBackgroundResource(Resource.Drawable.itemring_vote_dark);
            }
            else
            {
                vIdeateMoreForeground.SetBackgroundResource(Resource.Drawable.itemring_vote);
            }

            return view;
        }

        /// <summary>
        /// Clears the selected user activity in the view model. It then puts the zero-state panel
        /// into the Overall layout, which stretches down to the root's bottom.
        /// </summary>
        private void BtnDiscardSelectedUserActivity_Click(object sender, System.EventArgs e)
        {
            ViewModel.DiscardUserActivityCommand.Execute(null);
            ApplyOverallZeroState();
        }

        /// <summary>
        /// Removes only the three click handlers attached in OnCreateView, so the view tree can be
        /// released without fragment callbacks still attached.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            vTimerangeFilter.Click -= OpenFilterDialog;
            btnDiscardSelectedUserActivity.Click -= BtnDiscardSelectedUserActivity_Click;
            this.vShareTypeFilter.Click -= OpenActivitiesFilterDialog;
        }

        /// <summary>
        /// Styles the chart once per view creation: transparent backgrounds, no legend, no
        /// description, and both Y axes disabled with a minimum of 0, so bars rise from a zero
        /// baseline. It also attaches the selection listener, caches xAxis and installs an initial
        /// data set over the still-empty chartDataEntries.
        /// </summary>
        private void ConfigureChart()
        {
			// This local resolves the same ISettings again and shadows the field of the same name
			// within this method.
			var settings = Mvx.IoCProvider.Resolve<ISettings>();
            _barChart.SetDrawGridBackground(false);
            _barChart.ScaleYEnabled = false;
            _barChart.SetBorderColor((int)Color.Transparent);
            _barChart.SetGridBackgroundColor((int)Color.Transparent);
            _barChart.SetBackgroundColor(Color.Transparent);
            _barChart.Legend.Enabled = false;
            // Only the Light theme gets black axis labels. Every other theme value gets white.
            _barChart.XAxis.TextColor = (int)(settings.CurentTheme == (byte)Themes.Light ? Color.Black : Color.White);
			_barChart.Description.Text = string.Empty;

            // The listener receives the foreground panel, its two text views and the view model,
            // so a bar tap can fill in and show the selected bar's details. SetDataToChart hides
            // that panel again on each reload.
            _barChart.SetOnChartValueSelectedListener(new SelectedChartListener(rluserActivityWidgetForeground, tvSelectedDate, tvSelectedActiveUsers, ViewModel));

            this.xAxis = _barChart.XAxis;
            YAxis leftAxis = _barChart.AxisLeft;
            leftAxis.SetDrawGridLines(false);
            // Setting a zero minimum on both Y axes keeps the bars' scale starting at 0 even when
            // every value is large.
            leftAxis.AxisMinimum = 0;
            leftAxis.SetDrawLabels(false);
            leftAxis.SetDrawZeroLine(false);
            leftAxis.Enabled = false;

            YAxis _rightAxis = _barChart.AxisRight;
            _rightAxis.SetDrawGridLines(false);
            _rightAxis.AxisMinimum = 0;
            _rightAxis.SetDrawLabels(false);
            _rightAxis.SetDrawZeroLine(false);
            _rightAxis.Enabled = false;

            xAxis.SetDrawGridLines(false);
            // A granularity of 1 keeps X labels on whole numbers. These match the integer x
            // positions SetDataToChart assigns, so each bar gets exactly one label from the index
            // formatter.
            xAxis.Granularity = 1f;
            xAxis.Position = XAxis.XAxisPosition.Bottom;

            BarDataSet barDataSet = new BarDataSet(chartDataEntries, "");

            // Animation and invalidation here show the empty initial data set. Real data arrives
            // later through SetDataToChart, which animates again.
            _barChart.AnimateY(1000);
            BarData barData = new BarData(barDataSet);
            barDataSet.SetColors((int)Color.Rgb(40, 147, 216));
            _barChart.Data = barData;
            _barChart.Invalidate();
        }

        /// <summary>
        /// Ignored while either popup is open. Opens the statistics_filter menu anchored to the
        /// date filter label. The flag is set after Show and is cleared on dismiss or on an item
        /// click.
        /// </summary>
        private void OpenFilterDialog(object sender, System.EventArgs e)
        {
            if (_isMenuOpened)
                return;

            popupMenu = new PopupMenu(Activity, vBtnFiterByDate);
            popupMenu.MenuInflater.Inflate(Resource.Menu.statistics_filter, popupMenu.Menu);
            popupMenu.MenuItemClick += PopupMenu_MenuItemClick;
            popupMenu.DismissEvent += PopupMenu_DismissEvent;
            popupMenu.Show();
            _isMenuOpened = true;
        }

        /// <summary>
        /// Same guard and flag as OpenFilterDialog, but uses the token_type_menu anchored to the
        /// activity filter label. Clicks go to PopupMenu_ActivityItemSelect.
        /// </summary>
        private void OpenActivitiesFilterDialog(object sender, System.EventArgs e)
        {
            if (_isMenuOpened)
                return;

            popupMenu = new PopupMenu(Activity, vBtnFiterByUserActivity);
            popupMenu.MenuInflater.Inflate(Resource.Menu.token_type_menu, popupMenu.Menu);
            popupMenu.MenuItemClick += PopupMenu_ActivityItemSelect;
            popupMenu.DismissEvent += PopupMenu_DismissEvent;
            popupMenu.Show();
            _isMenuOpened = true;
        }

        /// <summary>
        /// Clears the shared flag on any dismissal so the next filter tap can open a popup. This
        /// applies whether or not an item was chosen.
        /// </summary>
        private void PopupMenu_DismissEvent(object sender, PopupMenu.DismissEventArgs e)
        {
            _isMenuOpened = false;
        }

        /// <summary>
        /// Maps the clicked menu item to an activity type through its Order, so the menu's order
        /// values must equal the UserActivityType values. The date filter label is hidden only for
        /// Timeline.
        /// </summary>
        public void PopupMenu_ActivityItemSelect(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            if (e != null && e.Item != null)
            {
                var selectedActivityType = (UserActivityType)e.Item.Order;
                this.vBtnFiterByDate.Visibility = selectedActivityType == UserActivityType.Timeline ? ViewStates.Gone : ViewStates.Visible;

                // The two checks are mutually exclusive. Overall only resets the selection and
                // layout and never reaches SelectActivityTypeCommand.
                if (selectedActivityType == UserActivityType.Overall)
                {
                    ViewModel.DiscardUserActivityCommand.Execute(null);
                    ApplyOverallZeroState();
                }
                if (selectedActivityType != UserActivityType.Overall)
                {
                    // The active type is set on the view model before the command runs, so the
                    // command and ConfigureZeroSate already see the new type.
                    this.ViewModel.ActiveUserActivityType = selectedActivityType;
                    ViewModel.SelectActivityTypeCommand.Execute(selectedActivityType);
                    if (selectedActivityType == UserActivityType.Users)
                    {
                        // Converts 60 dp to pixels for the current screen density. For example, at
                        // density 2.0 this gives 120 px. The widget keeps its current width and
                        // only its height changes.
                        var uiHeightTransition = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 60, Activity.Resources.DisplayMetrics);
                        this.vUserActivityWidget.LayoutParameters = new AppBarLayout.LayoutParams(vUserActivityWidget.Width, uiHeightTransition);
                    }
                }
            }
            // Cleared here as well as on dismiss, so the flag is false even when an item click is
            // handled first.
            _isMenuOpened = false;
        }

        /// <summary>
        /// Applies the same layout as the Overall branch of ConfigureZeroSate but leaves the
        /// panel's visibility and texts unchanged.
        /// </summary>
        void ApplyOverallZeroState()
        {
            RelativeLayout.LayoutParams lpLayout = null;
            lpLayout = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
            lpLayout.AddRule(LayoutRules.Below, vFiltersContainer.Id);
            lpLayout.AddRule(LayoutRules.AlignBottom, vRoot.Id);
            vNoUserActivityContainer.LayoutParameters = lpLayout;
        }

        /// <summary>
        /// A menu item with Order 4 opens the calendar instead of choosing a preset. Any other
        /// Order is treated as a StatisticsPeriod value by SetDateRange.
        /// </summary>
        public void PopupMenu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            if (e != null && e.Item != null)
            {
                if (e.Item.Order == 4)
                {
                    ViewModel.OpenCalendarCommand.Execute(null);
                }
                else
                {
                    SetDateRange(e.Item.Order);
                }

            }
            _isMenuOpened = false;
        }

        /// <summary>
        /// The int-to-enum cast does no range check, so the menu's order values must correspond to
        /// StatisticsPeriod members. The view model reacts to the ActiveDateRange assignment
        /// itself.
        /// </summary>
        private void SetDateRange(int item)
        {
            var selectedRange = (StatisticsPeriod)item;
            ViewModel.ActiveDateRange = selectedRange;
        }

        /// <summary>
        /// Rebuilds the chart from the given items. Each item's index becomes its x position and
        /// its ItemValue, cast to float, its bar height, with ItemName as the matching label. For
        /// example, items Mon=5, Tue=0, Wed=12 give entries (0,5), (1,0), (2,12), and x=2 is
        /// labelled Wed. An empty collection produces an empty chart.
        /// </summary>
        private void SetDataToChart(ObservableCollection<DateTimeStatisticItem> statisticItems)
        {
            // Hides the details panel from any earlier bar selection so it isn't left showing over
            // the new data.
            rluserActivityWidgetForeground.Visibility = ViewStates.Gone;
            // Clearing the shared list also empties the data set built over it in ConfigureChart,
            // which this method then replaces.
            chartDataEntries.Clear();
            int i = 0;
            var labels = new List<string>();
            foreach (var item in statisticItems)
            {
                chartDataEntries.Add(new BarEntry(i, (float)item.ItemValue));
                labels.Add(item.ItemName);
                i += 1;
            }

            var barDataSet = new BarDataSet(chartDataEntries, "");

            var data = new BarData(barDataSet);
            // Transparent value text hides the number above each bar. Values appear only through
            // the selection panel.
            data.SetValueTextColor((int)Color.Transparent);
            barDataSet.SetColors((int)Color.Rgb(40, 147, 216));
            barDataSet.HighLightColor = (int)Color.White;
            // Highlight alpha is on a 0–255 scale, so 100 draws the selected bar's white overlay
            // at about 40% opacity.
            barDataSet.HighLightAlpha = 100;
            barDataSet.Label = string.Empty;

            _barChart.Data = data;
            _barChart.AnimateY(1000);
            _barChart.Invalidate();
            // FitScreen resets any zoom or pan left over from the previous data. Highlighting an
            // empty array clears any selected bar.
            _barChart.FitScreen();
            _barChart.HighlightValues(new Highlight[0]);
            // The label list is built in the same order as the entries, so index n in the
            // formatter names the bar at x=n.
            this.xAxis.ValueFormatter = new IndexAxisValueFormatter(labels);
        }
    }
}
