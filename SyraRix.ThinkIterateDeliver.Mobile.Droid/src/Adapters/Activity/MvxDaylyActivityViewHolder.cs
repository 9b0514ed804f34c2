/*
 * Renders one day's group of activity items: a date header above a nested list whose rows come
 * from an MvxNewsAdapter built with the passed news view model. The constructor finds the views
 * and sets up the nested list. A delayed binding set then maps the row's DailyActivity onto the
 * header text, the holder's DailyTitle property and the nested list's items. Each DailyTitle
 * change recolors the header and separator, and picks backgrounds from the theme setting.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.News;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Activity
{
	public class MvxDaylyActivityViewHolder : MvxRecyclerViewHolder
	{
		/// <summary>
		/// This is compared with settings.CurentTheme in UpdateTitle to choose the dark backgrounds
		/// instead of white.
		/// </summary>
		private const int DarkTheme = 4;

		MvxRecyclerView rvActivities;
		TextView tvDailyTitle;
		public event Action OnAllMessageDrowed;
		View vSeparator;
		LinearLayout llDailyActivity;



		ISettings settings = Mvx.IoCProvider.Resolve<ISettings>();
		private string _dailyTitle;
		public string DailyTitle
		{
			get { return _dailyTitle; }
			set
			{
				_dailyTitle = value;
				UpdateTitle();
			}
		}
		public MvxDaylyActivityViewHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context, FragmentUserProfileWidget vUserProfile, NewsViewModel newsViewModel) :
			base(itemView, context)
		{
			tvDailyTitle = itemView.FindViewById<TextView>(Resource.Id.tvDate);
			rvActivities = itemView.FindViewById<MvxRecyclerView>(Resource.Id.nestedScrollableHost);
			vSeparator = itemView.FindViewById<View>(Resource.Id.vLine);
			llDailyActivity = itemView.FindViewById<LinearLayout>(Resource.Id.lllinearLayoutDaily);


			if (rvActivities != null)
			{
				rvActivities.HasFixedSize = true;
				LinearLayoutManager layoutManager = new LinearLayoutManager(nativeContext);
				rvActivities.SetLayoutManager(layoutManager);
				// Each holder gets its own adapter instance; the items reach it later through the
				// ItemsSource binding in DelayBind, not here.
				var activityAdapter = new MvxNewsAdapter((IMvxAndroidBindingContext)BindingContext, newsViewModel);
				rvActivities.Adapter = activityAdapter;


			}

			// DelayBind defers this until the holder first receives a DataContext, when the
			// DailyActivity cell is available.
			this.DelayBind(() =>
			{
				var bindingSet = this.CreateBindingSet<MvxDaylyActivityViewHolder, DailyActivity>();
				bindingSet.Bind(tvDailyTitle).To(vm => vm.DailyTitle);
				// Binding the holder's own property sends every title change through the
				// DailyTitle setter, which is what triggers the recoloring in UpdateTitle.
				bindingSet.Bind(this).For(v => v.DailyTitle).To(vm => vm.DailyTitle);
				bindingSet.Bind(rvActivities).For(v => v.ItemsSource).To(vm => vm.ActivitiesViewModel);

				bindingSet.Apply();
			});
		}

		void UpdateTitle()
		{
			// This tests the label's current text, which the binding to tvDailyTitle fills, rather
			// than the stored field. Only this exact string gets the highlight colors, and any
			// other title gets the neutral pair.
			if (tvDailyTitle.Text == "New messages")
			{
				vSeparator.SetBackgroundColor(Color.ParseColor("#FEA006"));
				tvDailyTitle.SetTextColor(Color.ParseColor("#FEA006"));
			}

			else
			{
				vSeparator.SetBackgroundColor(Color.ParseColor("#E4E4E4"));
				tvDailyTitle.SetTextColor(Color.ParseColor("#767676"));
			}
			// The theme is read from settings on every title change, so backgrounds follow the
			// setting in effect at bind time.
			if (settings.CurentTheme == DarkTheme)
			{
				llDailyActivity.SetBackgroundColor(Color.ParseColor("#1B232D"));
				tvDailyTitle.SetBackgroundColor(Color.ParseColor("#1B232D"));
			}
			else
			{
				llDailyActivity.SetBackgroundColor(Color.White);
				tvDailyTitle.SetBackgroundColor(Color.White);
			}
		}
		void RvMessages_ScrollChange(object sender, View.ScrollChangeEventArgs e)
		{
			
			vSeparator.SetBackgroundColor(Color.ParseColor("#E4E4E4"));
			tvDailyTitle.SetTextColor(Color.ParseColor("#767676"));
		}

		void ChatAdapter_OnAllMessageDrowed()
		{
			OnAllMessageDrowed?.Invoke();
		}
	}
}
