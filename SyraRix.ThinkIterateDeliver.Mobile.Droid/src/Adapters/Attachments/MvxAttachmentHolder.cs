/*
 * Shows one attachment row in a RecyclerView and ties it to an AttachmentCellViewModel. The
 * constructor finds the row's child views and tints the downloaded overlay to match the current
 * theme. It then queues bindings that MvvmCross applies once a data context is set. A long press
 * on the action button opens a popup menu whose item order picks a redownload or a delete on the
 * bound view model.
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
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Attachments
{
    public class MvxAttachmentHolder : MvxRecyclerViewHolder
    {
        /// <summary>
        /// Kept so the long-click handler can build its PopupMenu; the constructor's binding
        /// context parameter is a separate object.
        /// </summary>
        private readonly Context and_Context;

        public MvxAttachmentHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            and_Context = nativeContext;

            var ivFileType = itemView.FindViewById<ImageView>(Resource.Id.ivSingleAttachmentType);
            var rlAttachment = itemView.FindViewById<RelativeLayout>(Resource.Id.rlSingleAttachment);
            var tvFileName = itemView.FindViewById<TextView>(Resource.Id.tvSingleAttachmentFileName);
            var tvFileSize = itemView.FindViewById<TextView>(Resource.Id.tvSingleAttachmentFileSize);
            var btnInteraction = itemView.FindViewById<Button>(Resource.Id.btnSingleAttachmentOpenFile);
            var pbFileLoading = itemView.FindViewById<ProgressBar>(Resource.Id.pbSingleAttachmentFileLoading);
            var rlDownloadedOverlay = itemView.FindViewById<RelativeLayout>(Resource.Id.rlSingleAttachmentDownloadedOverlay);

            // The overlay gets a half-transparent light tint only in the dark theme; in any other
            // theme it stays transparent.
            if(Theme.ThemesDecorator.Instance().GetCurentTheme() == Themes.Dark) {
                rlDownloadedOverlay.SetBackgroundColor(Color.ParseColor("#80f3f3f3"));
            } else {
                rlDownloadedOverlay.SetBackgroundColor(Color.Transparent);
            }

            // Deferred because the bindings need a DataContext, which the holder only has after
            // the adapter assigns an item.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxAttachmentHolder, AttachmentCellViewModel>();

                set.Bind(ivFileType).For("DrawableId").To(vm => vm.Attachment.Url).WithConversion<FileExtentionToIconFileTypeConverter>();
                set.Bind(tvFileName).For(v => v.Text).To(vm => vm.Attachment.FileName);
                set.Bind(tvFileSize).For(v => v.Text).To(vm => vm.Attachment.Size).WithConversion<AtachmentsSizeToStringConverter>();

                set.Bind(rlAttachment).For("Click").To(vm => vm.OpenDownloadedFile);
                set.Bind(btnInteraction).For("Click").To(vm => vm.InteractWithFileCommand);
                set.Bind(btnInteraction).For("DrawableId").To(vm => vm.LocalFilePath).WithConversion<AttachmentInteractionButtonImageConverter>();
                // The button is disabled while a download runs, which stops a second download from
                // starting.
                set.Bind(btnInteraction).For(v => v.Enabled).To(vm => vm.IsDownloading).WithConversion<InverseValueBooleanConverter>();
                set.Bind(rlAttachment).For(v => v.Enabled).To(vm => vm.IsFileDownloaded);

                set.Bind(pbFileLoading).For("Hidden").To(vm => vm.IsDownloading).WithConversion<InverseValueBooleanConverter>();
                set.Bind(pbFileLoading).For(v => v.Progress).To(vm => vm.DownloadingProgress).WithConversion<ProgressBarProgressConverter>();
                set.Bind(rlDownloadedOverlay).For("Hidden").To(vm => vm.IsFileDownloaded).WithConversion<InverseValueBooleanConverter>();

                set.Apply();

            });

            // Subscribed once per holder, so recycled rows reuse the handler and act on whatever
            // DataContext is current at the time of the press.
            btnInteraction.LongClick += BtnDownload_LongClick;
        }


        private void BtnDownload_LongClick(object sender, View.LongClickEventArgs e)
        {
            // A new menu is made on every long press and anchored to the pressed button.
            p_menu = new PopupMenu(and_Context, sender as Button);
            p_menu.MenuInflater.Inflate(Resource.Menu.attachment_menu, p_menu.Menu);
            p_menu.MenuItemClick += P_menu_MenuItemClick;
            p_menu.Show();
        }

        PopupMenu p_menu;
        private async void P_menu_MenuItemClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // Ignores clicks that have no item, and also those where the row's DataContext is not
            // an attachment view model.
            if (e != null && e.Item != null
                && DataContext != null && DataContext is AttachmentCellViewModel)
            {
                // Relies on the item order set in attachment_menu: order 0 redownloads, order 1
                // deletes, and any other order does nothing.
                switch (e.Item.Order)
                {
                    case 0:
                        {
                            await (DataContext as AttachmentCellViewModel).RedownloadAttachment();
                        }
                        break;
                    case 1:
                        {
                            (DataContext as AttachmentCellViewModel).DeleteCommand.Execute(null);
                        }
                        break;

                    default:
                        break;
                }
            }
        }

    }
}
