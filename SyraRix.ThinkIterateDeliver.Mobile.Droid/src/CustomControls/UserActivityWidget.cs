/*
 * A panel that renders user-activity counters from a UserActivityBase. Assigning either
 * UserActivityInfo or UsersActivityInfo stores the model and refreshes every counter. With a null
 * model all five counters show "0", and labels and section visibility stay as they were. For
 * Commnity, Challenge and Team types, the four-section layout is shown with singular labels when a
 * count is 1. For Post, only the single total-contributions section is shown.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class UserActivityWidget : RelativeLayout
    {
        private TextView _tvActiveUsers;
        private TextView _tvActiveUsersCount;
        private TextView _tvContributionsPerUserCount;
        private TextView _tvTotalUsersCount;
        private TextView _tvTotalContributionsCount;
        private TextView _tvTotalContributionsCountSingle;
        private TextView _tvTotalUsersMessage;

        private LinearLayout _llActiveUsers;
        private LinearLayout _llContributionPerUser;
        private LinearLayout _llTotalUsers;
        private LinearLayout _llTotalContributions;
        private LinearLayout _llTotalContributionsSingle;

        /// <summary>
        /// An alias that reads and writes UsersActivityInfo, so both names share one backing field
        /// and both trigger a refresh.
        /// </summary>
        public UserActivityBase UserActivityInfo { get => UsersActivityInfo; set => UsersActivityInfo = value; }
        private UserActivityBase _usersActivityInfo;
        /// <summary>
        /// Every assignment re-renders, even when the same model is assigned again.
        /// </summary>
        public UserActivityBase UsersActivityInfo
        {
            get { return _usersActivityInfo; }
            set
            {
                _usersActivityInfo = value;
                UpdateUserActivityCounters();
            }
        }

        public UserActivityWidget(Context context)
            : base(context)
        {
            InflateLayout();
        }

        public UserActivityWidget(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            InflateLayout();
        }

        public UserActivityWidget(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            InflateLayout();
        }

        public UserActivityWidget(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InflateLayout();
        }

        protected UserActivityWidget(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InflateLayout();
        }

        /// <summary>
        /// Each constructor runs this, and UpdateUserActivityCounters relies on all twelve lookups
        /// finding their views in this layout.
        /// </summary>
        private void InflateLayout()
        {
            LayoutInflater inflater = LayoutInflater.FromContext(Context);
            inflater.Inflate(Resource.Layout.layout_users_activity, this);
            _tvActiveUsers = FindViewById<TextView>(Resource.Id.tvActiveUsers);
            _tvActiveUsersCount = FindViewById<TextView>(Resource.Id.tvActiveUsersCount);
            _tvContributionsPerUserCount = FindViewById<TextView>(Resource.Id.tvContributionsPerUserCount);
            _tvTotalUsersCount = FindViewById<TextView>(Resource.Id.tvTotalUsersCount);
            _tvTotalContributionsCount = FindViewById<TextView>(Resource.Id.tvTotalContributionsCount);
            _tvTotalContributionsCountSingle = FindViewById<TextView>(Resource.Id.tvTotalContributionsCountSingle);
            _tvTotalUsersMessage = FindViewById<TextView>(Resource.Id.tvTotalUsersMessage);

            _llActiveUsers = FindViewById<LinearLayout>(Resource.Id.llActiveUsers);
            _llContributionPerUser = FindViewById<LinearLayout>(Resource.Id.llContributionPerUser);
            _llTotalUsers = FindViewById<LinearLayout>(Resource.Id.llTotalUsers);
            _llTotalContributions = FindViewById<LinearLayout>(Resource.Id.llTotalContributions);
            _llTotalContributionsSingle = FindViewById<LinearLayout>(Resource.Id.llTotalContributionsSingle);
        }

        private void UpdateUserActivityCounters()
        {
            // Counters are written before the null check so that clearing the model resets them to
            // "0".
            _tvTotalUsersCount.Text = UsersActivityInfo != null ? UsersActivityInfo.WrappedTotalUsersCount.ToString() : "0";
            _tvActiveUsersCount.Text = UsersActivityInfo != null ? UsersActivityInfo.WrappedActiveUsersCount.ToString() : "0";
            // The "0.#" format keeps at most one decimal and drops a trailing zero, e.g. 3.0 shows
            // "3" and 2.46 shows "2.5".
            _tvContributionsPerUserCount.Text = UsersActivityInfo != null ? $"{UsersActivityInfo.WrappedContributionPerType:0.#}" : "0";
            // The same total goes into both the grid and the single section, so whichever one is
            // visible shows it.
            _tvTotalContributionsCount.Text = UsersActivityInfo != null ? UsersActivityInfo.WrappedTotalContributions.ToString() : "0";
            _tvTotalContributionsCountSingle.Text = UsersActivityInfo != null ? UsersActivityInfo.WrappedTotalContributions.ToString() : "0";

            // A null model stops here, leaving the previous type's labels and visible sections in
            // place.
            if (UsersActivityInfo == null)
                return;

            switch (UsersActivityInfo.Type)
            {
                case UserActivityType.Commnity:
                    // A count of exactly 1 gives "Active User"; 0, 2 or more give "Active Users".
                    _tvActiveUsers.Text = UsersActivityInfo != null && UsersActivityInfo.WrappedActiveUsersCount == 1 ? "Active User" : "Active Users";
                    _tvTotalUsersMessage.Text = UsersActivityInfo != null && UsersActivityInfo.WrappedTotalUsersCount == 1 ? "Total User" : "Total Users";
                    _llActiveUsers.Visibility = ViewStates.Visible;
                    _llContributionPerUser.Visibility = ViewStates.Visible;
                    _llTotalUsers.Visibility = ViewStates.Visible;
                    _llTotalContributions.Visibility = ViewStates.Visible;
                    _llTotalContributionsSingle.Visibility = ViewStates.Gone;
                    break;

                case UserActivityType.Challenge:
                    _tvActiveUsers.Text = UsersActivityInfo != null && UsersActivityInfo.WrappedActiveUsersCount == 1 ? "Active User" : "Active Users";
                    // Differs from Commnity only in the total-users label.
                    _tvTotalUsersMessage.Text = UsersActivityInfo != null && UsersActivityInfo.WrappedTotalUsersCount == 1 ? "Total Challenge User" : "Total Challenge Users";
                    _llActiveUsers.Visibility = ViewStates.Visible;
                    _llContributionPerUser.Visibility = ViewStates.Visible;
                    _llTotalUsers.Visibility = ViewStates.Visible;
                    _llTotalContributions.Visibility = ViewStates.Visible;
                    _llTotalContributionsSingle.Visibility = ViewStates.Gone;
                    break;

                case UserActivityType.Team:
                    // Team adds "Team" to both labels, e.g. 1 total user reads "Total Team User".
                    _tvActiveUsers.Text = UsersActivityInfo != null && UsersActivityInfo.WrappedActiveUsersCount == 1 ? "Active Team User" : "Active Team Users";
                    _tvTotalUsersMessage.Text = UsersActivityInfo != null && UsersActivityInfo.WrappedTotalUsersCount == 1 ? "Total Team User" : "Total Team Users";
                    _llActiveUsers.Visibility = ViewStates.Visible;
                    _llContributionPerUser.Visibility = ViewStates.Visible;
                    _llTotalUsers.Visibility = ViewStates.Visible;
                    _llTotalContributions.Visibility = ViewStates.Visible;
                    _llTotalContributionsSingle.Visibility = ViewStates.Gone;
                    break;

                case UserActivityType.Post:
                    _tvActiveUsers.Text = UsersActivityInfo != null && UsersActivityInfo.WrappedActiveUsersCount == 1 ? "Active User" : "Active Users";
                    _tvTotalUsersMessage.Text = UsersActivityInfo != null && UsersActivityInfo.WrappedTotalUsersCount == 1 ? "Total User" : "Total Users";
                    // Post hides the four grid sections and shows only the single
                    // total-contributions section. Its labels are still set even though they are
                    // not visible.
                    _llActiveUsers.Visibility = ViewStates.Gone;
                    _llContributionPerUser.Visibility = ViewStates.Gone;
                    _llTotalUsers.Visibility = ViewStates.Gone;
                    _llTotalContributions.Visibility = ViewStates.Gone;
                    _llTotalContributionsSingle.Visibility = ViewStates.Visible;
                    break;

                // Any other type changes only the counters and keeps the previous labels and
                // visibility.
                default:
                    break;
            }
        }

    }
}
