/*
 * Shows a range-selecting calendar widget inside a fragment and passes the chosen days to the view
 * model. SetupCalendar builds the widget in code, limits it to the days between the view model's
 * tenant creation date and today or yesterday, and registers this fragment as its listener. The
 * listener callbacks turn the widget's Java calendars into local-midnight DateTime values through
 * SetDateRange. The result is stored in СurrentDateRange, which is bound to the view model's
 * property of the same name. The Done button's enabled state and both buttons' commands are bound
 * to the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Util;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using DorbeRel.MaterialCalendarViewLib;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard
{
    [MvxFragmentPresentation(typeof(MainViewModel),
        Resource.Id.frameContainerMain,
        EnterAnimation = Resource.Animation.abc_slide_in_right,
        AddToBackStack = true)]
    [Register("FragmentCalendarView")]
    public class FragmentCalendarView : MvxFragment<CalendarViewModel>, IOnRangeSelectedListener, IOnDateSelectedListener
    {

        FragmentInfoView infoView;
        MaterialCalendarView calendar;
        LinearLayout llCalendarContainer;

        DateRange _currentDateRange;

        public event Action CurrentDateRangeChanged;
        /// <summary>
        /// Every assignment raises CurrentDateRangeChanged, including null and a value equal to the
        /// current one.
        /// </summary>
        public DateRange СurrentDateRange
        {
            get => _currentDateRange;
            set
            {
                _currentDateRange = value;
                CurrentDateRangeChanged?.Invoke();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_calendar_view, null);

            var btnClose = view.FindViewById<ImageButton>(Resource.Id.btnCloseCalendarView);
            var btnDone = view.FindViewById<Button>(Resource.Id.btnRangeDone);

            llCalendarContainer = view.FindViewById<LinearLayout>(Resource.Id.llCalendarContainer);

            // Must run after llCalendarContainer is found, because SetupCalendar adds the widget
            // to it.
            SetupCalendar();

            var bindings = this.CreateBindingSet<FragmentCalendarView, CalendarViewModel>();

            bindings.Bind(this).For(v => v.СurrentDateRange).To(vm => vm.СurrentDateRange);
            bindings.Bind(btnClose).For("Click").To(vm => vm.CloseCommand);

            bindings.Bind(btnDone).For(v => v.Enabled).To(vm => vm.IsDateRangeSelected);
            bindings.Bind(btnDone).For("Click").To(vm => vm.DoneCommand);

            bindings.Apply();

            // Sets the Done button's enabled state straight from the view model's current value,
            // alongside the binding applied above.
            btnDone.Enabled = ViewModel.IsDateRangeSelected;

            infoView = this.AddInfoView();

            return view;
        }

        void SetupCalendar()
        {
            calendar = new MaterialCalendarView(Activity);

            calendar.ArrowColor = ThemesDecorator.Instance().GetCurentTheme() == Themes.Dark ? Color.White : Color.Black;
            // Range mode makes the widget report multi-day selections through OnRangeSelected.
            calendar.SelectionMode = (int)MaterialCalendarView.SelectionModeRange;

            // The earliest selectable day is the tenant creation date in local time. The latest is
            // today when ShouldIncludeToday is true, otherwise yesterday.
            DateTime firstDay = this.ViewModel.TenantCreatinDate.ToLocalTime();
            DateTime lastDay = this.ViewModel.ShouldIncludeToday ? DateTime.Now : DateTime.Now.Date.AddDays(-1);
            
            var cal = Calendar.Instance;
            // Java Calendar months start at zero, so March (3) is stored as 2. Only the date
            // fields are set; the time of day stays as it was when the instance was taken.
            cal.Set(firstDay.Year, firstDay.Month - 1, firstDay.Day);
            var calMax = Calendar.Instance;
            calMax.Set(lastDay.Year, lastDay.Month - 1, lastDay.Day);

            calendar.InvokeState()
                .Edit()
                .SetMinimumDate(CalendarDay.From(cal))
                .SetMaximumDate(CalendarDay.From(calMax))
                .Commit();

            // Days from neighbouring months are also drawn in each month's grid.
            calendar.ShowOtherDates = (int)MaterialCalendarView.ShowOtherDatesFlags.ShowOtherMonths;
            calendar.SetOnDateChangedListener(this);
            calendar.SetOnRangeSelectedListener(this);

            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            llCalendarContainer.AddView(calendar, layoutParams);
        }

        private void SetDateRange(Calendar startDate, Calendar endDate = null)
        {
            // Adds 1 back to the zero-based Java month, so month 0 becomes January (1). The time
            // is always set to local midnight.
            DateTime start = new DateTime(startDate.Get(CalendarField.Year), startDate.Get(CalendarField.Month) + 1, startDate.Get(CalendarField.DayOfMonth), 0, 0, 0, DateTimeKind.Local);
            // With no end calendar, the range covers just the start day.
            DateTime end = endDate == null ? start : new DateTime(endDate.Get(CalendarField.Year), endDate.Get(CalendarField.Month) + 1, endDate.Get(CalendarField.DayOfMonth), 0, 0, 0, DateTimeKind.Local);
        
            СurrentDateRange = new DateRange() { StartDate = start, EndDate = end };
        }

        public override void OnDestroyView()
        {
            // Only defers to the base class; no widget listeners are removed here.
            base.OnDestroyView();
        }

        #region IOnRangeSelectedListener

        public void OnRangeSelected(MaterialCalendarView widget, IList<CalendarDay> dates)
        {
            // An empty list leaves the current range unchanged.
            if (dates.Any())
            {
                // The first and last entries of the reported list become the range bounds.
                Calendar startCalendar = dates.First().Calendar;
                Calendar endCalendar = dates.Last().Calendar;

                SetDateRange(startCalendar, endCalendar);
            }
        }
        #endregion

        #region IOnDateSelectedListener
        public void OnDateSelected(MaterialCalendarView widget, CalendarDay date, bool selected)
        {
            if (selected)
            {
                // A selected callback with a null date is ignored and keeps the previous range.
                if (date is not null)
                {
                    SetDateRange(date.Calendar);
                }
            }
            else
            {
                // Deselecting clears the range to null, which the binding passes to the view
                // model.
                СurrentDateRange = null;
            }
        }
        #endregion

    }
}
