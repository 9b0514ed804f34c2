/*
 * Builds and binds the rows of the chat list. The adapter inflates the message item layout and
 * gives each row a holder with a fresh binding context. The holder looks up its views once and
 * binds them to an AllChatsItemCellViewModel when a data context arrives. It also sets the avatar
 * tint, the unread-badge background and the theme background directly. A tap on the row runs the
 * bound cell's OpenChallengeChat command.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.AllChats;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.AllChats
{
	public class AllChatsAdapter : MvxRecyclerAdapter
	{
		public AllChatsAdapter(IMvxAndroidBindingContext bindingContext)
			: base(bindingContext)
		{
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// A new binding context per holder, sharing the adapter's layout inflater holder, lets
			// each row carry its own DataContext.
			IMvxAndroidBindingContext context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
			var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_message_list_item, parent, false);

			return new AllChatsHolder(view, context, parent);
		}
	}

	public class AllChatsHolder : MvxRecyclerViewHolder
	{
		private const int DarkTheme = 4;

		LinearLayout llMessageTemplate;
		AvatarView imgAvatar;
		ISettings settings = Mvx.IoCProvider.Resolve<ISettings>();

		private string AvatarOreolColor
		{
			get => "#A3A3A3";
		}

		public AllChatsHolder(View itemView, IMvxAndroidBindingContext context, ViewGroup parent) : base(itemView, context)
		{
			imgAvatar = itemView.FindViewById<AvatarView>(Resource.Id.imgAvatar);
			// This caps the width at which FFImageLoading decodes the avatar image, keeping large
			// source images from being loaded at full size.
			imgAvatar.DownsampleWidth = 1500;
			var tvChallengeTitle = itemView.FindViewById<TextView>(Resource.Id.tvLocationTitle);
			var tvCreationTime = itemView.FindViewById<TextView>(Resource.Id.tvDate);
			var tvLastMessage = itemView.FindViewById<TextView>(Resource.Id.tvMessage);
			var rlUnreadCount = itemView.FindViewById<RelativeLayout>(Resource.Id.circle_background);
			var tvUnreadCount = itemView.FindViewById<TextView>(Resource.Id.tvCircleBackgroundCount);
			llMessageTemplate = itemView.FindViewById<LinearLayout>(Resource.Id.llMessage);
			var ivAvatarOreol = itemView.FindViewById<FFImageLoading.Cross.MvxSvgCachedImageView>(Resource.Id.imgAvatar2);

			this.DelayBind(() =>
			{
				var bindingSet = this.CreateBindingSet<AllChatsHolder, AllChatsItemCellViewModel>();
				bindingSet.Bind(imgAvatar).For(i => i.ImagePath).To(vm => vm.AvatarUrl);
				bindingSet.Bind(tvChallengeTitle).To(vm => vm.ChallengeTitle);
				bindingSet.Bind(tvCreationTime).To(vm => vm.CreatedTime);
				bindingSet.Bind(tvLastMessage).To(vm => vm.LastMessage);
				// The badge is never shown or hidden directly; its Hidden state comes from
				// IsAnyUnread after passing through the converter.
				bindingSet.Bind(rlUnreadCount).For("Hidden").To(vm => vm.IsAnyUnread).WithConversion<Core.Converters.InverseValueBooleanConverter>();
				bindingSet.Bind(tvUnreadCount).To(vm => vm.UnreadMessagesCount);
				bindingSet.Bind(tvCreationTime).For("Hidden").To(vm => vm.IsLastMessageTimeHidden);
				bindingSet.Bind(ivAvatarOreol).For(v => v.ImagePath).To(vm => vm.AvatarOreolImage);
				bindingSet.Apply();
			});

			rlUnreadCount.SetBackgroundResource(Resource.Drawable.ic_unread_circle);
			llMessageTemplate.Click += LlMessageTemplate_Click;

			// SrcIn keeps the image's shape but replaces its pixels with the fixed
			// AvatarOreolColor, whatever the loaded image's own colors are.
			ivAvatarOreol.SetColorFilter(Color.ParseColor(AvatarOreolColor), PorterDuff.Mode.SrcIn);

			// The theme is checked only once, in the constructor, so a recycled holder keeps the
			// background chosen when it was created.
			if (settings.CurentTheme == DarkTheme)
			{
				llMessageTemplate.SetBackgroundColor(Color.ParseColor("#1B232D"));
			}
			else
			{
				llMessageTemplate.SetBackgroundColor(Color.White);
			}
		}
		
		/// <summary>
		/// DataContext is read at click time, so a reused holder always opens the chat of the cell
		/// it currently shows.
		/// </summary>
		private void LlMessageTemplate_Click(object sender, System.EventArgs e)
		{
			(this.DataContext as AllChatsItemCellViewModel).OpenChallengeChat.Execute(null);
		}

		/// <summary>
		/// This only defers to the base class; the click handler attached in the constructor stays
		/// attached for the holder's lifetime.
		/// </summary>
		public override void OnViewRecycled()
		{
			base.OnViewRecycled();
		}
	}
}
