/*
 * Holds one row of the draft idea popup list and shows the item's Title in tvName. A plain click
 * hands the bound item to ParentViewModel as SelectedDraftIdea. Both the info button and a long
 * press open the draft info sub-popup for that item. MvxDraftIdeasPopupAdapter assigns
 * ParentViewModel when it creates the holder.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.DraftIdeas
{
    public class MvxDraftIdeaPopupItemHolder : MvxRecyclerViewHolder
    {
        public AddIdeaViewModel ParentViewModel { get; set; }

        public MvxDraftIdeaPopupItemHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            var tvName = itemView.FindViewById<TextView>(Resource.Id.tvName);
            var ibInfo = itemView.FindViewById<ImageButton>(Resource.Id.ibInfo);
            ibInfo.Click +=IbInfo_Click;
            // DelayBind defers the binding set until a DataContext is present, so the Title
            // binding is applied per bound item.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxDraftIdeaPopupItemHolder, ChallengeIdea>();
                set.Bind(tvName).For(i => i.Text).To(vm => vm.Title);
                set.Apply();
            });
        }

        private void IbInfo_Click(object sender, EventArgs e)
        {
            // The 'as' cast yields null when the DataContext is not a DraftIdeaListItemModel, and
            // that null is passed on.
            ParentViewModel?.ShowDraftInfoSubPopup(DataContext as DraftIdeaListItemModel);
        }

        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            base.OnItemViewClick(sender, e);
            
            // The base handler runs first, then the row's item becomes the view model's selected
            // draft.
            ParentViewModel.SelectedDraftIdea = DataContext as DraftIdeaListItemModel;
        }

        protected override void OnItemViewLongClick(object sender, EventArgs e)
        {
            base.OnItemViewLongClick(sender, e);

            ParentViewModel?.ShowDraftInfoSubPopup(DataContext as DraftIdeaListItemModel);
        }
    }
}
