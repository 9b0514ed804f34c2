/*
 * Shows one attachment cell and binds its views to an AttachmentCellViewModel: icon, name, size,
 * download progress and an interaction button. Bindings are declared in the constructor but
 * applied only once the data context arrives. A long press on the button opens a popup menu whose
 * chosen item either redownloads the file or runs the view model's delete command.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Attachments
{
    public class MvxIdeaSuggestionAttachmentHolder : MvxRecyclerViewHolder
    {
        public Action<int> OnSourceChanged;
        readonly Context _context;
        /// <summary>
        /// Replaced by a new menu on every long press; only the latest one is kept.
        /// </summary>
        PopupMenu p_menu;
        
        public MvxIdeaSuggestionAttachmentHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _context = nativeContext;

            var rlAttachment = itemView.FindViewById<RelativeLayout>(Resource.Id.rlAttachment);
            var ivAttachLogo = itemView.FindViewById<ImageView>(Resource.Id.ivAttachLogo);
            var tvFileName = itemView.FindViewById<TextView>(Resource.Id.tvFileName);
            var tvFileSize = itemView.FindViewById<TextView>(Resource.Id.tvFileSize);
            var btnInteraction = itemView.FindViewById<Button>(Resource.Id.btnInteraction);
            var pbFileLoading = itemView.FindViewById<ProgressBar>(Resource.Id.pbFileLoading);
            var rlInteractions = itemView.FindViewById<RelativeLayout>(Resource.Id.rlInteractions);
            // The theme is read once, when the holder is built. Only the Colorful theme gives the
            // interactions strip a tinted background; all other themes leave it transparent.
            if (ThemesDecorator.Instance().GetCurentTheme() == Themes.Colorful)
            {
                rlInteractions.SetBackgroundColor(Color.ParseColor("#80f3f3f3"));
            }
            else
            {
                rlInteractions.SetBackgroundColor(Color.Transparent);
            }

            // DelayBind waits until a data context is set, so the view model paths below resolve
            // against the row's AttachmentCellViewModel.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxIdeaSuggestionAttachmentHolder, AttachmentCellViewModel>();

                set.Bind(ivAttachLogo).For("DrawableId").To(vm => vm.Attachment.FileName).WithConversion(new FileExtentionToIconFileTypeConverter());
                set.Bind(tvFileName).For(v => v.Text).To(vm => vm.Attachment.FileName);
                set.Bind(tvFileSize).For(v => v.Text).To(vm => vm.Attachment.Size).WithConversion(new AtachmentsSizeToStringConverter());

                // Tapping the row opens the file, but the next binding enables the row only once
                // IsFileDownloaded is true.
                set.Bind(rlAttachment).For("Click").To(vm => vm.OpenDownloadedFile);
                set.Bind(rlAttachment).For(v => v.Enabled).To(vm => vm.IsFileDownloaded);
                // The inverted flag hides the progress bar whenever IsDownloading is false.
                set.Bind(pbFileLoading).For("Hidden").To(vm => vm.IsDownloading).WithConversion(new InverseValueBooleanConverter());
                set.Bind(pbFileLoading).For(v => v.Progress).To(vm => vm.DownloadingProgress).WithConversion(new ProgressBarProgressConverter());

                set.Bind(btnInteraction).For("Click").To(vm => vm.InteractWithFileCommand);
                // The button icon follows LocalFilePath, so it can change once the file has a
                // local copy.
                set.Bind(btnInteraction).For("DrawableId").To(vm => vm.LocalFilePath).WithConversion(new AttachmentInteractionButtonImageConverter());
                // The button is disabled for as long as a download runs.
                set.Bind(btnInteraction).For(v => v.Enabled).To(vm => vm.IsDownloading).WithConversion(new InverseValueBooleanConverter());
                set.Apply();
            });

            // Subscribed once per holder, so recycling the row for other data does not add further
            // handlers.
            btnInteraction.LongClick += BtnDownload_LongClick;
        }

        void BtnDownload_LongClick(object sender, View.LongClickEventArgs e)
        {
            p_menu = new PopupMenu(_context, sender as Button);
            p_menu.MenuInflater.Inflate(Resource.Menu.attachment_menu, p_menu.Menu);
            p_menu.MenuItemClick += P_menu_MenuItemClick;
            p_menu.Show();
        }

        /// <summary>
        /// Actions are chosen by the menu item's Order, not its id: order 0 redownloads and order 1
        /// deletes. Any other order does nothing. The attachment_menu resource must therefore keep
        /// this ordering.
        /// </summary>
        async void P_menu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // If the holder has no attachment view model as its data context, the click is
            // ignored.
            if (e?.Item != null && BindingContext.DataContext is AttachmentCellViewModel viewModel)
            {
                switch (e.Item.Order)
                {
                    case 0:
                        await viewModel.RedownloadAttachment();
                        break;
                    case 1:
                        viewModel.DeleteCommand.Execute(null);
                        break;
                }
            }
        }
    }
}
