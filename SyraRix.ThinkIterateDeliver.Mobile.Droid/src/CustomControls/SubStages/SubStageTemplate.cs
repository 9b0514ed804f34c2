/*
 * A row view that inflates a stage/sub-stage item and shows a phase label plus a UTC date range.
 * Order must be assigned before SubStage, because the SubStage setter renders at once using the
 * current Order. On displays 540 pixels wide or less, the timeline text gets a 52-pixel left
 * margin.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Challenge;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls.SubStages
{
    public class SubStageTemplate : LinearLayout
    {
        #region Fields

        private TextView _tvStageName;
        private TextView _tvStageTimeLine;
        private int _order;
        private ChallengeStageMenuModel _subStage;

        #endregion

        #region Properties

        public int Order { get => _order; set => _order = value; }
        /// <summary>
        /// The value must not be null, since UpdateBinding reads its properties. Changing Order
        /// afterwards does not re-render.
        /// </summary>
        public ChallengeStageMenuModel SubStage { get => _subStage;
            set
            {
                _subStage = value;
                UpdateBinding(_subStage, Order);
            }
        }

        #endregion

        public SubStageTemplate(Context context) : base(context)
        {
            InflateLayout();
        }

        public SubStageTemplate(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InflateLayout();
        }

        public SubStageTemplate(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InflateLayout();
        }

        public SubStageTemplate(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InflateLayout();
        }

        protected SubStageTemplate(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InflateLayout();
        }

        private void InflateLayout()
        {
            LayoutInflater inflater = LayoutInflater.FromContext(Context);
            inflater.Inflate(Resource.Layout.item_challenge_details_stage_substage, this);

            _tvStageName = FindViewById<TextView>(Resource.Id.tvStageName);
            _tvStageTimeLine = FindViewById<TextView>(Resource.Id.tvStageTimeLine);
            SutupUIForSmallResolution();
        }

        private void SutupUIForSmallResolution()
        {
            // Compares raw pixel width, not dp, and the 52 margin is also in raw pixels.
            float width = Context.Resources.DisplayMetrics.WidthPixels;
            LayoutParams layoutParams = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            if (width <= 540)
            {
                layoutParams.SetMargins(52, 0, 0, 0);
                this._tvStageTimeLine.LayoutParameters = layoutParams;
            }
        }

        private void UpdateBinding(ChallengeStageMenuModel stage, int order)
        {
            // Order 0 gives "X:" and order 2 gives "X 2:", where X is the phase.
            _tvStageName.Text = (order == 0) ? $"{stage.Phase}:" : $"{stage.Phase} {order}:";
            // Dates are converted to UTC and written as month/day/four-digit year with quoted
            // slashes, so the separator does not change with culture. A missing date shows
            // placeholder text instead.
            string step = stage.StartDate?.ToUniversalTime().ToString("MM'/'dd'/'yyyy") ?? "No start date";
            string end = stage.EndDate?.ToUniversalTime().ToString("MM'/'dd'/'yyyy") ?? "No end date";
            _tvStageTimeLine.Text = step +" - "+ end;
        }
    }
}
