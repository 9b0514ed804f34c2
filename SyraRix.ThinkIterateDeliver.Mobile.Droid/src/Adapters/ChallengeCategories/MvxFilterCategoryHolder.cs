/*
 * Shows one category in a filter list as a name and a check box, and lets the user toggle it. The
 * bound Category's IsSelected flows into the IsSelected property, whose setter checks or clears
 * the box. A tap on the row is forwarded to the check box, and the box's click handler flips the
 * Category's IsSelected and publishes a FilterCategorySelectMessage through the messenger. The
 * box's tint colors depend on the theme that is active when the holder is built.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using static SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme.ThemesDecorator;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.ChallengeCategories
{
    public class MvxFilterCategoryHolder : MvxRecyclerViewHolder
    {       
        private bool isSelected;
        private IMvxMessenger _messenger;
        private readonly CheckBox cbCategoryId;

        /// <summary>
        /// Target of the binding from Category.IsSelected; setting it only changes the check box
        /// and does not publish a message.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                UpdateBinding(isSelected);
            }
        }

        void UpdateBinding(bool isSelected)
        {          
            if(isSelected)
            {
                this.cbCategoryId.Checked = true;
            }
            else
            {
                this.cbCategoryId.Checked = false;
            }
        }

        public MvxFilterCategoryHolder(
           Context nativeContext,
           View itemView,
           IMvxAndroidBindingContext context) : base(itemView, context)
        {           
            var ivCategoryOut = itemView.FindViewById<LinearLayout>(Resource.Id.llCategory);
            var tvCategotyName = itemView.FindViewById<TextView>(Resource.Id.tvCategotyFilterName);
            cbCategoryId = itemView.FindViewById<CheckBox>(Resource.Id.cbIsCategoryId);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxFilterCategoryHolder, Category>();               
                set.Bind(tvCategotyName)
                    .For(v => v.Text)
                    .To(vm => vm.Name);
                set.Bind(this)
                   .For(v => v.IsSelected)
                   .To(vm => vm.IsSelected);
                set.Apply();
            });

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            this.cbCategoryId.Click += CbCategoryId_Click;
            ivCategoryOut.Click += LlCategoryId_Click;            

            // ColorStateList picks the first entry whose states match, so a checked box takes the
            // first color and any enabled, unchecked box takes the second.
            var states = new int[][]
            {
             new int[] { Android.Resource.Attribute.StateChecked },
             new int[] { Android.Resource.Attribute.StateEnabled }, // enabled
            };

            // The theme is read once here, so a holder created before a theme change keeps its old
            // tint.
            if (ThemesDecorator.Instance().GetCurentTheme() == Themes.Dark)
            {              
                var colors = new int[]
                {
                  Color.ParseColor("#2893D8"),
                  Color.ParseColor("#767676"),
                };

                var myList = new Android.Content.Res.ColorStateList(states, colors);
                this.cbCategoryId.ButtonTintList = myList;
            }
            else
            {
                var colors = new int[]
                {
                  Color.ParseColor("#2893D8"),
                  Color.White,
                };

                var myList = new Android.Content.Res.ColorStateList(states, colors);
                this.cbCategoryId.ButtonTintList = myList;
            }
        }
        
        private void LlCategoryId_Click(object sender, EventArgs e)
        {
            // PerformClick toggles the box and raises its Click event, so a row tap runs the same
            // path as tapping the box itself.
            this.cbCategoryId.PerformClick();
        }

        private void CbCategoryId_Click(object sender, EventArgs e)
        {
            var category = (this.DataContext as Category);
            // Example: a category with IsSelected false becomes true after one tap and is sent in
            // the message; a second tap sends it back as false.
            category.IsSelected = !category.IsSelected;

            _messenger.Publish(new FilterCategorySelectMessage(category));
        }
        
    }
}
