/*
 * Builds the daily activity rows from the dailyactivity_item layout, handing each holder its own
 * binding context plus the shared profile widget and news view model. The adapter subscribes to
 * every holder it creates and re-raises that holder's OnAllMessageDrowed as its own event.
 */
using System;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using AndroidX.RecyclerView.Widget;
using static Android.Views.ViewGroup;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Activity
{
    public class MvxDailyActivityAdapter : MvxRecyclerAdapter
    {
        /// <summary>
        /// Holds only the most recently created holder; each call to OnCreateViewHolder replaces
        /// it.
        /// </summary>
        MvxDaylyActivityViewHolder holder;
        private NewsViewModel _viewModel;

        public event Action OnAllMessageDrowed;
        /// <summary>
        /// Read when each holder is created, so it must be assigned before rows are built; holders
        /// already created keep the reference they got.
        /// </summary>
        public FragmentUserProfileWidget vUserInfo { get; set; }
        public MvxDailyActivityAdapter(IMvxAndroidBindingContext bindingContext, NewsViewModel newsViewModel) : base(bindingContext)
        {
            _viewModel = newsViewModel;
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets a fresh binding context that reuses this adapter's layout inflater
            // holder.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, this.BindingContext.LayoutInflaterHolder);
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.dailyactivity_item, parent, false);

            holder = new MvxDaylyActivityViewHolder(parent.Context, itemView, bindingContext, vUserInfo, _viewModel);
            holder.OnAllMessageDrowed += Holder_OnAllMessageDrowed;
            return holder;
        }

        private void Holder_OnAllMessageDrowed()
        {
            OnAllMessageDrowed?.Invoke();
        }     
    }
}
