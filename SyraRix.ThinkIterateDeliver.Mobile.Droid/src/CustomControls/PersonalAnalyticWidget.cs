/*
 * Shows a user's challenge counts per stage on a dashboard card, with a donut chart and a total in
 * the middle. Every constructor inflates the card layout and caches its child views. Setting
 * Statistics (or its alias StatisticInfo) redraws the whole card: the per-stage counts and names,
 * the total label and its font size, the empty-state background, and the chart slices. SetupChart
 * sets the chart's look and the total label's color, and is a separate call from SetCounters. The
 * naming service and settings are resolved from the MvvmCross IoC container when they are needed,
 * not stored at construction.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MikePhil.Charting.Animation;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class PersonalAnalyticWidget : RelativeLayout

    {
        /// <summary>
        /// Alias that reads and writes the same backing value, so setting it also redraws the card.
        /// </summary>
        public SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard.ChallengeAnalyticsCounts StatisticInfo { get => Statistics; set => Statistics = value; }
        public SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard.ChallengeAnalyticsCounts Statistics
        {
            get => _statistics;
            // Assigning a value runs SetCounters right away, which reads the counts from the new
            // value, so the layout must already be inflated.
            set
            {
                _statistics = value;
                SetCounters();
            }
        }

        INamingService _namingService;
        public TextView TotalCountLabel;
        private RelativeLayout _llAnalyticContainer;
        private TextView _tvLearnCount;
        private TextView _tvIdeateCount;
        private TextView _tvVoteCount;
        private TextView _tvExperimentCount;
        private TextView _tvLearnStageName;
        private TextView _tvIdeateStageName;
        private TextView _tvVoteStageName;
        private TextView _tvExperimentStageName;
        private PieChart _pieChart;
        /// <summary>
        /// Reused between updates and cleared before each rebuild, so slices never pile up across
        /// Statistics assignments.
        /// </summary>
        private List<PieEntry> chartValues;
        private ChallengeAnalyticsCounts _statistics;


        public PersonalAnalyticWidget(Context context) : base(context)
        {
            InflateLayout();
            chartValues = new List<PieEntry>();
        }

        public PersonalAnalyticWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InflateLayout();
            chartValues = new List<PieEntry>();
        }

        public PersonalAnalyticWidget(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            InflateLayout();
            chartValues = new List<PieEntry>();
        }

        public PersonalAnalyticWidget(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(
            context, attrs, defStyleAttr, defStyleRes)
        {
            InflateLayout();
            chartValues = new List<PieEntry>();
        }

        protected PersonalAnalyticWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InflateLayout();
            chartValues = new List<PieEntry>();
        }

        void InflateLayout()
        {
            var inflater = LayoutInflater.FromContext(Context);
            // Skips inflation when children already exist, so the layout is never added twice; the
            // view lookups still run either way.
            if (ChildCount == 0)
                inflater.Inflate(Resource.Layout.control_personal_analytic_widget, this);
            this._llAnalyticContainer = this.FindViewById<RelativeLayout>(Resource.Id.llAnalyticContainer);
            this._tvLearnCount = this.FindViewById<TextView>(Resource.Id.tvLearnCount);
            this._tvIdeateCount = this.FindViewById<TextView>(Resource.Id.tvIdeateCount);
            this._tvVoteCount = this.FindViewById<TextView>(Resource.Id.tvVoteCount);
            this._tvExperimentCount = this.FindViewById<TextView>(Resource.Id.tvExperimentCount);
            this._tvLearnStageName = this.FindViewById<TextView>(Resource.Id.tvLearnStageName);
            this._tvIdeateStageName = this.FindViewById<TextView>(Resource.Id.tvIdeateStageName);
            this._tvVoteStageName = this.FindViewById<TextView>(Resource.Id.tvVoteStageName);
            this._tvExperimentStageName = this.FindViewById<TextView>(Resource.Id.tvExperimentStageName);
            this._pieChart = this.FindViewById<PieChart>(Resource.Id.chart);
            this.TotalCountLabel = this.FindViewById<TextView>(Resource.Id.tvTotalCount);
        }

        private ISettings settings;
        /// <summary>
        /// The chart is configured as a static display: touch and rotation are off, labels and
        /// legend are hidden, and a 90% hole leaves a thin ring.
        /// </summary>
        public void SetupChart()
        {
            settings = Mvx.IoCProvider.Resolve<ISettings>();
            // Black text is used only when the resolved theme value equals 8; every other theme
            // gets white.
            if (settings.CurentTheme == 8)
            {
                TotalCountLabel.SetTextColor(Color.Black);
            }
            else
            {
                TotalCountLabel.SetTextColor(Color.White);
            }
                
            _pieChart.RotationEnabled = false;
            _pieChart.HoleRadius = 90f;
            _pieChart.Focusable = false;
            _pieChart.SetNoDataTextColor(Color.Transparent);
            _pieChart.SetTransparentCircleAlpha(50);
            _pieChart.SetCenterTextSize(20f);
            _pieChart.SetTouchEnabled(false);
            _pieChart.SetDrawEntryLabels(true);
            _pieChart.SetUsePercentValues(false);
            _pieChart.AnimateX(1000, Easing.EaseInOutCubic);
            _pieChart.AnimateY(1000, Easing.EaseInOutCubic);
            _pieChart.SetHoleColor(Color.Transparent);
            // Emptying the description stops the chart from drawing its default description text.
            _pieChart.Description.Text = "";
           
            Legend l = _pieChart.Legend;
            l.Form = Legend.LegendForm.Circle;
            l.Enabled = false;
        }

        private void SetCounters()
        {
            // Resolved on each update; if the container returns null, the stage name labels keep
            // their current text while the counts are still refreshed.
            _namingService = Mvx.IoCProvider.Resolve<INamingService>();
            this._tvLearnCount.Text = Statistics.LearnChallengeCount.ToString();
            this._tvIdeateCount.Text = Statistics.IdeateChallengeCount.ToString();
            this._tvVoteCount.Text = Statistics.VoteChallengeCount.ToString();
            this._tvExperimentCount.Text = Statistics.ExperimentChallengeCount.ToString();

            if (_namingService != null)
            {
                this._tvLearnStageName.Text = _namingService.LearnPhaseName;
                this._tvIdeateStageName.Text = _namingService.IdeatePhaseName;
                this._tvVoteStageName.Text = _namingService.VotePhaseName;
                this._tvExperimentStageName.Text = _namingService.ExperimentPhaseName;
            }

            // Totals are capped for display: 42 shows "42", 999 shows "999", and 1500 shows
            // "999+".
            this.TotalCountLabel.Text = Statistics.ActiveChallengeCount < 1000
                ? Statistics.ActiveChallengeCount.ToString()
                : "999+";

            // With no active challenges, the chart gets a fallback donut drawable as its
            // background; otherwise resource id 0 clears the background, so the drawn slices stand
            // alone.
            var backgroundVal = Statistics.ActiveChallengeCount > 0 ? 0 : Resource.Drawable.donut_basic;
            _pieChart.SetBackgroundResource(backgroundVal);

            AdjustFontSize();
            AddDataSet();
        }

        /// <summary>
        /// Picks the font size in steps so the total fits inside the ring: 1500 gives 40, 250 gives
        /// 46, and 42 gives 56.
        /// </summary>
        private void AdjustFontSize()
        {
            if (Statistics.ActiveChallengeCount >= 1000)
            {
                TotalCountLabel.TextSize = 40;
                return;
            }

            if (Statistics.ActiveChallengeCount >= 100)
            {
                TotalCountLabel.TextSize = 46;
                return;
            }

            TotalCountLabel.TextSize = 56;
        }

        /// <summary>
        /// Builds one unlabeled slice per entry in StagesInfo, in list order, taking each slice's
        /// size from ItemValue cast to float.
        /// </summary>
        private void AddDataSet()
        {
            chartValues.Clear();

            foreach (var item in Statistics.StagesInfo)
            {
                chartValues.Add(new PieEntry((float)item.ItemValue));
            }

            // No gap between slices, and a value text size of 0, so no numbers are visible on the
            // ring.
            var dataSet = new PieDataSet(chartValues, string.Empty)
            {
                SliceSpace = 0,
                ValueTextSize = 0

            };

            // Colors are applied to slices by position, so the first stage entry takes the first
            // color, and so on.
            var pieColors = new int[]
            {
                Color.Rgb(152, 205, 125),
                Color.Rgb(255, 192, 64),
                Color.Rgb(223, 96, 184),
                Color.Rgb(40, 147, 216),
                Color.Rgb(155, 155, 155)
            };

            dataSet.SetColors(pieColors);

            var data = new PieData(dataSet);
            data.SetValueTextColor(Color.White);
            // Replacing the data and invalidating forces a redraw, and the animation replays on
            // every Statistics update.
            _pieChart.Data = data;
            _pieChart.Invalidate();
            _pieChart.AnimateX(1000, Easing.EaseInOutCubic);
            _pieChart.AnimateY(1000, Easing.EaseInOutCubic);
        }
    }
}
