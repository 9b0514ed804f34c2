/*
 * Connects one row of a RecyclerView list to a ChallengeItemCellViewModel through MvvmCross
 * bindings. The constructor looks up every child view once and gives the shared user-profile
 * widget to the avatar and the author name. It also builds an image-parameter object that the
 * cover binding uses. The bindings are wrapped in DelayBind, so they are built once the holder has
 * a data context. Two bound properties on the holder itself adjust the view: the base64 cover
 * string is pushed into the image parameters, and the second-metrics flag changes the layout
 * weight of the first metrics container.
 */
using Android;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using System;
using System.Drawing;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class LinkedIdeaHolder : MvvmCross.DroidX.RecyclerView.MvxRecyclerViewHolder
    {
        /// <summary>
        /// Kept as a field, unlike the other views, because the SecondMetricsContainerVisible
        /// setter replaces its layout parameters after construction.
        /// </summary>
        LinearLayout llFirstMetricsContainer;

        string imgBase64;
        /// <summary>
        /// Bound to CoverImageBase64, so each change from the view model runs this setter and
        /// passes the new string to UpdateBindings.
        /// </summary>
        public string ImgBase64
        {
            get { return imgBase64; }

            set {
                imgBase64 = value;
                UpdateBindings(imgBase64);
            }
        }

        /// <summary>
        /// Created once in the constructor and passed as the converter parameter of the cover
        /// ImagePath binding. UpdateBindings changes this same instance rather than replacing it,
        /// so that binding keeps a reference to an object holding the latest base64 value. The
        /// setter depends on this being assigned before any binding fires, which holds because the
        /// bindings are built after the constructor.
        /// </summary>
        ImageConvertionParameters Img_params { get; set; }
        void UpdateBindings(string data)
        {
            Img_params.ImageBase64 = data;
        }

        bool _secondMetricsContainerVisible;

        /// <summary>
        /// Bound to IsSecondTemplateMetricsContainerVisible, the same view-model flag that shows or
        /// hides the second container. Each change gives the first container a width of 0 and a
        /// weight, so its width comes from the weights of the row: 5 while the second container is
        /// shown and 10 while it is not.
        /// </summary>
        public bool SecondMetricsContainerVisible
        {
            get { return _secondMetricsContainerVisible; }
            set
            {
                // A new LayoutParams is built on every set, so any margins or gravity given to
                // this container in the layout XML are replaced by these plain values.
                LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent);

                _secondMetricsContainerVisible = value;

                if (value)
                {
                    param.Weight = 5F;
                    llFirstMetricsContainer.LayoutParameters = param;
                }
                else
                {
                    param.Weight = 10F;
                    llFirstMetricsContainer.LayoutParameters = param;
                }
            }
        }
        /// <summary>
        /// vInfoUser is the one profile widget handed to the avatar and the author name in this
        /// row, so both of them use the same widget.
        /// </summary>
        public LinkedIdeaHolder(View itemView, MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext context, FragmentUserProfileWidget vInfoUser) : base(itemView, context)
        {
            AvatarView vAtatar = itemView.FindViewById<AvatarView>(Resource.Id.challenge_avatarView);
            vAtatar.UserProfileWidget = vInfoUser;

            var tvAuthor = itemView.FindViewById<ExtendedPopupTextView>(Resource.Id.challenge_username);
            tvAuthor.UserProfileWidget = vInfoUser;

            var tvCreatedAt = itemView.FindViewById<TextView>(Resource.Id.challenge_created_at);

            var lblPosition = itemView.FindViewById<TextView>(Resource.Id.tvChallengeColumnPosition);

            var title = itemView.FindViewById<TextView>(Resource.Id.challenge_title);
            var description = itemView.FindViewById<TextView>(Resource.Id.challenge_description);

            CoverImageView imgCover = itemView.FindViewById<CoverImageView>(Resource.Id.challenge_image);
            // The cover width is read here, when the row may not yet have been measured; the
            // height is fixed at 160.
            Img_params = new ImageConvertionParameters()
            {
                Img_ref = imgCover,
                IsFixedSizeEnable = true,
                FixedSize = new Size(imgCover.Width, 160),
            };

            var tvLikesCount = itemView.FindViewById<TextView>(Resource.Id.challenge_likes);
            var tvDislikesCount = itemView.FindViewById<TextView>(Resource.Id.challenge_dislikes);
            var tvCommentsCount = itemView.FindViewById<TextView>(Resource.Id.challenge_comments);

            var rlChallengeItemContainer = itemView.FindViewById<RelativeLayout>(Resource.Id.rlChallengeItemContainer);
            var pbImageLoad = itemView.FindViewById<ProgressBar>(Resource.Id.pbChallengeItemImageLoad);

            var rlIdeaTemplateMetrics = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeaTemplateMetrics);
            var llIdeaTemplateMetricsWarning = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeaTemplateMetricsWarning);
            var llIdeaTemplateMetricsInfo = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeaTemplateMetricsInfo);

            llFirstMetricsContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeaFirstMetricsContainer);
            var tvFirstMetricsName = itemView.FindViewById<TextView>(Resource.Id.llFirstTemplateMetricName);
            var tvFirstMetricsType = itemView.FindViewById<TextView>(Resource.Id.llFirstTemplateMetricType);
            var tvFirstMetricsValue = itemView.FindViewById<TextView>(Resource.Id.llFirstTemplateMetricValue);

            var llSecondMetricsContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeaSecondMetricsContainer);
            var tvSecondMetricsName = itemView.FindViewById<TextView>(Resource.Id.llSecondTemplateMetricName);
            var tvSecondMetricsType = itemView.FindViewById<TextView>(Resource.Id.llSecondTemplateMetricType);
            var tvSecondMetricsValue = itemView.FindViewById<TextView>(Resource.Id.llSecondTemplateMetricValue);

            var llMoreMetricsContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llIdeaMoreMetricsContainer);
            var tvMoreMetrics = itemView.FindViewById<TextView>(Resource.Id.tvMoreMetrics);
            var ivMoreMetricsInfo = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivMoreMetricsInfo);
            
            var imgIdeaTemplate = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.imgIdeaTemplate);

            // DelayBind runs this block once a data context is assigned; later rows reuse these
            // bindings by changing the DataContext, not by building them again.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<LinkedIdeaHolder, ChallengeItemCellViewModel>();
                set.Bind(vAtatar).For(i => i.ImagePath).To(vm => vm.AvatarUrl);
                set.Bind(vAtatar).For(i => i.UserId).To(vm => vm.ChallengeItem.CreatorDetails.Id);
                set.Bind(vAtatar).For(v => v.FullName).To(m => m.CreatedBy);

                set.Bind(tvAuthor).For(i => i.Text).To(vm => vm.CreatedBy);
                set.Bind(tvAuthor).For(i => i.UserId).To(vm => vm.ChallengeItem.CreatorDetails.Id);

                set.Bind(lblPosition).For(i => i.Text).To(vm => vm.Position);
                set.Bind(tvCreatedAt).For(i => i.Text).To(vm => vm.CreatedDate);

                set.Bind(title).For(i => i.Text).To(vm => vm.Title);
                // The title, the description, the row container and the metrics info icon all
                // trigger ShowChallengeItemDetailCommand, so tapping any of them opens the same
                // detail view.
                set.Bind(title).For("Click").To(vm => vm.ShowChallengeItemDetailCommand);

                // The same Description value drives both the text, after HTML conversion, and the
                // Hidden flag, through StringToBooleanConverter.
                set.Bind(description).For(i => i.Text).To(vm => vm.Description).WithConversion(new HtmlTextToNonAtributedStringConverter());
                set.Bind(description).For("Hidden").To(vm => vm.Description).WithConversion(new StringToBooleanConverter());
                set.Bind(description).For("Click").To(vm => vm.ShowChallengeItemDetailCommand);

                // Binding to the holder's own property is what makes the ImgBase64 setter run and
                // update Img_params.
                set.Bind(this).For(x => x.ImgBase64).To(vm => vm.CoverImageBase64);

                // Img_params is passed as the converter parameter, tying this binding to the
                // object that ImgBase64 updates.
                set.Bind(imgCover).For(i => i.ImagePath).To(vm => vm.CoverUrl).WithConversion(new FFImageConverter(), Img_params);
                set.Bind(imgCover).For("Click").To(vm => vm.OpenCoverIntoFullScreen);
                set.Bind(imgCover).For("Hidden").To(vm => vm.CoverUrl).WithConversion(new StringToBooleanConverter());
                
                // The noun given as the parameter goes to PluralizationConverter along with the
                // count.
                set.Bind(tvLikesCount).For(i => i.Text).To(vm => vm.LikesCount).WithConversion(new PluralizationConverter(), "Like");
                set.Bind(tvDislikesCount).For(i => i.Text).To(vm => vm.DislikesCount).WithConversion(new PluralizationConverter(), "Dislike");

                set.Bind(tvCommentsCount).For(i => i.Text).To(vm => vm.CommentsCount).WithConversion(new PluralizationConverter(), "Comment");

                set.Bind(tvCommentsCount).For("Click").To(vm => vm.ShowCommentsCommand);
                set.Bind(rlChallengeItemContainer).For("Click").To(vm => vm.ShowChallengeItemDetailCommand);
                set.Bind(pbImageLoad).For(v => v.Progress).To(vm => vm.DownloadingProgress).WithConversion(new ProgressBarProgressConverter());
                set.Bind(pbImageLoad).For(v => v.Visibility).To(vm => vm.IsDownloadingImage).WithConversion(new BoolToGoneVisibilityConverter());

                // Hidden hides the view when it gets true, so each view-model "visible" flag is
                // inverted first.
                set.Bind(rlIdeaTemplateMetrics).For("Hidden").To(vm => vm.IsTemplateMetricsVisible).WithConversion(new Core.Converters.InverseValueBooleanConverter());
                set.Bind(llIdeaTemplateMetricsWarning).For("Hidden").To(vm => vm.IsTemplateMetricsWarningVisible).WithConversion(new Core.Converters.InverseValueBooleanConverter());
                set.Bind(llIdeaTemplateMetricsInfo).For("Hidden").To(vm => vm.IsTemplateMetricsDataVisible).WithConversion(new Core.Converters.InverseValueBooleanConverter());

                set.Bind(tvFirstMetricsName).For(v => v.Text).To(vm => vm.FirstTemplateMetrics.Question.Name);

                set.Bind(tvFirstMetricsType).For(v => v.Text).To(vm => vm.FirstTemplateMetrics.Question.DisplayMetricName);

                set.Bind(tvFirstMetricsValue).For(v => v.Text).To(vm => vm.FirstTemplateMetricValue);

                // This visibility and the SecondMetricsContainerVisible binding below read the
                // same flag, so the second container's visibility and the first container's weight
                // change together.
                set.Bind(llSecondMetricsContainer).For(v => v.Visibility).To(vm => vm.IsSecondTemplateMetricsContainerVisible).WithConversion(new BoolToVisibilityConverter());

                set.Bind(this).For(v => v.SecondMetricsContainerVisible).To(vm => vm.IsSecondTemplateMetricsContainerVisible);

                set.Bind(tvSecondMetricsName).For(v => v.Text).To(vm => vm.SecondTemplateMetrics.Question.Name);

                set.Bind(tvSecondMetricsType).For(v => v.Text).To(vm => vm.SecondTemplateMetrics.Question.DisplayMetricName);

                set.Bind(tvSecondMetricsValue).For(v => v.Text).To(vm => vm.SecondTemplateMetricValue);

                // The count text and its visibility come from separate view-model properties.
                set.Bind(tvMoreMetrics).For("Hidden").To(vm => vm.IsCountTemplateMetricsVisible).WithConversion(new Core.Converters.InverseValueBooleanConverter());
                set.Bind(tvMoreMetrics).For(v => v.Text).To(vm => vm.CountMoreMetrics);

                set.Bind(ivMoreMetricsInfo).For("Hidden").To(vm => vm.IsTemplateMetricsInfoVisible).WithConversion(new Core.Converters.InverseValueBooleanConverter());
                set.Bind(ivMoreMetricsInfo).For("Tap").To(vm => vm.ShowChallengeItemDetailCommand);
                set.Bind(ivMoreMetricsInfo).For(v => v.ImagePath).To(vm => vm.WarningInfoIcomPath);

                set.Apply();
            });

            // LinkMovementMethod makes links in the title's text respond to taps; it is set
            // directly, outside the bindings, so it applies as soon as the holder is built.
            title.MovementMethod = LinkMovementMethod.Instance;
        }
    }
}
