// Stand-in for the MPAndroidChart binding (MikePhil.Charting.*): charts keep the data and settings given to them; nothing is drawn or animated.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Highlight;
using MikePhil.Charting.Listener;

namespace MikePhil.Charting.Animation
{
    public class Easing : Java.Lang.Object
    {
        public interface IEasingFunction : IJavaObject { float GetInterpolation(float input); }
        sealed class Function : Java.Lang.Object, IEasingFunction
        {
            readonly Func<float, float> f;
            public Function(Func<float, float> f) { this.f = f; }
            public float GetInterpolation(float input) => f(input);
        }
        public static IEasingFunction Linear { get; } = new Function(t => t);
        public static IEasingFunction EaseInOutCubic { get; } = new Function(t => t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2);
        public static IEasingFunction EaseInOutQuad { get; } = new Function(t => t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2);
    }
}

namespace MikePhil.Charting.Components
{
    public abstract class ComponentBase : Java.Lang.Object
    {
        public bool Enabled { get; set; } = true;
        public int TextColor { get; set; } = unchecked((int)0xff000000);
        public float TextSize { get; set; } = 10f;
    }

    public class Description : ComponentBase
    {
        public string Text { get; set; } = "Description Label";
    }

    public class Legend : ComponentBase
    {
        public enum LegendForm { None = 0, Empty = 1, Default = 2, Square = 3, Circle = 4, Line = 5 }
        public LegendForm Form { get; set; } = LegendForm.Square;
    }

    public abstract class AxisBase : ComponentBase
    {
        public float Granularity { get; set; } = 1f;
        public float AxisMinimum { get; set; }
        public float AxisMaximum { get; set; }
        public Formatter.ValueFormatter ValueFormatter { get; set; }
        public bool DrawGridLines { get; private set; } = true;
        public bool DrawLabels { get; private set; } = true;
        public void SetDrawGridLines(bool enabled) => DrawGridLines = enabled;
        public void SetDrawLabels(bool enabled) => DrawLabels = enabled;
        /// <summary>
        /// Ignored here, so the axis line setting is not kept.
        /// </summary>
        public void SetDrawAxisLine(bool enabled) { }
    }

    public class XAxis : AxisBase
    {
        public enum XAxisPosition { Top = 0, Bottom = 1, BothSided = 2, TopInside = 3, BottomInside = 4 }
        public XAxisPosition Position { get; set; } = XAxisPosition.Top;
    }

    public class YAxis : AxisBase
    {
        public bool DrawZeroLine { get; private set; }
        public void SetDrawZeroLine(bool enabled) => DrawZeroLine = enabled;
    }
}

namespace MikePhil.Charting.Formatter
{
    public abstract class ValueFormatter : Java.Lang.Object
    {
        /// <summary>
        /// Java's String.valueOf, which the library uses, writes 3f as "3.0", while invariant
        /// ToString here gives "3".
        /// </summary>
        public virtual string GetFormattedValue(float value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public virtual string GetAxisLabel(float value, AxisBase axis) => GetFormattedValue(value);
    }

    public class IndexAxisValueFormatter : ValueFormatter
    {
        readonly IList<string> values;
        public IndexAxisValueFormatter(IList<string> values) { this.values = values ?? new List<string>(); }
        public override string GetFormattedValue(float value)
        {
            // Math.Round rounds halves to even, unlike Java's Math.round, which rounds them up:
            // 0.5 gives index 0 here but 1 in the library, and 2.5 gives 2 here but 3 there.
            int i = (int)Math.Round(value);
            return i >= 0 && i < values.Count ? values[i] : "";
        }
    }
}

namespace MikePhil.Charting.Data
{
    public class Entry : Java.Lang.Object
    {
        public Entry(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
        public float GetX() => X;
        public float GetY() => Y;
        public override string ToString() => "Entry, x: " + X + " y: " + Y;
    }

    public class BarEntry : Entry { public BarEntry(float x, float y) : base(x, y) { } }

