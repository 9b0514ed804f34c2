/*
 * Binds one draft-idea row in a RecyclerView to its DraftIdeaCellViewModel. The constructor looks
 * up the row's child views, hooks the more-button click and builds the image conversion
 * parameters. It then registers bindings with DelayBind, so they run once a data context is
 * attached. Setting ImgBase64 writes into the same parameters object that the cover-image binding
 * passes to its converter. The popup menu and the long press both act on the DataContext cast to
 * DraftIdeaCellViewModel.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using System;
using System.Drawing;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.DraftIdeas
{
    public class MvxDraftIdeasHolder : MvxRecyclerViewHolder
    {
        /// <summary>
        /// Android context kept for building the PopupMenu, because the binding context given to
        /// the base class is not an Android Context.
        /// </summary>
        private readonly Android.Content.Context and_Context;

        string imgBase64;

        ImageConvertionParameters Img_params { get; set; }

        public string ImgBase64
        {
            get => imgBase64;
            set
            {
                imgBase64 = value;
                // Only stores the value on Img_params; nothing here makes the cover binding
                // convert again.
                UpdateBindings(imgBase64);
            }
        }
        private void UpdateBindings(string data)
        {
            Img_params.ImageBase64 = data;
        }

        public MvxDraftIdeasHolder(Android.Content.Context nativeContext, View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            this.and_Context = nativeContext;

            var tvCreatedAt = itemView.FindViewById<TextView>(Resource.Id.tvCreatedAt);
            var tvDescription = itemView.FindViewById<TextView>(Resource.Id.tvDescription);
            var tvTitle = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
            var imgCover = itemView.FindViewById<CoverImageView>(Resource.Id.ivCover);
            var rlCover = itemView.FindViewById<RelativeLayout>(Resource.Id.rlCover);
            var btnPublishToChallenge = itemView.FindViewById<Button>(Resource.Id.btnPublishToChallenge);
            var ivDraftMoreIcon = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivDraftMoreIcon);

            // The click is attached to the RelativeLayout around the icon, not to the icon view,
            // so the whole wrapper area opens the menu.
            var btnMore = itemView.FindViewById<RelativeLayout>(Resource.Id.rlDraftMoreIcon);
            btnMore.Click += BtnOpenContextMenu_Click;

            // FixedSize takes imgCover.Width as it is when the holder is created, with the height
            // fixed at 160; this object is later handed to FFImageConverter as its parameter.
            Img_params = new ImageConvertionParameters()
            {
                Img_ref = imgCover,
                IsFixedSizeEnable = true,
                FixedSize = new Size(imgCover.Width, 160)
            };

            // Deferred because the bindings need a DataContext, which is set after the holder is
            // built.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxDraftIdeasHolder, Core.ViewModels.DraftIdeas.DraftIdeaCellViewModel>();

                set.Bind(tvCreatedAt).For(i => i.Text).To(vm => vm.Idea.CreatedAtRelativeInfo);
                set.Bind(tvDescription).For(v => v.Text).To(m => m.Idea.Description);
                set.Bind(tvTitle).For(i => i.Text).To(vm => vm.Idea.Title);
                set.Bind(tvDescription).For(v => v.Text).To(m => m.Idea.Description).WithConversion<HtmlTextToNonAtributedStringConverter>();
                set.Bind(tvDescription).For("Hidden").To(m => m.Idea.Description).WithConversion(new Core.ValueConverters.StringToBooleanConverter());
                // The cover URL goes through FFImageConverter with Img_params, so the converter
                // sees the fixed-size settings and any Base64 set through ImgBase64.
                set.Bind(imgCover).For(i => i.ImagePath).To(vm => vm.Idea.CoverUrl).WithConversion(new FFImageConverter(), Img_params);
                set.Bind(imgCover).For("Hidden").To(m => m.Idea.CoverUrl).WithConversion(new Core.ValueConverters.StringToBooleanConverter());
                set.Bind(imgCover).For("Click").To(vm => vm.OpenCoverIntoFullScreen);
                set.Bind(rlCover).For("Hidden").To(m => m.Idea.CoverUrl).WithConversion(new Core.ValueConverters.StringToBooleanConverter());
                set.Bind(btnPublishToChallenge).For("Click").To(vm => vm.PublishToChallengeCommand);

                set.Bind(ivDraftMoreIcon).For(v => v.ImagePath).To(vm => vm.MoreIconImage);

                // Apply activates every binding registered on the set above.
                set.Apply();
            });
        }

        private void BtnOpenContextMenu_Click(object sender, EventArgs e)
        {
            PopupMenu menu = new PopupMenu(and_Context, sender as RelativeLayout);
            menu.MenuInflater.Inflate(Resource.Menu.contextcommentview, menu.Menu);
            menu.MenuItemClick += (s, arg) =>
            {
                // The item's Order is used rather than its Id, so each action depends on the order
                // of items in the menu resource.
                int id = arg.Item.Order;
                switch (id)
                {
                    // Order 0 edits and order 1 deletes; any other order does nothing.
                    case 0:
                        (this.DataContext as Core.ViewModels.DraftIdeas.DraftIdeaCellViewModel).EditChallengeItem();
                        break;

                    case 1:
                        (this.DataContext as Core.ViewModels.DraftIdeas.DraftIdeaCellViewModel).DeleteChallengeItem();
                        break;
                }
            };
            menu.Show();
        }

        protected override void OnItemViewLongClick(object sender, EventArgs e)
        {
            // The base handler runs first, then the view model's command; the null-conditional
            // call skips it when the command is null.
            base.OnItemViewLongClick(sender, e);

            (this.DataContext as Core.ViewModels.DraftIdeas.DraftIdeaCellViewModel).OpenDraftIdeaDetailPopup?.Execute();
        }
    }
}
