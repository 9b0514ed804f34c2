/*
 * Shows one recycler row holding two achievements side by side, each with a title, image, counter
 * image and progress text bound to an AchievementItemCellViewModel. Bindings are set up lazily,
 * once the row gets a data context, and also push the view model itself into CurrentCellViewModel.
 * Tapping either half runs that view model's matching details-popup command. Click handlers are
 * attached on creation, removed on recycle and re-attached on attach to window, so each half keeps
 * at most one subscription.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Teams_ResponseUsers;
using System;
using System.Drawing;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class AchievementHolder : MvxRecyclerViewHolder
    {
        private RelativeLayout rlAchievementOne;
        private RelativeLayout rlAchievementTwo;
        private AchievementItemCellViewModel _currentCellViewModel;
        /// <summary>
        /// Filled by the binding to vm.Self, and read by both click handlers to find the commands
        /// to execute.
        /// </summary>
        public AchievementItemCellViewModel CurrentCellViewModel
        {
            get => _currentCellViewModel;
            set
            {
                _currentCellViewModel = value;
            }
        }
        private global::System.Drawing.Color CounterColor { get; set; }



        public AchievementHolder(View itemView, IMvxAndroidBindingContext context, ViewGroup parent) : base(itemView, context)
        {
            rlAchievementOne = itemView.FindViewById<RelativeLayout>(Resource.Id.rlAchievementOne);
            rlAchievementTwo = itemView.FindViewById<RelativeLayout>(Resource.Id.rlAchievementTwo);

            var titleOne = itemView.FindViewById<TextView>(Resource.Id.tvAchievementNameOne);
            var achievementOne = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAchievementOne);

            var titleTwo = itemView.FindViewById<TextView>(Resource.Id.tvAchievementNameTwo);
            var achievementTwo = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAchievementTwo);

            var counterOne = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivArchievementOneCounter);
            var counterTwo = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivArchievementTwoCounter);

            var progressOne = itemView.FindViewById<TextView>(Resource.Id.tvAcievementOneProgress);
            var progressTwo = itemView.FindViewById<TextView>(Resource.Id.tvAcievementTwoProgress);

            // Attached here so the first showing responds to taps before any attach or recycle
            // callback has run.
            rlAchievementOne.Click += AchievementOnePopup_Click;
            rlAchievementTwo.Click += AchievementTwoPopup_Click;

            // DelayBind defers creating the binding set until the holder's data context is set, so
            // every path below resolves against that row's view model.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<AchievementHolder, AchievementItemCellViewModel>();

                set.Bind(titleOne).For(i => i.Text).To(vm => vm.AchievementsOneName);
                set.Bind(achievementOne).For(i => i.ImagePath).To(vm => vm.ImageOnePath);

                set.Bind(titleTwo).For(i => i.Text).To(vm=>vm.AchievementsTwoName);
                set.Bind(achievementTwo).For(i => i.ImagePath).To(vm => vm.ImageTwoPath);


                set.Bind(counterOne).For(i => i.ImagePath).To(vm=>vm.ImageCounterOne);
                set.Bind(counterTwo).For(i => i.ImagePath).To(vm => vm.ImageCounterTwo);


                set.Bind(progressOne).For(i => i.Text).To(vm => vm.ProgressOne);
                set.Bind(progressTwo).For(i => i.Text).To(vm => vm.ProgressTwo);

                set.Bind(this).For(i => i.CurrentCellViewModel).To(vm => vm.Self);
                set.Bind(this).For(i => i.CounterColor).To(vm => vm.CounterColor);



                set.Apply();
            });
            // Gives each half at least half the parent's width at creation time, e.g. a 1080 px
            // parent yields 540 px per half; a parent not yet laid out gives 0.
            rlAchievementOne.SetMinimumWidth(parent.Width/2);
            rlAchievementTwo.SetMinimumWidth(parent.Width / 2);

        }

        private void AchievementOnePopup_Click(object sender, EventArgs e)
        {
            CurrentCellViewModel.OpenAchievementOneDetailsPopup.Execute(null);
        }

        private void AchievementTwoPopup_Click(object sender, EventArgs e)
        {
            CurrentCellViewModel.OpenAchievementTwoDetailsPopup.Execute(null);
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Removing before adding keeps exactly one handler per half, because removing an
            // absent handler does nothing and adding twice would run the popup command twice per
            // tap.
            rlAchievementOne.Click -= AchievementOnePopup_Click;
            rlAchievementTwo.Click -= AchievementTwoPopup_Click;
            rlAchievementOne.Click += AchievementOnePopup_Click;
            rlAchievementTwo.Click += AchievementTwoPopup_Click;
        }

        /// <summary>
        /// Handlers are dropped while the holder waits for reuse; OnAttachedToWindow adds them back
        /// when it is shown again.
        /// </summary>
        public override void OnViewRecycled()
        {
            base.OnViewRecycled();


            rlAchievementOne.Click -= AchievementOnePopup_Click;
            rlAchievementTwo.Click -= AchievementTwoPopup_Click;
        }
    }
}