    public class PieEntry : Entry
    {
        public PieEntry(float value) : base(0, value) { }
        public PieEntry(float value, string label) : base(0, value) { Label = label; }
        public string Label { get; set; }
        public float Value => Y;
    }

    public abstract class DataSet : Java.Lang.Object
    {
        protected DataSet(string label) { Label = label; }
        public string Label { get; set; }
        public List<int> Colors { get; } = new List<int>();
        public int ValueTextColor { get; set; }
        public float ValueTextSize { get; set; } = 17f;
        public bool Visible { get; set; } = true;
        public abstract int EntryCount { get; }
        public void SetColors(params int[] colors) { Colors.Clear(); Colors.AddRange(colors); }
        public void SetColors(IList<int> colors) { Colors.Clear(); Colors.AddRange(colors); }
        public void SetValueTextColor(int color) => ValueTextColor = color;
        /// <summary>
        /// Ignored here, so whether values are drawn is not recorded.
        /// </summary>
        public void SetDrawValues(bool enabled) { }
    }

    public class BarDataSet : DataSet
    {
        /// <summary>
        /// The entries are copied, so later changes to the caller's list do not reach this set,
        /// unlike the library, which keeps the list it was given.
        /// </summary>
        public BarDataSet(IList<BarEntry> entries, string label) : base(label) { Entries = entries?.ToList() ?? new List<BarEntry>(); }
        public List<BarEntry> Entries { get; }
        public override int EntryCount => Entries.Count;
        public int HighLightAlpha { get; set; } = 120;
        public int HighLightColor { get; set; }
    }

    public class PieDataSet : DataSet
    {
        public PieDataSet(IList<PieEntry> entries, string label) : base(label) { Entries = entries?.ToList() ?? new List<PieEntry>(); }
        public List<PieEntry> Entries { get; }
        public override int EntryCount => Entries.Count;
        public float SliceSpace { get; set; }
    }

    public abstract class ChartData : Java.Lang.Object
    {
        protected ChartData(params DataSet[] sets) { DataSets = sets.ToList(); }
        public List<DataSet> DataSets { get; }
        public int DataSetCount => DataSets.Count;
        public int EntryCount => DataSets.Sum(s => s.EntryCount);
        public void SetValueTextColor(int color) { foreach (var s in DataSets) s.ValueTextColor = color; }
        public void SetValueTextSize(float size) { foreach (var s in DataSets) s.ValueTextSize = size; }
    }

    public class BarData : ChartData
    {
        public BarData(params BarDataSet[] dataSets) : base(dataSets) { }
        public float BarWidth { get; set; } = 0.85f;
    }

