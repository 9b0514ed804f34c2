/*
 * Shows challenges as a list where at most one row is marked selected. A row click stores its
 * position in _selectedPosition and redraws the old and new rows. Each rebind sets the item view's
 * Selected flag by comparing its position with that field. DeselectItem clears the field and
 * redraws the row that had been selected.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using FFImageLoading.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Plugin.Color;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.DraftIdeas
{
    public class MvxChallengesToPublishDraftIdeaAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// -1 stands for no selection; bound positions start at 0, so it matches no row.
        /// </summary>
        private int _selectedPosition = -1;
        public MvxChallengesToPublishDraftIdeaAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.Item_Layout_Challenges_To_Publish_Draft_Idea, parent, false);

            var viewHolder = new MvxChallengeForDraftHolder(view, bindingContext);
            // AdapterPosition is read when the click happens rather than captured here, because a
            // recycled holder shows different rows over time.
            viewHolder.ItemView.Click += (s, e) => { SelectIndex(viewHolder.AdapterPosition); };
            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);

            // Runs after the base bind so reused holders take the current selection; a holder
            // moved from selected row 3 to row 7 gets Selected false.
            holder.ItemView.Selected = _selectedPosition == position;
        }

        private void SelectIndex(int index)
        {
            // The old row is redrawn first, then the new one: selecting 5 after 2 rebinds row 2 as
            // unselected and row 5 as selected.
            NotifyItemChanged(_selectedPosition);
            _selectedPosition = index;
            NotifyItemChanged(_selectedPosition);
        }

        public void DeselectItem()
        {
            var previousPosition = _selectedPosition;
            _selectedPosition = -1;
            NotifyItemChanged(previousPosition);
        }
    }
}
