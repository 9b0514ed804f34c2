/*
 * Renders one incoming chat message in a recycler list and binds its avatar, owner name, text,
 * time, announcement icon and edited marker to a ChatItemCellViewModel once a data context
 * arrives. A long press on a message whose owner id matches the current user context id highlights
 * the bubble and shows an edit panel. Clicking that panel hides it, restores the bubble colour and
 * runs the view model's edit command. Losing focus hides the panel too. All colours come in two
 * sets chosen by whether the settings theme equals 4, and the owner name's maximum width narrows
 * when the message is marked as edited.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using View = Android.Views.View;
using MvvmCross.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using MvvmCross.Binding.Extensions;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.LiveChat
{
    public class ChatIncomeMessageHolder : MvxRecyclerViewHolder
    {
        TextView tvEdit;
        TextView tvMessage;
        RelativeLayout rlMessageTemplate;
        LinearLayout llMessageTemplate;
        LinearLayout llEdit;
        AvatarView imgAvatar;
        /// <summary>
        /// Resolved from the IoC container in the constructor. Each colour choice in this holder
        /// reads its CurentTheme, and only the value 4 selects the alternate colour set.
        /// </summary>
        ISettings settings;

        /// <summary>
        /// The setter repaints the bubble immediately, so settings and llMessageTemplate must
        /// already be assigned. The constructor does this before DelayBind, which lets the bound
        /// value arrive later. The false branch holds the same default colours that the edit
        /// handlers restore.
        /// </summary>
        public bool IsAnnouncement
        {
            get { return _isAnnouncement; }
            set 
            {
                _isAnnouncement = value;
                if (value)
                {
                    if (settings.CurentTheme == 4)
                    {
                        llMessageTemplate.SetBackgroundColor(Color.ParseColor("#4B4842"));
                    }
                    else
                    {
                        llMessageTemplate.SetBackgroundColor(Color.ParseColor("#FFECC6"));
                    }
                }
                else
                {
                    if (settings.CurentTheme == 4)
                    {
                        llMessageTemplate.SetBackgroundColor(Color.ParseColor("#1B232D"));
                    }
                    else
                    {
                        llMessageTemplate.SetBackgroundColor(Color.White);
                    }
                }
            }
        }

        /// <summary>
        /// Bound to UserContextUid. TvMessage_Click compares it with the avatar's UserId, which is
        /// bound to OwnerId, to decide whether this message belongs to the current user.
        /// </summary>
        public string UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        private bool _isAnnouncement;
        private ExtendedPopupTextView _tvOwner;
        private int _ownerWidthEdited, _ownerWidthPlain;
        /// <summary>
        /// Switches the owner name between two stored widths. Until _tvOwner is set at the end of
        /// the constructor, the setter does nothing and the getter returns false, because a null
        /// int? never equals an int.
        /// </summary>
        public bool IsModified
        {
            get => _tvOwner?.MaxWidth == _ownerWidthEdited;
            set => _tvOwner?.SetMaxWidth(value ? _ownerWidthEdited : _ownerWidthPlain);
        }
        private string _userId;

        /// <summary>
        /// Every view is looked up before DelayBind registers the bindings, since those bindings
        /// capture the local variables. vUserInfo is handed to both the avatar and the owner name
        /// view.
        /// </summary>
        public ChatIncomeMessageHolder(Context nativeContext, View itemView, MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext context, FragmentUserProfileWidget vUserInfo) : base(itemView, context)
        {
            settings = Mvx.IoCProvider.Resolve<ISettings>();
            imgAvatar = itemView.FindViewById<AvatarView>(Resource.Id.imageAvatar);
            imgAvatar.UserProfileWidget = vUserInfo;
            var tvOwner = itemView.FindViewById<ExtendedPopupTextView>(Resource.Id.tvOwnerName);
            tvOwner.UserProfileWidget = vUserInfo;
            tvMessage = itemView.FindViewById<TextView>(Resource.Id.tvMessage);
            var ivLoudSpeakerIcon = itemView.FindViewById<FFImageLoading.Cross.MvxSvgCachedImageView>(Resource.Id.ivLoudSpeakerIcon);
            var tvTime = itemView.FindViewById<TextView>(Resource.Id.tvTime);
            llEdit = itemView.FindViewById<LinearLayout>(Resource.Id.llEdit);
            llMessageTemplate = itemView.FindViewById<LinearLayout>(Resource.Id.llMessageTemplate);
            rlMessageTemplate = itemView.FindViewById<RelativeLayout>(Resource.Id.rlMessageTemplate);
            tvEdit = itemView.FindViewById<TextView>(Resource.Id.tvEdit);
            var tvEdited = itemView.FindViewById<TextView>(Resource.Id.tvEdited);


            // The bindings are built only once a DataContext is assigned, so the view model's
            // values reach the views after the constructor has finished.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<ChatIncomeMessageHolder, ChatItemCellViewModel>();
                set.Bind(imgAvatar).For(i => i.ImagePath).To(vm => vm.AvatarUrl);
                set.Bind(imgAvatar).For(i => i.UserId).To(vm => vm.OwnerId);
                set.Bind(imgAvatar).For(i => i.Visibility).To(vm => vm.IsHead).WithConversion<BoolToVisibilityConverter>();
                set.Bind(imgAvatar).For(i => i.FullName).To(vm => vm.OwnerName);

                set.Bind(tvOwner).To(vm => vm.OwnerName);
                set.Bind(tvOwner).For(p => p.UserId).To(vm => vm.OwnerId);
                set.Bind(tvOwner).For(p => p.Visibility).To(vm => vm.IsHead).WithConversion<BoolToGoneVisibilityConverter>();
                set.Bind(tvMessage).To(vm => vm.Message);
                set.Bind(this).For(p => p.IsAnnouncement).To(vm => vm.IsAnnouncement);
                set.Bind(tvTime).To(vm => vm.CreatedTime);
                // The inverse converter hides the loudspeaker icon for ordinary messages and shows
                // it only when IsAnnouncement is true.
                set.Bind(ivLoudSpeakerIcon).For("Hidden").To(vm => vm.IsAnnouncement).WithConversion<InverseValueBooleanConverter>();
                set.Bind(ivLoudSpeakerIcon).For(p => p.ImagePath).To(vm => vm.LoudSpeakerImage);
                // The edited label follows the same inverse rule: it is shown only when
                // MessageDetailsItem.IsModified is true.
                set.Bind(tvEdited).For("Hidden").To(vm => vm.MessageDetailsItem.IsModified).WithConversion<InverseValueBooleanConverter>();
                // Keeps the owner name's width in step with the edited label bound just above,
                // through the IsModified property.
                set.Bind(this).For(p => p.IsModified).To(vm => vm.MessageDetailsItem.IsModified);

                set.Bind(tvTime).For(v => v.Visibility)
                    .To(vm => vm.IsHead)
                    .WithConversion<BoolToGoneVisibilityConverter>();
                
                set.Bind(this).For(p => p.UserId)
                    .To(vm => vm.UserContextUid);

                set.Apply();
            });

            // A long press, not a tap, reaches TvMessage_Click, which works as a toggle for the
            // edit panel.
            tvMessage.LongClick += TvMessage_Click;
            // Making both views focusable in touch mode lets llEdit.RequestFocus succeed after a
            // touch. When llEdit later loses focus, LlEdit_FocusChange fires and closes the panel.
            this.llMessageTemplate.FocusableInTouchMode = true;
            llEdit.FocusableInTouchMode = true;
            llEdit.Focusable = true;
            llEdit.FocusChange += LlEdit_FocusChange;
            llEdit.Click += LlEdit_Click;

            // Converts 180 dp and 211 dp into pixels for the current display. For example, at a
            // density of 2.0 they become 360 px and 422 px, and the narrower value is used when
            // the edited label is visible.
            float px = TypedValue.ApplyDimension(ComplexUnitType.Dip, 180, nativeContext.Resources.DisplayMetrics);
            float px1 = TypedValue.ApplyDimension(ComplexUnitType.Dip, 211, nativeContext.Resources.DisplayMetrics);
            // Reads the edited label's visibility as inflated, before any binding has run. The
            // later IsModified binding overrides this first choice.
            if (tvEdited.Visibility == ViewStates.Visible)
                tvOwner.SetMaxWidth((int)px);
            else
                tvOwner.SetMaxWidth((int)px1);
            // Stored so the IsModified setter can switch between the widths without converting dip
            // values again.
            _tvOwner = tvOwner;
            _ownerWidthEdited = (int)px;
            _ownerWidthPlain = (int)px1;
        }

        /// <summary>
        /// Hides the panel and restores the default bubble colour before running the edit command,
        /// so the bubble is no longer highlighted when editing starts.
        /// </summary>
        private void LlEdit_Click(object sender, System.EventArgs e)
        {
            llEdit.Visibility = ViewStates.Gone;
            if (settings.CurentTheme == 4)
            {
                llMessageTemplate.SetBackgroundColor(Color.ParseColor("#1B232D"));
            }
            else
            {
                llMessageTemplate.SetBackgroundColor(Color.White);
            }
            (DataContext as ChatItemCellViewModel).OnEditMessageCommand.Execute(null);
        }

        /// <summary>
        /// Closes a visible panel when it loses focus, for example when another view is touched. It
        /// restores the non-announcement colour, which is correct because TvMessage_Click never
        /// opens the panel on an announcement.
        /// </summary>
        private void LlEdit_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            switch ((sender as View).Id)
            {
                case Resource.Id.llEdit:
                    if (!e.HasFocus && llEdit.Visibility == ViewStates.Visible)
                    {
                        llEdit.Visibility = ViewStates.Gone;
                        if (settings.CurentTheme == 4)
                        {
                            llMessageTemplate.SetBackgroundColor(Color.ParseColor("#1B232D"));
                        }
                        else
                        {
                            llMessageTemplate.SetBackgroundColor(Color.White);
                        }
                    }
                    break;
                case Resource.Id.tvEdit:
                    if (!e.HasFocus)
                    {
                        llEdit.Visibility = ViewStates.Visible;

                    }
                    break;
                default:
                    break;
            }
        }

        private void TvMessage_Click(object sender, System.EventArgs e)
        {
            // Announcements never open the edit panel, which keeps their announcement background
            // intact.
            if (IsAnnouncement)
                return;
            // The panel opens only for the current user's own messages and only while it is
            // hidden. Otherwise the same long press closes a panel that is already open.
            if ((UserId == imgAvatar.UserId) && (llEdit.Visibility == ViewStates.Gone))
            {
                if (settings.CurentTheme == 4)
                {
                    llMessageTemplate.SetBackgroundColor(Color.ParseColor("#212E3F"));
                    llEdit.SetBackgroundColor(Color.ParseColor("#213D59"));
                }
                else
                {
                    llMessageTemplate.SetBackgroundColor(Color.ParseColor("#EEF8FF"));
                    llEdit.SetBackgroundResource(Resource.Drawable.background_my);
                }
                llEdit.Visibility = ViewStates.Visible;
                // BringToFront draws the panel above its siblings. RequestFocus gives it focus so
                // that a later loss of focus closes it.
                llEdit.BringToFront();
                llEdit.RequestFocus();
            }
            else
            {
                if (llEdit.Visibility == ViewStates.Visible)
                {
                    if (settings.CurentTheme == 4)
                    {
                        llMessageTemplate.SetBackgroundColor(Color.ParseColor("#1B232D"));
                    }
                    else
                    {
                        llMessageTemplate.SetBackgroundColor(Color.White);
                    }
                    llEdit.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Mirrors LlEdit_FocusChange for the bubble itself: when the bubble gains focus while the
        /// panel is visible, the panel is hidden and the default colour is restored.
        /// </summary>
        private void LlMessageTemplate_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            switch ((sender as View).Id)
            {
                case Resource.Id.llMessageTemplate:
                    if (e.HasFocus && llEdit.Visibility == ViewStates.Visible)
                    {
                        llEdit.Visibility = ViewStates.Gone;
                        if (settings.CurentTheme == 4)
                        {
                            llMessageTemplate.SetBackgroundColor(Color.ParseColor("#1B232D"));
                        }
                        else
                        {
                            llMessageTemplate.SetBackgroundColor(Color.White);
                        }
                    }
                    break;
                case Resource.Id.tvEdit:
                    if (!e.HasFocus)
                    {
                        llEdit.Visibility = ViewStates.Visible;
                    }
                    break;
                default:
                    break;
            }
        }

    }
}