    public class PieData : ChartData
    {
        public PieData(PieDataSet dataSet) : base(dataSet) { }
    }
}

namespace MikePhil.Charting.Highlight
{
    public class Highlight : Java.Lang.Object
    {
        /// <summary>
        /// The stack index is dropped here, while the library's Highlight keeps it.
        /// </summary>
        public Highlight(float x, int dataSetIndex, int stackIndex) { X = x; DataSetIndex = dataSetIndex; }
        public float X { get; }
        public int DataSetIndex { get; }
    }
}

namespace MikePhil.Charting.Listener
{
    public interface IOnChartValueSelectedListener : IJavaObject
    {
        void OnNothingSelected();
        void OnValueSelected(Entry e, Highlight.Highlight h);
    }
    public interface IOnChartValueSelectedListenerSupport : IOnChartValueSelectedListener { }
}

namespace MikePhil.Charting.Charts
{
    public abstract class Chart : ViewGroup
    {
        protected Chart(Context context) : base(context) { }
        protected Chart(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Chart(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        public ChartData Data { get; set; }
        public Description Description { get; } = new Description();
        public Legend Legend { get; } = new Legend();
        public bool TouchEnabled { get; private set; } = true;
        public int NoDataTextColor { get; private set; }
        public string NoDataText { get; set; } = "No chart data available.";
        public Highlight.Highlight[] Highlighted { get; private set; } = new Highlight.Highlight[0];
        IOnChartValueSelectedListener listener;
        public void SetTouchEnabled(bool enabled) => TouchEnabled = enabled;
        public void SetNoDataTextColor(int color) => NoDataTextColor = color;
        public void AnimateX(int durationMillis) { }
        public void AnimateX(int durationMillis, Animation.Easing.IEasingFunction easing) { }
        public void AnimateY(int durationMillis) { }
        public void AnimateY(int durationMillis, Animation.Easing.IEasingFunction easing) { }
        public void AnimateXY(int durationMillisX, int durationMillisY) { }
        public void SetOnChartValueSelectedListener(IOnChartValueSelectedListener l) => listener = l;
        public void HighlightValues(Highlight.Highlight[] highs) => Highlighted = highs ?? new Highlight.Highlight[0];
        /// <summary>
        /// Only the data is dropped here, whereas the library's clear also forgets the highlighted
        /// values and redraws.
        /// </summary>
        public void Clear() => Data = null;

        // What tapping a value does (null: tapping empty space): the selection listener hears it.
        public void SelectValue(Entry e)
        {
            if (e == null) { Highlighted = new Highlight.Highlight[0]; listener?.OnNothingSelected(); return; }
            var h = new Highlight.Highlight(e.X, 0, -1);
            Highlighted = new[] { h };
            listener?.OnValueSelected(e, h);
        }
    }

    public abstract class BarLineChartBase : Chart
    {
        protected BarLineChartBase(Context context) : base(context) { }
        protected BarLineChartBase(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected BarLineChartBase(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public XAxis XAxis { get; } = new XAxis();
        public YAxis AxisLeft { get; } = new YAxis();
        public YAxis AxisRight { get; } = new YAxis();
        public bool ScaleYEnabled { get; set; } = true;
        public bool ScaleXEnabled { get; set; } = true;
        public bool DrawGridBackground { get; private set; }
        public int GridBackgroundColor { get; private set; }
        public int BorderColor { get; private set; }
        public void SetDrawGridBackground(bool enabled) => DrawGridBackground = enabled;
        public void SetGridBackgroundColor(int color) => GridBackgroundColor = color;
        public void SetBorderColor(int color) => BorderColor = color;
        /// <summary>
        /// Pinch zoom is ignored, so no setting is kept.
        /// </summary>
        public void SetPinchZoom(bool enabled) { }
        public void SetScaleEnabled(bool enabled) { ScaleXEnabled = ScaleYEnabled = enabled; }
        /// <summary>
        /// Does nothing here, where the library resets zoom and scroll to show the whole chart.
        /// </summary>
        public void FitScreen() { }
    }

    public class BarChart : BarLineChartBase
    {
        public BarChart(Context context) : base(context) { }
        public BarChart(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected BarChart(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public new BarData Data { get => (BarData)base.Data; set => base.Data = value; }
    }

    public class PieChart : Chart
    {
        public PieChart(Context context) : base(context) { }
        public PieChart(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected PieChart(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public new PieData Data { get => (PieData)base.Data; set => base.Data = value; }
        public float HoleRadius { get; set; } = 50f;
        public bool RotationEnabled { get; set; } = true;
        public string CenterText { get; set; }
        public float CenterTextSize { get; private set; }
        public bool DrawEntryLabels { get; private set; } = true;
        public int HoleColor { get; private set; }
        public int TransparentCircleAlpha { get; private set; }
        public bool UsePercentValues { get; private set; }
        public void SetCenterTextSize(float size) => CenterTextSize = size;
        public void SetDrawEntryLabels(bool enabled) => DrawEntryLabels = enabled;
        public void SetHoleColor(int color) => HoleColor = color;
        public void SetTransparentCircleAlpha(int alpha) => TransparentCircleAlpha = alpha;
        public void SetUsePercentValues(bool enabled) => UsePercentValues = enabled;
    }
}
