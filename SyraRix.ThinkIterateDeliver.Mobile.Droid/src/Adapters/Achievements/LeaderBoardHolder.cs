/*
 * Displays one row of a leaderboard list inside a RecyclerView. The constructor looks up the row's
 * child views once, keeps them in fields, and hooks a row click to a shared user-profile popup.
 * Binding to LeaderBoardCellViewModel is deferred until the holder gets a data context. Two
 * bindings target the holder's own ItemNumber and UserLevel properties, whose setters restyle the
 * already-found views, so all view fields must be assigned before the binding set is applied. The
 * theme check reads the ISettings instance resolved from the IoC container.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Achievements;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using Orientation = Android.Widget.Orientation;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Achievements
{
    /// <summary>
    /// A row holder whose look is driven partly by ordinary text and image bindings and partly by
    /// the side effects of its own bound property setters.
    /// </summary>
    public class LeaderBoardHolder : MvxRecyclerViewHolder
    {
        ExtendedPopupTextView tvFullName;
        ISettings settings;
        /// <summary>
        /// Holds the item view only to reach its Context for DisplayMetrics when converting
        /// separator heights from dp to pixels.
        /// </summary>
        View _context;
        RelativeLayout rlContributorCell;
        LinearLayout llBottomSeparator;
        MvxSvgCachedImageView ivCup;
        MvxSvgCachedImageView ivAvatarOreol;
        TextView tvUserRoles;
        TextView tvUserScore;
        TextView tvUserJobTitle;
        TextView tvContributorsOrder;

        short _userLevel;
        /// <summary>
        /// Tints the avatar halo with a SrcIn color filter chosen by level; SrcIn keeps the image's
        /// shape and replaces its color.
        /// </summary>
        public short UserLevel
        {
            get
            {
                return _userLevel;
            }
            set
            {
                _userLevel = value;
                // Only levels 0 to 3 have a case; any other value is stored but the filter is left
                // unchanged, so a recycled row keeps the tint from the item it showed before.
                switch (value)
                {
                    case 0:
                        ivAvatarOreol.SetColorFilter(Color.ParseColor("#FFC040"), PorterDuff.Mode.SrcIn);
                        break;
                    case 1:
                        ivAvatarOreol.SetColorFilter(Color.ParseColor("#06D6C7"), PorterDuff.Mode.SrcIn);
                        break;
                    case 2:
                        ivAvatarOreol.SetColorFilter(Color.ParseColor("#246AFF"), PorterDuff.Mode.SrcIn);
                        break;
                    case 3:
                        ivAvatarOreol.SetColorFilter(Color.ParseColor("#B619FF"), PorterDuff.Mode.SrcIn);
                        break;
                }
            }
        }

        int _itemNumber;
        /// <summary>
        /// Row number 1 gets one color scheme and a taller separator; every other value gets the
        /// second scheme and a shorter one.
        /// </summary>
        public int ItemNumber
        {
            get
            {
                return _itemNumber;
            }
            set
            {
                _itemNumber = value;

                // The params object is edited in place and then reassigned below, because setting
                // LayoutParameters again is what makes Android request a new layout.
                ViewGroup.LayoutParams lp = llBottomSeparator.LayoutParameters;

                if (value == 1)
                {
                    ivCup.ImagePath = "cup_dark_24.svg";
                    tvUserRoles.SetTextColor(Color.ParseColor("#A3A3A3"));
                    tvUserJobTitle.SetTextColor(Color.ParseColor("#A3A3A3"));
                    tvUserScore.SetTextColor(Color.ParseColor("#2893D8"));
                    tvContributorsOrder.SetTextColor(Color.Black);
                    // ApplyDimension returns a float in pixels that the cast truncates before one
                    // pixel is added; at density 2.0, 10 dp gives 20 + 1 = 21 px, and the 5 dp
                    // branch gives 10 + 1 = 11 px.
                    lp.Height = ((int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 10, _context.Context.Resources.DisplayMetrics)) + 1;
                    // The theme is read each time the setter runs, so a theme change stored in
                    // settings affects rows bound after it.
                    if (settings.CurentTheme == 4)
                    {
                        tvFullName.SetTextColor(Color.White);
                        rlContributorCell.SetBackgroundColor(Color.ParseColor("#213D59"));
                    }
                    else
                    {

                        tvFullName.SetTextColor(Color.Black);
                        rlContributorCell.SetBackgroundColor(Color.ParseColor("#EEF8FF"));
                    }
                }
                else
                {
                    ivCup.ImagePath = "cup_white_24.svg";
                    tvUserRoles.SetTextColor(Color.White);
                    tvUserJobTitle.SetTextColor(Color.White);
                    tvUserScore.SetTextColor(Color.White);
                    rlContributorCell.SetBackgroundColor(Color.ParseColor("#2893D8"));
                    tvContributorsOrder.SetTextColor(Color.White);
                    tvFullName.SetTextColor(Color.White);
                    lp.Height = ((int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 5, _context.Context.Resources.DisplayMetrics)) + 1;
                }
                llBottomSeparator.LayoutParameters = lp;
            }
        }

        /// <summary>
        /// One FragmentUserProfileWidget is handed in and attached to both the avatar and the name
        /// view. IsRow is set on it before either view uses it.
        /// </summary>
        public LeaderBoardHolder(View itemView, IMvxAndroidBindingContext context, ViewGroup parent, FragmentUserProfileWidget vInfoUser) : base(itemView, context)
        {
            settings = Mvx.IoCProvider.Resolve<ISettings>();
            _context = itemView;
            tvUserScore = itemView.FindViewById<TextView>(Resource.Id.tvUserScore);
            tvUserRoles = itemView.FindViewById<TextView>(Resource.Id.tvUserRoles);
            tvFullName = itemView.FindViewById<ExtendedPopupTextView>(Resource.Id.tvFullName);
            var ivLevel = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivLevel);
            var vAvatar = itemView.FindViewById<AvatarView>(Resource.Id.vAvatar);
            var ivAvatarGap = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAvatarGap);
            ivAvatarOreol = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivAvatarOreol);
            tvContributorsOrder = itemView.FindViewById<TextView>(Resource.Id.tvContributorsOrder);
            ivCup = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivCup);
            var tvOtherOrderNumber = itemView.FindViewById<TextView>(Resource.Id.tvOtherOrderNumber);
            rlContributorCell = itemView.FindViewById<RelativeLayout>(Resource.Id.rlContributorCell);
            llBottomSeparator = itemView.FindViewById<LinearLayout>(Resource.Id.llBottomSeparator);
            tvUserJobTitle = itemView.FindViewById<TextView>(Resource.Id.tvUserJobTitle);
            vInfoUser.IsRow = true;
            vAvatar.UserProfileWidget = vInfoUser;
            tvFullName.UserProfileWidget = vInfoUser;
            // Because the popup widget is shared, the click copies the avatar's current UserId
            // into it before showing. The id is whatever the binding last set for this row.
            itemView.Click += (sender, e) =>
            {
                vAvatar.UserProfileWidget.UserId = vAvatar.UserId;
                vAvatar.UserProfileWidget.ShowPopup();
            };
            // DelayBind postpones these bindings until the holder receives its view model, so the
            // holder is never bound without a data context.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<LeaderBoardHolder, LeaderBoardCellViewModel>();
                set.Bind(tvUserScore).For(i => i.Text).To(vm => vm.UserScore);
                set.Bind(tvUserRoles).For(i => i.Text).To(vm => vm.UserRoles);
                set.Bind(tvUserJobTitle).For(i => i.Text).To(vm => vm.UserJobTitle);
                set.Bind(tvFullName).For(v => v.Text).To(vm => vm.FullName);
                set.Bind(tvFullName).For(v => v.UserId).To(vm => vm.UserId);
                set.Bind(vAvatar).For(i => i.ImagePath).To(vm => vm.ProfileImageUrl);
                set.Bind(vAvatar).For(i => i.UserId).To(vm => vm.UserId);
                set.Bind(vAvatar).For(i => i.FullName).To(vm => vm.FullName);
                set.Bind(ivLevel).For(i => i.ImagePath).To(vm => vm.LevelImagePath);
                set.Bind(ivAvatarOreol).For(v => v.ImagePath).To(vm => vm.AvatarOreolImage);
                set.Bind(ivAvatarGap).For(v => v.ImagePath).To(vm => vm.AvatarGapImage);
                set.Bind(tvContributorsOrder).For(i => i.Text).To(vm => vm.ContributorOrder);
                // Through the inverse converter, the order text and the cup are hidden when
                // IsCupVisible is false. tvOtherOrderNumber is bound without inversion, so only
                // one order display shows. For example, IsCupVisible true shows the cup and
                // tvContributorsOrder and hides tvOtherOrderNumber.
                set.Bind(tvContributorsOrder).For("Hidden").To(vm => vm.IsCupVisible).WithConversion(new InverseValueBooleanConverter());
                set.Bind(ivCup).For("Hidden").To(vm => vm.IsCupVisible).WithConversion(new InverseValueBooleanConverter());
                set.Bind(tvOtherOrderNumber).For("Hidden").To(vm => vm.IsCupVisible);
                set.Bind(tvOtherOrderNumber).For(i => i.Text).To(vm => vm.ContributorOrder);
                // Binding into the holder itself runs the ItemNumber and UserLevel setters
                // whenever the view model values arrive or change.
                set.Bind(this).For(v => v.ItemNumber).To(vm => vm.BoardItemNumber);
                set.Bind(this).For(v => v.UserLevel).To(vm => vm.UserLevel);
                // The separator background is chosen once, when the bindings are created, not per
                // bound item.
                if (settings.CurentTheme == 4)
                {
                    llBottomSeparator.SetBackgroundColor(Color.ParseColor("#1B232D"));
                }
                else
                {
                    llBottomSeparator.SetBackgroundColor(Color.White);
                }
                set.Apply();
            });
        }
        /// <summary>
        /// Only the base behavior runs on recycle. No row styling is reset here, so colors change
        /// only when the ItemNumber or UserLevel bindings fire again.
        /// </summary>
        public override void OnViewRecycled()
        {
            base.OnViewRecycled();
        }
    }
}
