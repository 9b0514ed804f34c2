/*
 * Row view for one mention suggestion: it shows a user's avatar and full name, and it reports a
 * tap on the row through an event that carries the bound user model. The views are looked up once
 * in the constructor, and the bindings are built through DelayBind, which defers them until the
 * row has a data context.
 */
using System;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
	public class MentionHolder : MvxRecyclerViewHolder
	{
		public event Action<UserProfileShortModel> OnItemSelected;

		public MentionHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
		{
			var tvAuthor = itemView.FindViewById<TextView>(Resource.Id.tvAuthor);
			var vAvatar = itemView.FindViewById<AvatarView>(Resource.Id.vAvatar);
			itemView.Click += delegate
			{
				// The cast yields null when the row's data context is not a UserProfileShortModel,
				// so subscribers must handle null.
				OnItemSelected?.Invoke(this.DataContext as UserProfileShortModel);
			};

			this.DelayBind(() =>
			{
				var bindingSet = this.CreateBindingSet<MentionHolder, UserProfileShortModel>();

				bindingSet.Bind(vAvatar).For(i => i.ImagePath).To(vm => vm.AvatarUrl);
				bindingSet.Bind(vAvatar).For(i => i.UserId).To(vm => vm.UserId);
				bindingSet.Bind(vAvatar).For(i => i.FullName).To(vm => vm.FullName);
				bindingSet.Bind(tvAuthor).For(i => i.Text).To(vm => vm.FullName);

				bindingSet.Apply();
			});
		}
	}
}
