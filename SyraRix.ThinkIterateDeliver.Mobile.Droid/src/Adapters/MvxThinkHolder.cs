/*
 * Builds one row of a RecyclerView list: it looks up the row's child views once, binds them to a
 * ThinkItemCellViewModel through a delayed MvvmCross binding set, and forwards row taps to the
 * parent ThinkViewModel. The join button's look is set by UpdateButton, which is reached two ways:
 * through the IsJoined binding and through the item's OnJoined event. SubscribeJoined moves the
 * OnJoined handler onto the new item each time the data context changes. Tooltip texts are stored
 * by binding and only applied when IsJoined is set, and the shadow strip colours follow the theme
 * that is current when bindings are created.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Constants;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    public class MvxThinkHolder : MvxRecyclerViewHolder
    {
        /// <summary>
        /// View references kept as fields because the property setters and UpdateButton use them
        /// after the constructor has finished.
        /// </summary>
        private Button btnJoin;
        private RelativeLayout vUrgency;
        private RelativeLayout vHold;
        private MvxSvgCachedImageView ivVoted;
        private TextView tvStage;
        private RelativeLayout vStage;
        private bool _isClosed;
        private bool _isJoined;
        private string _urgentText;
        private string _votedText;
        /// <summary>
        /// The item whose OnJoined event currently has UpdateButton attached; kept so the handler
        /// can be removed when the holder is reused for another item.
        /// </summary>
        private ThinkItemCellViewModel _joinedSource;

        /// <summary>
        /// Detaches from the previous item before attaching to the current one, so a reused holder
        /// never reacts to an old item's events. If the data context is null or not a
        /// ThinkItemCellViewModel, no handler is attached. Calling it twice for the same item
        /// removes and re-adds the handler, so it is not attached twice.
        /// </summary>
        private void SubscribeJoined()
        {
            if (_joinedSource != null)
                _joinedSource.OnJoined -= UpdateButton;
            _joinedSource = DataContext as ThinkItemCellViewModel;
            if (_joinedSource != null)
                _joinedSource.OnJoined += UpdateButton;
        }

        /// <summary>
        /// Only a true value touches the views; it writes the closed label and background over what
        /// the Stage bindings set. Setting false only stores the flag.
        /// </summary>
        public bool IsClosed
        {
            get => _isClosed;
            set
            {
                _isClosed = value;
                if (value == true)
                {
                    tvStage.Text = "CLOSED";
                    vStage.SetBackgroundResource(Resource.Drawable.stage_shape_2);
                }
            }
        }

        /// <summary>
        /// Besides restyling the button, this setter is the only place the tooltips are applied, so
        /// they use whatever UrgentText and VotedText held when IsJoined was last set.
        /// </summary>
        public bool IsJoined
        {
            get => _isJoined;
            set
            {
                _isJoined = value;
                UpdateButton(value);
                vUrgency.TooltipText = UrgentText;
                ivVoted.TooltipText = VotedText;
                vHold.TooltipText = "On hold";
            }
        }

        /// <summary>
        /// Plain binding target; changing it alone does not update any tooltip.
        /// </summary>
        public string UrgentText
        {
            get => _urgentText;
            set
            {
                _urgentText = value;
            }
        }

        public string VotedText
        {
            get => _votedText;
            set
            {
                _votedText = value;
            }
        }

        /// <summary>
        /// Builds a new rounded drawable with a 2px stroke on every call and replaces the button
        /// background with it. The joined state disables the button so the bound JoinChallenge
        /// command cannot run again; the other state enables it. Width is derived from
        /// LayoutParameters.Height, so it expects the height to be a fixed pixel size.
        /// </summary>
        private void UpdateButton(bool joined)
        {
            // The same LayoutParameters object is changed and then assigned back, which makes the
            // button request a new layout with the new width.
            var ViewGroupParams = btnJoin.LayoutParameters;

            if (joined == true)
            {
                GradientDrawable drawable = new GradientDrawable();
                drawable.SetCornerRadius(7);
                btnJoin.SetBackgroundColor(Color.White);
                btnJoin.Text = "Joined";
                btnJoin.SetTextColor(Color.ParseColor("#2893D8"));
                drawable.SetStroke(2, Color.ParseColor("#2893D8"));
                btnJoin.Background = drawable;
                btnJoin.Enabled = false;

                // Joined width is two and a half heights in integer math, e.g. height 40 gives
                // 40*2 + 40/2 = 80 + 20 = 100; the unjoined branch gives 80.
                ViewGroupParams.Width = ViewGroupParams.Height * 2 + ViewGroupParams.Height / 2;

                btnJoin.LayoutParameters = ViewGroupParams;
            }
            else
            {
                GradientDrawable drawable = new GradientDrawable();
                drawable.SetCornerRadius(7);
                drawable.SetColor(Color.ParseColor("#2893D8"));
                btnJoin.Text = "Join";
                btnJoin.SetTextColor(Color.White);
                drawable.SetStroke(2, Color.ParseColor("#2893D8"));
                btnJoin.Background = drawable;
                ViewGroupParams.Width = ViewGroupParams.Height * 2;
                btnJoin.LayoutParameters = ViewGroupParams;
                btnJoin.Enabled = true;
            }
        }

        /// <summary>
        /// viewModel is the list's view model, captured by the click handler for the life of the
        /// holder.
        /// </summary>
        public MvxThinkHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context, ThinkViewModel viewModel)
            : base(itemView, context)
        {
            // DataContext is read when the tap happens, so the command gets the item currently
            // shown in this row; nothing runs if either the list view model or the item is null.
            itemView.Click += delegate
            {
                if (viewModel != null)
                {
                    if (this.DataContext != null)
                    {
                        viewModel.ViewChallengeDetailsCommand?.Execute(this.DataContext);
                    }
                }
            };

            // Views used only by bindings stay locals captured by the DelayBind closure.
            TextView tvProjectType = itemView.FindViewById<TextView>(Resource.Id.tvProjectType);
            MvxSvgCachedImageView ivUrgent = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivUrgent);
            MvxSvgCachedImageView ivOnHold = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivOnHold);
            btnJoin = itemView.FindViewById<Button>(Resource.Id.btnJoin);
            LinearLayout llAccessType = itemView.FindViewById<LinearLayout>(Resource.Id.llAccessType);
            TextView tvAccessType = itemView.FindViewById<TextView>(Resource.Id.tvAccessType);
            TextView tvChallengeAccess = itemView.FindViewById<TextView>(Resource.Id.tvChallengeAccess);
            TextView tvCommentsCount = itemView.FindViewById<TextView>(Resource.Id.tvCommentsCount);
            TextView tvIdeasCount = itemView.FindViewById<TextView>(Resource.Id.tvIdeasCount);
            TextView tvParticipantsCount = itemView.FindViewById<TextView>(Resource.Id.tvParticipantsCount);
            LinearLayout llShadowTop = itemView.FindViewById<LinearLayout>(Resource.Id.llShadowTop);
            LinearLayout llShadowBottom = itemView.FindViewById<LinearLayout>(Resource.Id.llShadowBottom);
            LinearLayout llShadowLeft = itemView.FindViewById<LinearLayout>(Resource.Id.llShadowLeft);
            LinearLayout llShadowRight = itemView.FindViewById<LinearLayout>(Resource.Id.llShadowRight);
            CoverImageView imgCover = itemView.FindViewById<CoverImageView>(Resource.Id.imgCover);
            View vSeparator = itemView.FindViewById<View>(Resource.Id.vSeparator);
            vStage = itemView.FindViewById<RelativeLayout>(Resource.Id.vStage);
            tvStage = itemView.FindViewById<TextView>(Resource.Id.tvStage);
            vHold = itemView.FindViewById<RelativeLayout>(Resource.Id.vHold);
            RelativeLayout vVoted = itemView.FindViewById<RelativeLayout>(Resource.Id.vVoted);
            TextView tvTitle = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
            TextView tvCreationDate = itemView.FindViewById<TextView>(Resource.Id.tvCreationDate);
            ivVoted = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivVoted);
            vUrgency = itemView.FindViewById<RelativeLayout>(Resource.Id.vUrgency);

            // MvvmCross DelayBind runs this action once a data context is available, so the
            // binding set is built only when there is an item to bind.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxThinkHolder, ThinkItemCellViewModel>();
                set.Bind(imgCover).For(i => i.ImagePath).To(vm => vm.ImgUrl);
                set.Bind(vSeparator).For("Hidden").To(vm => vm.ImgUrl).WithConversion<StringToBooleanConverter>();
                set.Bind(vStage).For(v => v.Background).To(vm => (object)vm.Stage).WithConversion<SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters.ChallengePhasesToBackgroundColorConverter>();
                set.Bind(tvStage).For(v => v.Text).To(vm => (object)vm.Stage).WithConversion<SyraRix.ThinkIterateDeliver.Mobile.Core.Converters.ChallengePhasesToStringConverter>(Core.ValueConverters.Enums.StageLabelType.OnlyPhase);
                set.Bind(tvProjectType).For(v => v.Text).To(vm => vm.ProjectType);
                set.Bind(vHold).For("Hidden").To(vm => (object)vm.IsOnHold).WithConversion<SyraRix.ThinkIterateDeliver.Mobile.Core.Converters.InverseValueBooleanConverter>();
                set.Bind(vUrgency).For("Hidden").To(vm => (object)vm.IsUrgentAvailable).WithConversion<SyraRix.ThinkIterateDeliver.Mobile.Core.Converters.InverseValueBooleanConverter>();
                // Binding into the holder's own properties lets their setters run view code that a
                // plain view binding could not.
                set.Bind(this).For(v => v.UrgentText).To(vm => vm.UrgentText);
                set.Bind(this).For(v => v.VotedText).To(vm => vm.VotedText);
                set.Bind(tvTitle).For(v => v.Text).To(vm => vm.Name);
                set.Bind(tvParticipantsCount).To(vm => vm.ParticipantsCount);
                set.Bind(tvIdeasCount).To(vm => vm.IdeasCount);
                set.Bind(tvCommentsCount).To(vm => vm.CommentsCount);
                set.Bind(tvChallengeAccess).To(vm => vm.AccessLevel);
                set.Bind(tvAccessType).To(vm => vm.AccessType);
                set.Bind(btnJoin).To(vm => vm.JoinChallenge);
                set.Bind(ivOnHold).For(v => v.ImagePath).To(vm => vm.OnHoldImage);
                set.Bind(ivUrgent).For(v => v.ImagePath).To(vm => vm.UrgentImage);
                set.Bind(tvCreationDate).For(v => v.Text).To(vm => vm.CreationDate);
                // Boolean flags are boxed to object so they can pass through
                // InverseValueBooleanConverter before reaching the custom Hidden target.
                set.Bind(llAccessType).For("Hidden").To(vm => (object)vm.IsAccessVisible).WithConversion<SyraRix.ThinkIterateDeliver.Mobile.Core.Converters.InverseValueBooleanConverter>(null);

                set.Bind(vVoted).For("Hidden").To(vm => (object)vm.IsVoted).WithConversion<SyraRix.ThinkIterateDeliver.Mobile.Core.Converters.InverseValueBooleanConverter>();
                set.Bind(ivVoted).For(v => v.ImagePath).To(vm => vm.VotedImage);
                // IsJoinedTo and the OnJoined event both end in UpdateButton, so the button
                // follows either path.
                set.Bind(this).For(v => v.IsJoined).To(vm => ((object)vm.IsJoinedTo));
                // Uses the nested path Challenge.IsClosed, so the setter runs when that value on
                // the item's Challenge is delivered.
                set.Bind(this).For(v => v.IsClosed).To(vm => ((object)vm.Challenge.IsClosed));
                // No binding is active until Apply is called.
                set.Apply();

                // The first item is subscribed directly because DataContextChanged only reports
                // later changes; the handler after it keeps the subscription on the current item.
                SubscribeJoined();
                BindingContext.DataContextChanged += (s, e) => SubscribeJoined();

                // The theme is read once here, so rows already bound keep their shadow colours if
                // the theme changes later.
                if (ThemesDecorator.Instance().GetCurentTheme() == Themes.LightTheme)
                {
                    llShadowRight.SetBackgroundColor(Color.LightGray);
                    llShadowLeft.SetBackgroundColor(Color.LightGray);
                    llShadowBottom.SetBackgroundColor(Color.LightGray);
                    llShadowTop.SetBackgroundColor(Color.LightGray);
                }
                else
                {
                    llShadowRight.SetBackgroundColor(Color.ParseColor("#1d2733"));
                    llShadowLeft.SetBackgroundColor(Color.ParseColor("#1d2733"));
                    llShadowBottom.SetBackgroundColor(Color.ParseColor("#1d2733"));
                    llShadowTop.SetBackgroundColor(Color.ParseColor("#1d2733"));
                }
            });
        }
    }
}
