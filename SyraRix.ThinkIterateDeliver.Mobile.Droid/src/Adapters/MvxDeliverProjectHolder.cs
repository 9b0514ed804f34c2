/*
 * Binds one project row to a DeliverProjectItemCellViewModel: the constructor looks up the row's
 * views once, then a deferred binding set maps cover image, stage, key result count, name and
 * objective onto them. Separator visibility and three text colors are all derived from CoverUrl
 * through converters, so rows with and without a cover are styled differently. The objective goes
 * through the SpannableObjectives property so the converted formatted text reaches its TextView
 * with spans intact.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Deliver;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class MvxDeliverProjectHolder : MvxRecyclerViewHolder
    {
        private readonly IMvxNavigationService _navigationService;

        CoverImageView imgCover;
        View vSeparator;
        TextView tvStage;
        TextView tvKeyResultsCount;
        TextView tvProjectName;

        TextView tvObjective;
        /// <summary>
        /// Binding target for the converted objective; the setter pushes every new value straight
        /// into tvObjective as a Spannable buffer so the converter's spans are kept.
        /// </summary>
        public SpannableString SpannableObjectives
        {
            get => spannableObjectives;
            set
            {
                spannableObjectives = value;
                tvObjective.SetText(spannableObjectives, TextView.BufferType.Spannable);
            }
        }

        SpannableString spannableObjectives;

        public MvxDeliverProjectHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context, DeliverViewModel viewModel) : base(itemView, context)
        {
            imgCover = itemView.FindViewById<CoverImageView>(Resource.Id.imgCover);
            vSeparator = itemView.FindViewById<View>(Resource.Id.vCellSeparator);
            tvStage = itemView.FindViewById<TextView>(Resource.Id.tvStage);
            tvKeyResultsCount = itemView.FindViewById<TextView>(Resource.Id.tvKeyResultsCount);
            tvProjectName = itemView.FindViewById<TextView>(Resource.Id.tvProjectName);
            tvObjective = itemView.FindViewById<TextView>(Resource.Id.tvObjective);

            _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

            itemView.Click += (sender, e) =>
            {
                if (viewModel == null)
                    return;
            };

            // DelayBind waits until the holder receives a DataContext before building the set, so
            // the bindings are created against an actual cell view model rather than an empty
            // context.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxDeliverProjectHolder, DeliverProjectItemCellViewModel>();

                set.Bind(imgCover).For(i => i.ImagePath).To(vm => vm.CoverUrl);
                // Hidden is bound by name; the separator's visibility is a boolean conversion of
                // CoverUrl.
                set.Bind(vSeparator).For("Hidden").To(vm => vm.CoverUrl).WithConversion<StringToBooleanConverter>();
                set.Bind(tvStage).For(i => i.Background).To(vm => vm.Stage).WithConversion<DeliverProjectStageToBackgroundColorConverter>();
                set.Bind(tvStage).For(i => i.Text).To(vm => vm.FormattedStage);
                set.Bind(tvKeyResultsCount).For(i => i.Text).To(vm => vm.CountKeyResults);
                set.Bind(tvProjectName).For(i => i.Text).To(vm => vm.Name);
                // The same CoverUrl drives the text color of three views, so they always change
                // together when the cover changes.
                set.Bind(tvKeyResultsCount).For("TextColor").To(vm => vm.CoverUrl).WithConversion<ImageUrlToTextColorConverter>();
                set.Bind(tvProjectName).For("TextColor").To(vm => vm.CoverUrl).WithConversion<ImageUrlToTextColorConverter>();
                set.Bind(tvObjective).For("TextColor").To(vm => vm.CoverUrl).WithConversion<ImageUrlToTextColorConverter>();
                // Bound to the holder itself rather than to tvObjective so the converted
                // SpannableString passes through the setter above.
                set.Bind(this).For(x => x.SpannableObjectives).To(vm => vm.Objective).WithConversion<StringToSpannableConverter>();

                // None of the bindings above take effect until Apply runs.
                set.Apply();
            });
        }
    }
}
