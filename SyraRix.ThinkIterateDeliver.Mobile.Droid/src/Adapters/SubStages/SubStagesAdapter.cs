/*
 * Backs a spinner of sub-stage names with a plain string list and reports picks through the
 * MvvmCross messenger as VoteSubStageSelectedPositionMessage. The closed view shows the item's
 * text in a theme-dependent colour and makes it bold at 14sp when its position matches the last
 * one passed to GetItemId. Drop-down rows carry their position in Tag. The counter field, shared
 * between GetView and the drop-down click handler, limits drop-down publishes to one per GetView
 * call.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.SubStages
{
    public class SubStagesAdapter : ArrayAdapter<string>
    {
        private readonly LayoutInflater inflater;
        private List<string> itemList;
        /// <summary>
        /// Written only by GetItemId, so it holds the last position the spinner asked an id for;
        /// View_Click publishes this value, not the clicked row's position.
        /// </summary>
        private int selectedIndex;
        private TextView tvName;
        private IMvxMessenger _messenger;
        private int counter;

        public SubStagesAdapter(Context context, int textViewResourceId, List<string> items) : base(context, textViewResourceId, items)
        {
            inflater = LayoutInflater.FromContext(context);
            itemList = items;

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
        }

        public override int Count => itemList.Count;

        public override long GetItemId(int position)
        {
            selectedIndex = position;
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Resetting here re-arms DropDownView_Click: after one drop-down publish, further
            // clicks are ignored until the closed view is drawn again.
            counter = 0;
            var view = convertView ?? inflater.Inflate(Resource.Layout.item_sub_stages_spinner, parent, false);
            var item = itemList[position];
            tvName = view.FindViewById<TextView>(Resource.Id.tv_name);
            tvName.Text = item;

            // Black text for the Light theme and white for every other theme.
            if (ThemesDecorator.Instance().GetCurentTheme() == Themes.Light)
            {
                tvName.SetTextColor(Color.ParseColor("#000000"));
            }
            else
            {
                tvName.SetTextColor(Color.ParseColor("#ffffff"));
            }

            if (position == selectedIndex)
            {
                tvName.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
                tvName.Typeface = Typeface.DefaultBold;
            }

            // Removing before adding keeps a recycled convertView from gaining one extra handler
            // on each reuse.
            view.Click -= View_Click;
            view.Click += View_Click;

            return view;
        }

        private void View_Click(object sender, EventArgs e)
        {
            _messenger.Publish(new VoteSubStageSelectedPositionMessage(selectedIndex));
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            var view = base.GetDropDownView(position, convertView, parent);
            view.SetForegroundGravity(GravityFlags.Center);
            // The click handler reads this back and casts it to int, so each drop-down row reports
            // its own position; for example, tapping the third row publishes 2.
            view.Tag = position;
            view.Click -= DropDownView_Click;
            view.Click += DropDownView_Click;

            return view;
        }

        private void DropDownView_Click(object sender, EventArgs e)
        {
            // Second and later clicks before the next GetView return here without publishing.
            if (counter > 0)
            {
                return;
            }
            counter++;
            _messenger.Publish(new VoteSubStageSelectedPositionMessage((int)((View)sender).Tag));
        }
    }
}
