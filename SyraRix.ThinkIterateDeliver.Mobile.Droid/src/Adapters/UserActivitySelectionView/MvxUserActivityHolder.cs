/*
 * Binds one row of the user activity selection list to a UserActivityItemCellViewModel. Tapping
 * the row closes the item's parent view model and returns the tapped item as the close result.
 * Views are looked up once in the constructor. Bindings wait in DelayBind until MvvmCross sets the
 * DataContext, so the holder can be rebound as rows are recycled.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.UserActivitySelectionView
{
    public class MvxUserActivityHolder : MvxRecyclerViewHolder
    {
        private readonly IMvxNavigationService _navigationService;

        public MvxUserActivityHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            var container = itemView.FindViewById<RelativeLayout>(Resource.Id.unitItemContainer);
            var vAvatar = itemView.FindViewById<AvatarView>(Resource.Id.unitImage);
            var tvName = itemView.FindViewById<TextView>(Resource.Id.tvName);
            _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

            // DataContext is read when the tap happens rather than captured here, so a recycled
            // holder always reports the item it currently shows.
            container.Click += async (sender, e) =>
            {
                var parent = (DataContext as UserActivityItemCellViewModel).Parent;

                // Passing the item as the result hands the selection back to the code that awaited
                // navigation to the parent.
                await _navigationService
                            .Close(parent, DataContext as UserActivityItemCellViewModel);
            };

            
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxUserActivityHolder, UserActivityItemCellViewModel>();

                set.Bind(vAvatar).For(v => v.ImagePath).To(m => m.AvatarUrl);
                set.Bind(vAvatar).For(v => v.UserId).To(m => m.Id);
                set.Bind(vAvatar).For(v => v.FullName).To(m => m.Name);
                // Hidden is bound by its string name, so AvatarView must expose a property with
                // exactly that name.
                set.Bind(vAvatar).For("Hidden").To(m => m.IsAvatarHidden);
                set.Bind(tvName).To(m => m.Name);


                // None of the bindings above take effect until Apply runs.
                set.Apply();
            });
        }
    }
}
