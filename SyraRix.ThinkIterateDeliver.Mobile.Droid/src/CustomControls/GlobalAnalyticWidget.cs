/*
 * A custom Android panel that shows statistics for three modules (Ideate, Iterate and Deliver) as
 * text counters and a pie chart, and lets the user pick a time range from a popup menu. The
 * constructors inflate the layout and cache its child views. ConfigureViews then builds the button
 * and counter lists and the colour palettes, wires the click handlers, and sets up the chart;
 * SetActivePhase and the chart code depend on all of these. Assigning Statistics or
 * ActiveDateRange recomputes the range title, refills every counter and redraws the chart for
 * ActiveModule from the entry whose Period matches the active range. The chosen period, the chosen
 * module and the last custom-range title are kept in static fields shared by all instances, so a
 * newly built widget restores them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MikePhil.Charting.Animation;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using System.Windows.Input;
using Button = Android.Widget.Button;
using PopupMenu = AndroidX.AppCompat.Widget.PopupMenu;
using View = Android.Views.View;
using Console = System.Console;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class GlobalAnalyticWidget : RelativeLayout
    {
        /// <summary>
        /// Executed with a null parameter when the menu item whose Order is 4 is picked, instead of
        /// changing the range directly; the wrapper property below reads and writes this same
        /// field.
        /// </summary>
        public ICommand OpenCalendarCommand;
        /// <summary>
        /// Alias of Statistics, so assigning it triggers the same title, counter and chart refresh.
        /// </summary>
        public List<CombinedStatistic> GlobalStatisticInfo { get => Statistics; set => Statistics = value; }
        public ICommand GlobalStatisticOpenCalendarCommand { get => OpenCalendarCommand; set => OpenCalendarCommand = value; }

        /// <summary>
        /// Holds one combined entry per period; every lookup picks the entry whose Period equals
        /// ActiveDateRange, or the Custom entry for the custom title.
        /// </summary>
        public List<CombinedStatistic> Statistics
        {
            get => _statistics;
            set
            {
                _statistics = value;
                // The title is recomputed on each data change because the custom-range title is
                // built from the dates of the Custom entry in this list.
                _tvFilterTitle.Text = DateRangeToTitle(ActiveDateRange);
                SetCounters();
            }
        }

        /// <summary>
        /// The setter refreshes the view but does not write _savedPeriod; only SetDateRange saves
        /// the period for later instances.
        /// </summary>
        public StatisticsPeriod ActiveDateRange
        {
            get => _activeDateRange;
            set
            {
                _activeDateRange = value;
                _tvFilterTitle.Text = DateRangeToTitle(value);
                SetCounters();
            }
        }

        /// <summary>
        /// Set by SetActivePhase; SetCounters uses it to decide which module's stages the chart
        /// shows.
        /// </summary>
        public ModuleType ActiveModule { get; set; }

        /// <summary>
        /// Static, so these values outlive any single widget and are read back by SetupChart when a
        /// new instance is configured.
        /// </summary>
        private static StatisticsPeriod _savedPeriod;
        private static ModuleType _savedModuleType;

        static GlobalAnalyticWidget()
        {
            ResetSavedInstance();
        }

        /// <summary>
        /// Restores the defaults (last seven days, Ideate) for widgets configured afterwards; it
        /// does not touch _savedCustomPeriodRange or any widget that already exists.
        /// </summary>
        public static void ResetSavedInstance()
        {
            _savedPeriod = StatisticsPeriod.LastSevenDays;
            _savedModuleType = ModuleType.Ideate;
        }

        /// <summary>
        /// Last title built by GetTitleForCustomPeriod, which SetupChart reuses when the restored
        /// period is Custom.
        /// </summary>
        static string _savedCustomPeriodRange = null;

        private PopupMenu popupMenu;
        /// <summary>
        /// Prevents a second popup from being created while one is showing; it is cleared by both
        /// the item click and the dismiss handlers.
        /// </summary>
        private bool _isMenuOpened;

        private TextView _lblTotalCount;
        private RelativeLayout _llAnalyticContainer;
        private Button _btnIdeate;
        private Button _btnIterate;
        private Button _btnDeliver;
        private LinearLayout _llIdeateCounts;
        private LinearLayout _llIterateCounts;
        private LinearLayout _llDeliverCounts;
        private TextView _tvLearnCount;
        private TextView _tvIdeateCount;
        private TextView _tvVoteCount;
        private TextView _tvExperimentCount;
        private TextView _tvLearnStageName;
        private TextView _tvIdeateStageName;
        private TextView _tvVoteStageName;
        private TextView _tvExperimentStageName;
        private TextView _tvCompletedCount;

        private TextView _tvIterateOpenCount;
        private TextView _tvIterateInProgressCount;
        private TextView _tvIterateClosedCount;
        private TextView _tvDeliverOpenCount;
        private TextView _tvDeliverInProgressCount;
        private TextView _tvDeliverClosedCount;
        private TextView _tvFilterTitle;
        private ImageView _ivFilterIcon;
        /// <summary>
        /// Both lists are indexed by the integer value of ModuleType, and SetActivePhase relies on
        /// this when it matches positions.
        /// </summary>
        private List<Button> _phaseButtons;
        private List<LinearLayout> _phaseCounters;
        /// <summary>
        /// Slice colours in stage order: five for Ideate stages, three for Iterate and Deliver
        /// stages.
        /// </summary>
        private int[] _ideateColors;
        private int[] _iterateDeliverColors;
        private RelativeLayout vTimerangeFilter;

        private PieChart _pieChart;
        /// <summary>
        /// Reused for every redraw; AddDataIntDataSet clears it before adding the new entries.
        /// </summary>
        private List<PieEntry> chartValues;

        private List<CombinedStatistic> _statistics;
        private StatisticsPeriod _activeDateRange;
        private ISettings settings;

        /// <summary>
        /// Constructor taking a JNI handle, used when a managed wrapper is created for an existing
        /// Java view; like the others, it inflates the layout.
        /// </summary>
        protected GlobalAnalyticWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InflateLayout();
            chartValues = new List<PieEntry>();
        }

        public GlobalAnalyticWidget(Context context) : base(context)
        {
            InflateLayout();
            chartValues = new List<PieEntry>();
        }

        public GlobalAnalyticWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InflateLayout();
            chartValues = new List<PieEntry>();
        }

        public GlobalAnalyticWidget(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            InflateLayout();
            chartValues = new List<PieEntry>();
        }

        public GlobalAnalyticWidget(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InflateLayout();
            chartValues = new List<PieEntry>();
        }

        /// <summary>
        /// Inflates the panel layout with this view as its parent and caches each child view; no
        /// events are wired here.
        /// </summary>
        private void InflateLayout()
        {
            var inflater = LayoutInflater.FromContext(Context);
            inflater.Inflate(Resource.Layout.widget_analytic_panel, this);

            _llAnalyticContainer = FindViewById<RelativeLayout>(Resource.Id.llAnalyticContainer);
            _tvLearnCount = FindViewById<TextView>(Resource.Id.tvLearnCount);
            _tvIdeateCount = FindViewById<TextView>(Resource.Id.tvIdeateCount);
            _tvVoteCount = FindViewById<TextView>(Resource.Id.tvVoteCount);
            _tvExperimentCount = FindViewById<TextView>(Resource.Id.tvExperimentCount);
            _tvLearnStageName = FindViewById<TextView>(Resource.Id.tvLearnStageName);
            _tvIdeateStageName = FindViewById<TextView>(Resource.Id.tvIdeateStageName);
            _tvVoteStageName = FindViewById<TextView>(Resource.Id.tvVoteStageName);
            _tvExperimentStageName = FindViewById<TextView>(Resource.Id.tvExperimentStageName);
            _tvCompletedCount = FindViewById<TextView>(Resource.Id.tvCompletedCount);
            _tvIterateOpenCount = FindViewById<TextView>(Resource.Id.tvIterateOpenCount);
            _tvIterateInProgressCount = FindViewById<TextView>(Resource.Id.tvIterateInProgressCount);
            _tvIterateClosedCount = FindViewById<TextView>(Resource.Id.tvIterateCloseCount);
            _tvDeliverOpenCount = FindViewById<TextView>(Resource.Id.tvDeliverOpenCount);
            _tvDeliverInProgressCount = FindViewById<TextView>(Resource.Id.tvDeliverInProgressCount);
            _tvDeliverClosedCount = FindViewById<TextView>(Resource.Id.tvDeliverCloseCount);

            _tvFilterTitle = FindViewById<TextView>(Resource.Id.lblTimerange);

            _llIdeateCounts = FindViewById<LinearLayout>(Resource.Id.llIdeateCounts);
            _llIterateCounts = FindViewById<LinearLayout>(Resource.Id.llIterateCounts);
            _llDeliverCounts = FindViewById<LinearLayout>(Resource.Id.llDeliverCounts);

            _btnIdeate = FindViewById<Button>(Resource.Id.btnIdeate);
            _btnIterate = FindViewById<Button>(Resource.Id.btnIterate);
            _btnDeliver = FindViewById<Button>(Resource.Id.btnDeliver);

            _ivFilterIcon = FindViewById<ImageView>(Resource.Id.ivFilterIcon);

            _pieChart = FindViewById<PieChart>(Resource.Id.pieChart);
            _lblTotalCount = FindViewById<TextView>(Resource.Id.lblTotalCount);
            vTimerangeFilter = FindViewById<RelativeLayout>(Resource.Id.vTimerangeFilter);
        }

        /// <summary>
        /// The list order Ideate, Iterate, Deliver must match the ModuleType integer values,
        /// because SetActivePhase highlights the item at index (int)moduleType.
        /// </summary>
        public void ConfigureViews()
        {
            _phaseButtons = new List<Button>
            {
                _btnIdeate,
                _btnIterate,
                _btnDeliver
            };

            _phaseCounters = new List<LinearLayout>
            {
                _llIdeateCounts,
                _llIterateCounts,
                _llDeliverCounts
            };

            _ideateColors = new int[]
            {
                Color.Rgb(152, 205, 125),
                Color.Rgb(255, 192, 64),
                Color.Rgb(223, 96, 184),
                Color.Rgb(40, 147, 216),
                Color.Rgb(155, 155, 155)
            };

            _iterateDeliverColors = new int[]
            {
                Color.Rgb(255, 192, 64),
                Color.Rgb(40, 147, 216),
                Color.Rgb(155, 155, 155)
            };

            // Each call to ConfigureViews adds another set of these handlers.
            vTimerangeFilter.Click += OpenFilterDialog;
            _btnIdeate.Click += (sender, e) => { SetActivePhase(ModuleType.Ideate); };
            _btnIterate.Click += (sender, e) => { SetActivePhase(ModuleType.Iterate); };
            _btnDeliver.Click += (sender, e) => { SetActivePhase(ModuleType.Deliver); };
            // Runs last because it calls SetActivePhase, which reads the lists and palettes built
            // above.
            SetupChart();
        }

        /// <summary>
        /// Returns the panel to Ideate and the last seven days; the module default is also saved
        /// statically, but the period setter leaves _savedPeriod unchanged.
        /// </summary>
        public void ResetAnalyticData()
        {
            SetActivePhase(ModuleType.Ideate);
            ActiveDateRange = StatisticsPeriod.LastSevenDays;
        }

        private void SetupChart()
        {
            // Resolved here and kept; SetActivePhase reads the theme from it when styling inactive
            // buttons, so any phase switch depends on this step.
            settings = Mvx.IoCProvider.Resolve<ISettings>();

            if (settings.CurentTheme == (int)Themes.White)
            {
                _lblTotalCount.SetTextColor(Color.Black);
            }
            else
            {
                _lblTotalCount.SetTextColor(Color.White);
            }
            _pieChart.RotationEnabled = false;
            // With the library's hole radius given as a percentage of the chart radius, 90 leaves
            // only a thin ring of slices.
            _pieChart.HoleRadius = 90;
            _pieChart.Focusable = false;
            // The no-data message is made invisible, so an empty chart draws nothing.
            _pieChart.SetNoDataTextColor(Color.Transparent);
            _pieChart.SetTransparentCircleAlpha(50);
            _pieChart.SetCenterTextSize(20f);
            // Touch and rotation are off, so the chart is display-only.
            _pieChart.SetTouchEnabled(false);
            _pieChart.SetDrawEntryLabels(true);
            _pieChart.SetUsePercentValues(false);
            _pieChart.AnimateX(1000, Easing.EaseInOutCubic);
            _pieChart.AnimateY(1000, Easing.EaseInOutCubic);
            _pieChart.Description.Text = "";
            _pieChart.SetHoleColor(Color.Transparent);

            Legend l = _pieChart.Legend;
            l.Form = Legend.LegendForm.Circle;
            // The legend stays hidden; the coloured counters below the chart name the stages.
            l.Enabled = false;

            // Restores the last module and draws its data, or a total of 0 when Statistics has no
            // matching entry yet.
            SetActivePhase(_savedModuleType);

            // For Custom, the cached title is shown and the backing field is set directly; going
            // through the setter would rebuild the title from Statistics, which returns null and
            // overwrites the cache when no Custom entry is present yet.
            if (_savedPeriod == StatisticsPeriod.Custom)
            {
                _tvFilterTitle.Text = _savedCustomPeriodRange;
                _activeDateRange = _savedPeriod;
            }
            else
            {
                ActiveDateRange = _savedPeriod;
            }
        }
        
        private void SetActivePhase(ModuleType moduleType)
        {
            // The button whose list position equals this integer is highlighted; for example, when
            // Iterate maps to 1, the second button and the second counter group become active.
            int switchColumn = (int) moduleType;
            foreach (var phaseButton in _phaseButtons)
            {
                int currentPosition = _phaseButtons.IndexOf(phaseButton);
                if (switchColumn == currentPosition)
                {
                    phaseButton.SetBackgroundResource(Resource.Drawable.button_round_secondary);
                    phaseButton.SetTextColor(Color.Rgb(40, 147, 216));
                    _phaseCounters[currentPosition].Visibility = ViewStates.Visible;
                    // The chart is redrawn only for the active module; the inactive buttons only
                    // change style.
                    SetActiveModuleChartData(moduleType);
                }
                else
                {
                    phaseButton.SetBackgroundResource(Resource.Drawable.button_round_transparent_gray);
                    // Inactive button text follows the theme: black on the white theme, white
                    // otherwise.
                    if (settings.CurentTheme == (int)Themes.White)
                    {
                        phaseButton.SetTextColor(Color.Black);
                    }
                    else
                    {
                        phaseButton.SetTextColor(Color.White);
                    }
                    _phaseCounters[currentPosition].Visibility = ViewStates.Gone;
                }
            }

            ActiveModule = moduleType;
            // Saved so that a widget configured later opens on the same module.
            _savedModuleType = moduleType;
        }

        /// <summary>
        /// Switches to the Custom period and saves it; the title is built from the Custom entry in
        /// Statistics, so that entry needs to be present for a non-null title.
        /// </summary>
        public void SetCustomPeriodData()
        {
            SetDateRange((int)StatisticsPeriod.Custom);
        }

        private void SetCounters()
        {
            // Names for the stage buttons and phase labels come from this service on every
            // refresh.
            var namingService = Mvx.IoCProvider.Resolve<INamingService>();

            if (namingService != null)
            {
                _btnIdeate.Text = namingService.IdeateStageName;
                _btnIterate.Text = namingService.IterateStageName;
                _btnDeliver.Text = namingService.DeliverStageName;

                _tvLearnStageName.Text = namingService.LearnPhaseName;
                _tvIdeateStageName.Text = namingService.IdeatePhaseName;
                _tvVoteStageName.Text = namingService.VotePhaseName;
                _tvExperimentStageName.Text = namingService.ExperimentPhaseName;
            }

            // The result is null when Statistics is null or has no entry for the active period;
            // the null-conditional chains below then turn each counter into "0".
            var combinedStatistic = Statistics?.FirstOrDefault(x => x.Period == ActiveDateRange);

            // When an entry exists, its ChallengeStatistic is dereferenced without a check, since
            // the null-conditional stops only at combinedStatistic.
            _tvLearnCount.Text = combinedStatistic?.ChallengeStatistic.LearnPhaseCount.ToString() ?? "0";
            _tvIdeateCount.Text = combinedStatistic?.ChallengeStatistic.IdeatePhaseCount.ToString() ?? "0";
            _tvVoteCount.Text = combinedStatistic?.ChallengeStatistic.VotePhaseCount.ToString() ?? "0"; ;
            _tvExperimentCount.Text = combinedStatistic?.ChallengeStatistic.ExperimentPhaseCount.ToString() ?? "0";

            _tvCompletedCount.Text = combinedStatistic?.ChallengeStatistic.CompletedCount.ToString() ?? "0";

            _tvLearnStageName.Text = namingService.LearnPhaseName;
            _tvIdeateStageName.Text = namingService.IdeatePhaseName;
            _tvVoteStageName.Text = namingService.VotePhaseName;
            _tvExperimentStageName.Text = namingService.ExperimentPhaseName;

            // Iterate shows open, in-progress and closed counts, while the Deliver labels show
            // requested, in-progress and completed counts.
            _tvIterateOpenCount.Text = combinedStatistic?.IterateProjectStatistic.OpenProjectsCount.ToString() ?? "0";
            _tvIterateInProgressCount.Text = combinedStatistic?.IterateProjectStatistic.InProgressProjectsCount.ToString() ?? "0";
            _tvIterateClosedCount.Text = combinedStatistic?.IterateProjectStatistic.ClosedProjectsCount.ToString() ?? "0";
            _tvDeliverOpenCount.Text = combinedStatistic?.DeliverProjectStatistic.RequestedProjectsCount.ToString() ?? "0";
            _tvDeliverInProgressCount.Text = combinedStatistic?.DeliverProjectStatistic.InProgressProjectsCount.ToString() ?? "0"; ;
            _tvDeliverClosedCount.Text = combinedStatistic?.DeliverProjectStatistic.CompletedProjectsCount.ToString() ?? "0";

            // Keeps the chart in step with the counters for the module currently shown.
            SetActiveModuleChartData(ActiveModule);
        }

        /// <summary>
        /// Shows the time-range menu anchored to the title; the flag is set after Show and is
        /// cleared again by the click or dismiss handlers.
        /// </summary>
        private void OpenFilterDialog(object sender, EventArgs e)
        {
            if (_isMenuOpened)
            {
                return;
            }

            popupMenu = new PopupMenu(Context, _tvFilterTitle);
            popupMenu.MenuInflater.Inflate(Resource.Menu.filter_timerange_menu, popupMenu.Menu);
            popupMenu.MenuItemClick += PopupMenu_MenuItemClick;
            popupMenu.DismissEvent += PopupMenu_DismissEvent;
            popupMenu.Show();

            _isMenuOpened = true;
        }

        /// <summary>
        /// Maps the menu item's Order directly to a StatisticsPeriod by casting, so Order values in
        /// the menu resource must match the enum values; for example, an item with Order 2 selects
        /// (StatisticsPeriod)2.
        /// </summary>
        public void PopupMenu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            if (e != null && e.Item != null)
            {
                // Order 4 does not change the range here; the calendar flow is expected to supply
                // data and then call SetCustomPeriodData.
                if (e.Item.Order == 4)
                {
                    OpenCalendarCommand?.Execute(null);
                }
                else
                {
                    SetDateRange(e.Item.Order);
                }
            }
            // Cleared on click as well as on dismiss, so the next tap on the filter can open a new
            // menu.
            _isMenuOpened = false;
        }

        private void PopupMenu_DismissEvent(object sender, PopupMenu.DismissEventArgs e)
        {
            _isMenuOpened = false;
        }

        /// <summary>
        /// Casts the integer to StatisticsPeriod without range checking, applies it through the
        /// setter so the view refreshes, and saves it statically.
        /// </summary>
        private void SetDateRange(int item)
        {
            var period = (StatisticsPeriod)item;
            ActiveDateRange = period;
            _savedPeriod = period;
        }

        /// <summary>
        /// Builds one slice per stage, taken from the ItemValue of each StagesInfo element, and
        /// sets the centre total for the chosen module.
        /// </summary>
        private void SetActiveModuleChartData(ModuleType moduleType)
        {
            var combinedStatistic = Statistics?.FirstOrDefault(x => x.Period == ActiveDateRange);

            if (combinedStatistic != null)
            {
                switch (moduleType)
                {
                    // Any other module value leaves the chart and total unchanged.
                    default:
                        break;

                    case ModuleType.Ideate:
                        AddDataIntDataSet(combinedStatistic.ChallengeStatistic.StagesInfo.Select(x => x.ItemValue).ToList(), _ideateColors);
                        SetTotalCount(combinedStatistic.ChallengeStatistic.TotalCount);
                        break;

                    case ModuleType.Iterate:
                        AddDataIntDataSet(combinedStatistic.IterateProjectStatistic.StagesInfo.Select(x => x.ItemValue).ToList(), _iterateDeliverColors);
                        SetTotalCount(combinedStatistic.IterateProjectStatistic.TotalCount);
                        break;

                    case ModuleType.Deliver:
                        AddDataIntDataSet(combinedStatistic.DeliverProjectStatistic.StagesInfo.Select(x => x.ItemValue).ToList(), _iterateDeliverColors);
                        SetTotalCount(combinedStatistic.DeliverProjectStatistic.TotalCount);
                        break;
                }
            }
            else
            {
                // When there is no entry for the active period, only the total label and chart
                // background change here.
                SetTotalCount(0);
            }
        }

        private void SetTotalCount(int count)
        {
            // Counts of 1000 or more are capped in the text: 999 shows "999", and 1234 shows
            // "999+".
            _lblTotalCount.Text = count < 1000 ? count.ToString() : "999+";
            // A resource id of 0 removes the chart background; a zero count gets the transparent
            // rectangle drawable instead.
            int resource = count > 0 ? 0 : Resource.Drawable.rectangle_transparent_bg;
            _pieChart.SetBackgroundResource(resource);

            AdjustFontSize(count);
        }

        /// <summary>
        /// Maps a period to its menu title; Custom builds a date-range title, All uses the enum
        /// name, and any unlisted value yields an empty string.
        /// </summary>
        string DateRangeToTitle(StatisticsPeriod dateRange)
        {
            var title = string.Empty;

            switch (dateRange)
            {
                case StatisticsPeriod.Custom:
                    title = GetTitleForCustomPeriod();
                    break;

                case StatisticsPeriod.All:
                    title = dateRange.ToString();
                    break;

                case StatisticsPeriod.LastSevenDays:
                    title = "Last 7 Days";
                    break;

                case StatisticsPeriod.LastThirtyDays:
                    title = "Last 30 Days";
                    break;

                case StatisticsPeriod.LastYear:
                    title = "Last 365 Days";
                    break;
            }

            return title;
        }

        /// <summary>
        /// The text shrinks as the number of digits grows: 1000 and above (shown as "999+") gets
        /// 40, 100 to 999 gets 46, and smaller counts get 56; for example, 250 gets 46.
        /// </summary>
        private void AdjustFontSize(int count)
        {
            if (count >= 1000)
            {
                _lblTotalCount.TextSize = 40;
            }
            else if (count >= 100)
            {
                _lblTotalCount.TextSize = 46;
            }
            else
            {
                _lblTotalCount.TextSize = 56;
            }
        }

        /// <summary>
        /// Formats the Custom entry's start and end dates in en-US month abbreviations and returns
        /// null when there is no Custom entry; the year is left out only when the start date falls
        /// in the current year.
        /// </summary>
        private string GetTitleForCustomPeriod()
        {
            var culture = new System.Globalization.CultureInfo("en-US");
            string startDate = null;

            var combinedStatistic = Statistics?.FirstOrDefault(x => x.Period == StatisticsPeriod.Custom);
            if (combinedStatistic != null)
            {
                // Only the start year is compared with the current year; if it matches, no year is
                // printed even when the end date falls in another year.
                if (combinedStatistic.DateRangeStartDate?.Year == DateTime.Now.Year)
                {
                    // Within the current year: the same month and day gives "MMM d", the same
                    // month gives "MMM d - d", and different months give "MMM d - MMM d".
                    if (combinedStatistic.DateRangeStartDate?.Month == combinedStatistic.DateRangeEndDate?.Month)
                    {
                        if (combinedStatistic.DateRangeStartDate?.Day == combinedStatistic.DateRangeEndDate?.Day)
                            startDate = combinedStatistic.DateRangeStartDate?.ToString("MMM d", culture);
                        else
                            startDate = combinedStatistic.DateRangeStartDate?.ToString("MMM d", culture) + " - " +
                                combinedStatistic.DateRangeEndDate?.Day.ToString();
                    }
                    else
                    {
                        startDate = combinedStatistic.DateRangeStartDate?.ToString("MMM d", culture) + " - " +
                            combinedStatistic.DateRangeEndDate?.ToString("MMM d", culture);
                    }
                }
                else
                {
                    // Outside the current year: the same day gives "MMM d, yyyy", the same month
                    // gives "MMM d - d, yyyy", and other months in the same year give "MMM d - MMM
                    // d, yyyy".
                    if (combinedStatistic.DateRangeStartDate?.Year == combinedStatistic.DateRangeEndDate?.Year)
                    {
                        if (combinedStatistic.DateRangeStartDate?.DayOfYear == combinedStatistic.DateRangeEndDate?.DayOfYear)
                            startDate = combinedStatistic.DateRangeStartDate?.ToString("MMM d, yyyy", culture);
                        else
                        {
                            if (combinedStatistic.DateRangeStartDate?.Month == combinedStatistic.DateRangeEndDate?.Month)
                                startDate = combinedStatistic.DateRangeStartDate?.ToString("MMM d", culture) + " - " + combinedStatistic.DateRangeEndDate?.ToString("d, yyyy", culture);
                            else
                                startDate = combinedStatistic.DateRangeStartDate?.ToString("MMM d", culture) + " - " + combinedStatistic.DateRangeEndDate?.ToString("MMM d, yyyy", culture);
                        }
                    }
                    else
                    {
                        // When the start and end years differ, both ends carry their own year.
                        startDate = combinedStatistic.DateRangeStartDate?.ToString("MMM d, yyyy", culture) + " - " +
                                combinedStatistic.DateRangeEndDate?.ToString("MMM d, yyyy", culture);
                    }
                }
            }

            // Cached statically so that SetupChart can show this title again without recomputing
            // it.
            _savedCustomPeriodRange = startDate;
            Console.WriteLine("Filter Title "+startDate);
            return startDate;
        }

        /// <summary>
        /// Replaces the chart data with one unlabelled slice per value, coloured in order from the
        /// given palette.
        /// </summary>
        private void AddDataIntDataSet(List<int> data, int[] colors)
        {
            chartValues.Clear();
            foreach (var value in data)
            {
                chartValues.Add(new PieEntry(value));
            }
            // Slice spacing and value text size of 0 draw the slices flush and hide the numbers on
            // them.
            var set = new PieDataSet(chartValues, "")
            {
                SliceSpace = 0,
                ValueTextSize = 0
            };

            set.SetColors(colors);

            var pieData = new PieData(set);
            pieData.SetValueTextColor(Color.White); 

            // Invalidate forces a redraw, and the animations replay so that each data or module
            // change sweeps the ring in again.
            _pieChart.Data = pieData;
            _pieChart.Invalidate();
            _pieChart.AnimateX(1000, Easing.EaseInOutCubic);
            _pieChart.AnimateY(1000, Easing.EaseInOutCubic);
        }
    }
}
