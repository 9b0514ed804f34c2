/*
 * Reports the calendar view's current date range to the bound source each time the view signals
 * that the range changed. Values from the source are not applied, because SetValue is empty. The
 * constructor only logs when it is given no view. SubscribeToEvents attaches the change handler
 * when the target is a FragmentCalendarView, and Dispose detaches it.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using SyraRix.ThinkIterateDeliver.Mobile.Core;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard;
using Exception = System.Exception;
using MvvmCross.Logging;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings
{
    public class CalendarViewDateRangeTargetBinding : MvxTargetBinding
    {
		/// <summary>
		/// The binding name comes from nameof on the view's property, so it follows a rename of
		/// that property.
		/// </summary>
		public static string Property = nameof(FragmentCalendarView.СurrentDateRange);

        /// <summary>
        /// Set by a successful SubscribeToEvents and cleared in Dispose. It makes sure only an
        /// attached handler is removed.
        /// </summary>
        private bool _subscribed;

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override Type TargetType => typeof(DateRange);

        protected FragmentCalendarView CalendarView => Target as FragmentCalendarView;

        public CalendarViewDateRangeTargetBinding(FragmentCalendarView calendarView) : base(calendarView)
        {
            if (calendarView == null)
            {
                Logs.Instance.Log(MvvmCross.Logging.MvxLogLevel.Error, () => $"Error - CalendarView is null in RichTextEditorFormattingChangedBinding");
                return;
            }
        }

        public override void SetValue(object value)
        {
        }

        public override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            if (CalendarView == null)
            {
                Logs.Instance.Log(MvvmCross.Logging.MvxLogLevel.Error, () => $"Error - CalendarView is null in RichTextEditorFormattingChangedBinding");
                return;
            }

            _subscribed = true;
            CalendarView.CurrentDateRangeChanged += CalendarView_CurrentDateRangeChanged;
        }

        /// <summary>
        /// Forwards the view's current range as the new binding value. It does nothing when the
        /// target is no longer a FragmentCalendarView.
        /// </summary>
        private void CalendarView_CurrentDateRangeChanged()
        {
            if (CalendarView == null)
            {
                return;
            }

            FireValueChanged(CalendarView.СurrentDateRange);
        }

        /// <summary>
        /// Unhooks only during explicit disposal, and only if SubscribeToEvents got far enough to
        /// attach the handler.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            if (isDisposing && CalendarView != null && _subscribed)
            {
                CalendarView.CurrentDateRangeChanged -= CalendarView_CurrentDateRangeChanged;
                _subscribed = false;
            }
        }
    }
}
