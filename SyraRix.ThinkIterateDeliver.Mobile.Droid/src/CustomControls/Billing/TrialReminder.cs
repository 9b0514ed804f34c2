/*
 * Shows how many free trial days remain, as a number plus a singular or plural label. Every
 * constructor inflates component_trial_reminder and caches the two text views, and each assignment
 * to CountTrialDays rewrites both. The count therefore has to be assigned after construction
 * before anything appears.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls.Billing
{
    public class TrialReminder : RelativeLayout
    {
        TextView _tvDaysCounter;
        TextView _tvDaysMessage;
        int _countTrialDays;
        /// <summary>
        /// The setter refreshes both views on every assignment, even when the value is unchanged.
        /// </summary>
        public int CountTrialDays
        {
            get => _countTrialDays;
            set
            {
                _countTrialDays = value;
                SetCounters();
            }
        }

        public TrialReminder(Context context) :
            base(context)
        {
            InflateLayout();
        }
        public TrialReminder(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            InflateLayout();
        }
        public TrialReminder(Context context, IAttributeSet attrs, int defStyleAttr) :
            base(context, attrs, defStyleAttr)
        {
            InflateLayout();
        }
        public TrialReminder(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) :
            base(context, attrs, defStyleAttr, defStyleRes)
        {
            InflateLayout();
        }
        protected TrialReminder(IntPtr javaReference, JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
            InflateLayout();
        }

        private void InflateLayout()
        {
            LayoutInflater inflater = LayoutInflater.FromContext(this.Context);

            inflater.Inflate(Resource.Layout.component_trial_reminder, this);

            _tvDaysCounter = FindViewById<TextView>(Resource.Id.tvDaysCounter);

            _tvDaysMessage = FindViewById<TextView>(Resource.Id.tvDaysMessage);
        }

        /// <summary>
        /// Only exactly 1 takes the singular label. Zero, negative and larger counts all read "
        /// FREE DAYS LEFT", so 3 shows "3" beside " FREE DAYS LEFT" and 1 shows "1" beside " FREE
        /// DAY LEFT".
        /// </summary>
        private void SetCounters()
        {
            _tvDaysCounter.Text = CountTrialDays.ToString();

            _tvDaysMessage.Text = CountTrialDays == 1 ? " FREE DAY LEFT" : " FREE DAYS LEFT";

        }
    }
}
