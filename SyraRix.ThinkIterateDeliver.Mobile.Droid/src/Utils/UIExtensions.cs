/*
 * Builds dashboard pieces for fragments and drives the user activity chart. AddInfoView loads an
 * InfoViewModel through the MvvmCross loader and attaches it to a new info view.
 * AddUserProfileWidget creates a profile widget wired to the given container, fragment and add
 * button. SelectedChartListener shows or hides an overlay with the date and count of a tapped
 * chart point, taking its labels from UserActivityViewModel. PointToDateLabelFormater turns axis
 * positions into date labels.
 */
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using AndroidX.Fragment.App;
using Google.Android.Material.FloatingActionButton;
using System.Linq;
using MvvmCross.Navigation;
using MvvmCross;
using Android.Widget;
using MikePhil.Charting.Data;
using MikePhil.Charting.Highlight;
using MikePhil.Charting.Listener;
using MikePhil.Charting.Components;
using Java.Lang;
using MvvmCross.Base;
using Xamarin.Essentials;
using Android.Util;
using System;
using MvvmCross.Binding.Attributes;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;
using Android.Views;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils
{
    public static class UIExtensions
    {
        public static FragmentInfoView AddInfoView(this MvxFragment fragment)
        {
            // The request and LoadViewModel get no parameters or saved state. The caller receives
            // the view with ViewModel already set and must place it in a layout itself.
            var req = new MvxViewModelRequest(typeof(InfoViewModel));
            var loader = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();
            var infoView = new FragmentInfoView();
            var viewModel = (InfoViewModel)loader.LoadViewModel(req, null, null);

            infoView.ViewModel = viewModel;
            return infoView;
        }

        public static FragmentUserProfileWidget AddUserProfileWidget(this MvxFragment fragment,
            RelativeLayout root_view, MvxFragment root_fragment,
            FloatingActionButton fabAddIdeaOrPost = null)
        {
            // Only the Context comes from the calling fragment. The container, parent fragment and
            // add button come from the arguments and may belong to a different fragment.
            var infoView = new FragmentUserProfileWidget(fragment.Context)
            {
                ParentContaier = root_view,
                ParentFragment = root_fragment,
                FabAddIdeaOrPost = fabAddIdeaOrPost
            };
            return infoView;
        }
    }

    public class SelectedChartListener : Java.Lang.Object, IOnChartValueSelectedListenerSupport
    {
        private RelativeLayout _rluserActivityWidgetForeground;
        private TextView _tvSelectedDate;
        private TextView _tvSelectedActiveUsers;
        private UserActivityViewModel _userActivityVieModel;

        public SelectedChartListener(RelativeLayout rluserActivityWidgetForeground, TextView tvSelectedDate, TextView tvSelectedActiveUsers, UserActivityViewModel userActivityViewModel)
        {
            _rluserActivityWidgetForeground = rluserActivityWidgetForeground;
            _tvSelectedDate = tvSelectedDate;
            _tvSelectedActiveUsers = tvSelectedActiveUsers;
            _userActivityVieModel = userActivityViewModel;
        }

        public void OnNothingSelected()
        {
            // Clearing the selection hides the overlay.
            _rluserActivityWidgetForeground.Visibility = ViewStates.Gone;
        }

        public void OnValueSelected(Entry e, Highlight h)
        {
            var entry = e as Entry;
            // X is truncated to an index into UserActivityByDate, so chart positions must follow
            // the list order. For example, x 2.0 reads the third item's ItemDescription.
            int x = (int)(e.GetX());
            int y = (int)(entry.GetY());
            // Only points with a positive count show the overlay. Selecting a point whose y is 0
            // hides it, as if nothing were chosen.
            if (x >= 0 && y > 0)
            {
                _rluserActivityWidgetForeground.Visibility = ViewStates.Visible;
                var valueFull = _userActivityVieModel.UserActivityByDate[x].ItemDescription;
                _tvSelectedDate.Text = valueFull;
                string descriptionText = string.Empty;

                // The label depends on the active activity type. A type not listed here leaves
                // descriptionText empty, so only the number shows.
                switch (_userActivityVieModel.ActiveUserActivityType)
                {
                    case Core.Models.UserActivityType.UserActionInitiators:
                        descriptionText = ApplyPluralsConditionActiveUsersTitle(" Active User", y);
                        break;
                    case Core.Models.UserActivityType.TeamActionInitiators:
                        descriptionText = ApplyPluralsConditionActiveUsersTitle(" Active Team User", y);
                        break;
                    case Core.Models.UserActivityType.TotalContribution:
                        descriptionText = ApplyPluralsConditionActiveUsersTitle(" Total Contribution", y);
                        break;
                    case Core.Models.UserActivityType.TopTeamParticipationActionInitiators:
                        descriptionText = ApplyPluralsConditionActiveUsersTitle(" Active User", y);
                        break;
                }

                // Prints the float value followed by the label. For example, y 3 under
                // UserActionInitiators gives "3 Active Users".
                _tvSelectedActiveUsers.Text = e.GetY().ToString() + descriptionText;
            }
            else
            {
                _rluserActivityWidgetForeground.Visibility = ViewStates.Gone;
            }
        }

        private string ApplyPluralsConditionActiveUsersTitle(string pluralText, int statisticItem)
        {
            string usersDescription = pluralText;
            // Only a count of exactly 1 stays singular: 1 gives " Total Contribution" and 2 gives
            // " Total Contributions".
            usersDescription += statisticItem == 1 ? string.Empty : "s";
            return usersDescription;
        }
    }

    public class PointToDateLabelFormater : Java.Lang.Object
    {
        /// <summary>
        /// Labels are indexed by axis position. The list passed in is kept, not copied, so later
        /// changes to it show up on the axis.
        /// </summary>
        public List<string> dateLabelList;
        public PointToDateLabelFormater(List<string> values)
        {
            dateLabelList = values;
        }

        /// <summary>
        /// Truncates the axis position to an index, so 2.7 maps to dateLabelList[2]. Positions at
        /// or past the list length get a single space, which leaves the axis label blank.
        /// </summary>
        public string GetFormattedValue(float value, AxisBase axis)
        {
            int commandPosition = (int)value;
            if (commandPosition < dateLabelList.Count)
            {
                return dateLabelList[commandPosition];
            }
            return " ";
        }
    }
}
