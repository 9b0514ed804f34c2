/*
 * Shows one activity news entry in a RecyclerView row. The constructor looks up the row's views
 * and registers a delayed MvvmCross binding set, which pushes view-model values into the child
 * views and into this holder's own properties. Most of those properties only store their value,
 * but the NotificationTypeInfoData, IsAvatarHidden and NewsCategory setters change the views
 * directly. For a message that is not a default one, SetInfoMessageClickable builds a styled
 * SpannableString: it bolds, colors and links substrings using the stored AdditionalData,
 * NewsChallengeDateUpdatedInfo, NewsDetails, view model and avatar name. Each link is a
 * MyClickableSpan that passes an entity id back to the cell view model for navigation.
 */
using System;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using Color = Android.Graphics.Color;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.News
{
    public class ActivityCommonCellHolder : MvxRecyclerViewHolder
    {
        private readonly TextView tvEdit;
        private readonly TextView tvActivityMessage;
        private readonly RelativeLayout rlMessageTemplate;
        private readonly LinearLayout llCommonActivityTemplate;
        private readonly LinearLayout llEdit;
        /// <summary>
        /// Its FullName, bound from AuthorFullName, is also the text that SetInfoMessageClickable
        /// looks for and bolds in the message.
        /// </summary>
        private readonly AvatarView imgAvatar;
        private readonly ISettings settings;
        /// <summary>
        /// Both its image path and its tint come from bindings; the tint is set through the
        /// NewsCategory setter.
        /// </summary>
        private readonly MvxSvgCachedImageView activityOvalTypeIcon;
        /// <summary>
        /// Bound state read by SetInfoMessageClickable through the properties below. viewModel,
        /// _newsDetails, _newsChallengeDateUpdatedInfo, _additionalData and _isAvatarHidden must
        /// hold the current row's values before the message is formatted.
        /// </summary>
        private ActivityItemCellViewModel viewModel;
        private NewsDetails _newsDetails;
        private NewsChallengeDateUpdated _newsChallengeDateUpdatedInfo;
        private NewsAdditionalData _additionalData;
        private ActivityNotificationTypeData _notificationTypeInfoData;
        private bool _isAvatarHidden;
        private NewsCategory _newsCategory;
        private string _userId;

        public ActivityItemCellViewModel ViewModel
        {
            get => viewModel;
            set => viewModel = value;
        }

        public NewsDetails NewsDetails
        {
            get => _newsDetails;
            set => _newsDetails = value;
        }

        public NewsChallengeDateUpdated NewsChallengeDateUpdatedInfo
        {
            get => _newsChallengeDateUpdatedInfo;
            set => _newsChallengeDateUpdatedInfo = value;
        }

        public NewsAdditionalData AdditionalData
        {
            get => _additionalData;
            set => _additionalData = value;
        }

        public ActivityNotificationTypeData NotificationTypeInfoData
        {
            get => _notificationTypeInfoData;
            // A default message is shown as plain text, with no spans and no four-space prefix.
            // Any other value goes to SetInfoMessageClickable, which replaces TextFormatted and
            // sets up link handling.
            set
            {
                _notificationTypeInfoData = value;

                //If it's default message don't do nothing
                if (value.IsDefault)
                {
                    tvActivityMessage.Text = value.ActivityIfoMessage;
                    return;
                }

                // IsCliclable decides whether EntityName gets a click span, and IsDeleted grays
                // EntityName instead of linking it. EntityNameStartPositionInMessage can override
                // where EntityName is placed.
                SetInfoMessageClickable(value.ActivityIfoMessage, value.IsDeleted, value.OtherPersonOrYourself, value.IsCliclable, value.EntityNameStartPositionInMessage);
            }
        }

        public bool IsAvatarHidden
        {
            get => _isAvatarHidden;
            set  
            {
                _isAvatarHidden = value;
                // When false, four spaces are put in front of whatever text is shown now, the same
                // prefix SetInfoMessageClickable adds. This property is bound to IsCurrentUser,
                // while the avatar's Hidden is bound to the inverse of that value.
                if(!value)
                    tvActivityMessage.Text = "    " + tvActivityMessage.Text;
            }
        }

        public NewsCategory NewsCategory
        {
            get => _newsCategory;
            set
            {
                _newsCategory = value;
                // Each listed category tints the oval icon with a fixed color using SrcIn, which
                // keeps the icon's shape and replaces its color. Any other value leaves the icon's
                // current filter as it is.
                switch (value)
                {
                    case NewsCategory.Common:
                      activityOvalTypeIcon.SetColorFilter(Color.ParseColor("#55C16D"),
                            PorterDuff.Mode.SrcIn);
                        break;
                    case NewsCategory.Important:
                        activityOvalTypeIcon.SetColorFilter(Color.ParseColor("#9A9A9A"),
                            PorterDuff.Mode.SrcIn);
                        break;
                    case NewsCategory.Warning:
                        activityOvalTypeIcon.SetColorFilter(Color.ParseColor("#BE3A4A"),
                            PorterDuff.Mode.SrcIn);
                        break;
                    case NewsCategory.System:
                        activityOvalTypeIcon.SetColorFilter(Color.ParseColor("#2893D8"),
                            PorterDuff.Mode.SrcIn);
                        break;
                    case NewsCategory.Banner:
                        activityOvalTypeIcon.SetColorFilter(Color.ParseColor("#F5A623"),
                            PorterDuff.Mode.SrcIn);
                        break;
                }
            }
        }

        public string UserId
        {
            get => _userId;
            set => _userId = value;
        }

        /// <summary>
        /// Views are looked up once here. The bindings wait in DelayBind until a data context is
        /// set, so no view-model value reaches the holder while it is being constructed.
        /// </summary>
        public ActivityCommonCellHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context,
            FragmentUserProfileWidget vUserInfo) : base(itemView, context)
        {
            settings = Mvx.IoCProvider.Resolve<ISettings>();

            imgAvatar = itemView.FindViewById<AvatarView>(Resource.Id.iv_members_rounded);
            imgAvatar.UserProfileWidget = vUserInfo;
            imgAvatar.TextSize = 7;
            tvActivityMessage = itemView.FindViewById<TextView>(Resource.Id.tv_form_name);

            // Kept as a local because only the binding below uses it; the closure holds the
            // reference.
            var tvActivityTime = itemView.FindViewById<TextView>(Resource.Id.tv_form_date);
            llCommonActivityTemplate = itemView.FindViewById<LinearLayout>(Resource.Id.ll_common_activity_template);

            var ivActivityTypeIcon =
                itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.iv_activity_type_icon);
            
            activityOvalTypeIcon = itemView.FindViewById<MvxSvgCachedImageView>(Resource.Id.iv_activity_oval_type_icon);
            
            // Binding Avatar Control
            this.DelayBind(() =>
            {
                // Bindings are added in this order, and NotificationTypeInfoData comes last. It
                // follows AdditionalData, NewsChallengeDateUpdatedInfo, ViewModel, NewsDetails and
                // the avatar's FullName, all of which SetInfoMessageClickable reads.
                var set = this.CreateBindingSet<ActivityCommonCellHolder, ActivityItemCellViewModel>();
                set.Bind(imgAvatar).For(i=>i.ImagePath).To(vm => vm.AvatarUrl).WithConversion(new AvatarUrlConverter());
                set.Bind(imgAvatar).For(i=>i.UserId).To(vm => vm.CreatorDetails.Id);
                // Hidden receives the opposite of IsCurrentUser, while IsAvatarHidden below
                // receives IsCurrentUser unchanged.
                set.Bind(imgAvatar).For("Hidden").To(vm => vm.IsCurrentUser).WithConversion(new InvertedBooleanConverter());
                set.Bind(imgAvatar).For(i=>i.FullName).To(vm => vm.AuthorFullName).WithConversion(new FullNameConverter());
                
                set.Bind(this).For(p => p.UserId).To(vm => vm.UserId);
                set.Bind(this).For(p => p.NewsDetails).To(vm => vm.NewsDetails);
                set.Bind(this).For(p => p.IsAvatarHidden).To(vm => vm.IsCurrentUser);
                // CreatedDate is converted to the date subline text, with an empty string as the
                // converter parameter.
                set.Bind(tvActivityTime).To(vm => vm.CreatedDate).WithConversion(new DateTimeSublineConverter(), "");
                set.Bind(ivActivityTypeIcon).For(v=>v.ImagePath).To(vm => vm.IconImage).WithConversion(new ImagePathConverter());
                set.Bind(activityOvalTypeIcon).For(v=>v.ImagePath).To(vm => vm.IconOvalImage).WithConversion(new ImagePathConverter());
                set.Bind(this).For(p => p.AdditionalData).To(vm => vm.AdditionalData);
                set.Bind(this).For(p => p.NewsChallengeDateUpdatedInfo).To(vm => vm.NewsChallengeDateUpdatedInfo);
                set.Bind(this).For(p => p.NewsCategory).To(vm => vm.NewsCategory);
                // Self gives the holder the cell view model itself, which every MyClickableSpan
                // captures so it can run navigation.
                set.Bind(this).For(p => p.ViewModel).To(vm => vm.Self);
                set.Bind(this).For(p => p.NotificationTypeInfoData).To(vm => vm.NotificationTypeInfoData);
                set.Apply();
            });
        }

        /// <summary>
        /// Searches the message for each known name and styles its first match, with a few rules
        /// that pick a later match instead. Spans from different rules may overlap. Indices come
        /// from the searched string but are applied to ss, which holds the message before the
        /// trailing space was added. They line up as long as a match does not run into that space.
        /// </summary>
        private void SetInfoMessageClickable(string message, bool itemDeleted = false, string otherPerson = "",
            bool clickable = true, int entityNameStartPosition = 0)
        {
            // ss is made before the trailing space is appended below. The shown text therefore has
            // no extra space, yet a search for " name " can still match a name at the very end.
            // Example: "Ann renamed Foo" is searched as "Ann renamed Foo ". IndexOf(" Foo ") is
            // 11, plus one gives 12, and the span covers 12 to 15, the last three characters of
            // ss.
            var ss = new SpannableString(message);

            // Add space for Widget Activity Info
            message += " ";

            // Make Font User Name bold
            if (imgAvatar.FullName != null && message.Contains(imgAvatar.FullName))
            {
                // Only the first occurrence of the author's name is bolded.
                var startPos = message.IndexOf(imgAvatar.FullName);
                ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), startPos, startPos + imgAvatar.FullName.Length,
                    SpanTypes.InclusiveInclusive);
            }

            // Make Child Ideas Clickable
            if (AdditionalData?.ChildIdeasInfo != null)
                if (AdditionalData?.ChildIdeasInfo.Count > 0)
                    foreach (var ideaInfo in AdditionalData.ChildIdeasInfo)
                    {
                        // Each child idea title links to that idea's id. Titles not found in the
                        // message are skipped, and a repeated title is linked only at its first
                        // match.
                        var startPos = message.IndexOf(ideaInfo.Title);
                        if (startPos < 0)
                            continue;
                        var onClickSpan = new MyClickableSpan(viewModel, ideaInfo.Id.ToString());
                        ss.SetSpan(onClickSpan, startPos, startPos + ideaInfo.Title.Length, SpanTypes.InclusiveInclusive);
                        ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#2893D8")), startPos,
                            startPos + ideaInfo.Title.Length, SpanTypes.InclusiveInclusive);
                    }

            // Make Font Person/"you" bold
            if (!string.IsNullOrEmpty(otherPerson) && otherPerson != "you" && message.Contains(otherPerson))
            {
                // The other person's name is bolded unless it is the literal "you".
                var startPos = message.IndexOf(otherPerson);
                ss.SetSpan(new StyleSpan(TypefaceStyle.Bold), startPos, startPos + otherPerson.Length,
                    SpanTypes.InclusiveInclusive);
            }

            // Make comment Clickable
            if (AdditionalData?.Comment != null && message.Contains(Regex
                    .Replace(AdditionalData.Comment, "<.*?>", string.Empty)))
            {
                // HTML tags are stripped with the lazy pattern before searching, so a comment
                // stored as "<b>Hi</b> there" is looked for as "Hi there". The same stripped text
                // sets the span length.
                var startPos = message.IndexOf(Regex
                    .Replace(AdditionalData.Comment, "<.*?>", string.Empty));
                // The comment links to AdditionalData.Id rather than to an entity id.
                var onClickSpan = new MyClickableSpan(viewModel, AdditionalData.Id);
                ss.SetSpan(onClickSpan, startPos,
                    startPos + Regex.Replace(AdditionalData.Comment, "<.*?>", string.Empty).Length,
                    SpanTypes.InclusiveInclusive);
                ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#2893D8")), startPos,
                    startPos + Regex.Replace(AdditionalData.Comment, "<.*?>", string.Empty).Length,
                    SpanTypes.InclusiveInclusive);
            }

            // Make parent comment Clickable
            if (AdditionalData?.ParentComment != null && message.Contains(Regex
                    .Replace(AdditionalData.ParentComment, "<.*?>", string.Empty)))
            {
                var startPos = message.IndexOf(Regex
                    .Replace(AdditionalData.ParentComment, "<.*?>", string.Empty));
                // The parent comment links to ParentId; otherwise it follows the same stripping
                // and matching as the comment above.
                var onClickSpan = new MyClickableSpan(viewModel, AdditionalData.ParentId);
                ss.SetSpan(onClickSpan, startPos,
                    startPos + Regex.Replace(AdditionalData.ParentComment, "<.*?>", string.Empty).Length,
                    SpanTypes.InclusiveInclusive);
                ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#2893D8")), startPos,
                    startPos + Regex.Replace(AdditionalData.ParentComment, "<.*?>", string.Empty).Length,
                    SpanTypes.InclusiveInclusive);
            }

            // Make New Challenge Name Clickable
            if (AdditionalData?.NewChallengeName != null && message.Contains(AdditionalData.NewChallengeName))
            {
                var startPos = message.IndexOf(AdditionalData.NewChallengeName);
                var onClickSpan = new MyClickableSpan(viewModel, AdditionalData.NewChallengeId);

                // Sometimes the entity name and the new challenge name are the same text, and an
                // explicit entity position (anything but 0 or 5) sits exactly on the first match.
                // Then the next match after it is used, so the two do not share a span. Example:
                // position 12 with matches at 12 and 17 gives 17. With no second match, IndexOf
                // returns -1 and Math.Max keeps 12.
                if (AdditionalData?.EntityName == AdditionalData?.NewChallengeName &&
                    entityNameStartPosition != 0 && entityNameStartPosition != 5 &&
                    startPos == entityNameStartPosition)
                    startPos = Math.Max(startPos, message.IndexOf(AdditionalData.NewChallengeName,
                        startPos + AdditionalData.NewChallengeName.Length));

                ss.SetSpan(onClickSpan, startPos, startPos + AdditionalData.NewChallengeName.Length,
                    SpanTypes.InclusiveInclusive);
                ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#2893D8")), startPos,
                    startPos + AdditionalData.NewChallengeName.Length, SpanTypes.InclusiveInclusive);
            }

            // Make Old Challenge Name Clickable
            if (AdditionalData?.OldChallengeName != null && message.Contains(AdditionalData.OldChallengeName))
            {
                var startPos = message.IndexOf(AdditionalData.OldChallengeName);
                var onClickSpan = new MyClickableSpan(viewModel, AdditionalData.OldChallengeId);

                // Same duplicate rule as for the new challenge name, applied to the old one.
                if (AdditionalData?.EntityName == AdditionalData?.OldChallengeName &&
                    entityNameStartPosition != 0 && entityNameStartPosition != 5 &&
                    startPos == entityNameStartPosition)
                    startPos = Math.Max(startPos, message.IndexOf(AdditionalData.OldChallengeName,
                        startPos + AdditionalData.OldChallengeName.Length));

                ss.SetSpan(onClickSpan, startPos,
                    startPos + AdditionalData.OldChallengeName.Length, SpanTypes.InclusiveInclusive);
                ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#2893D8")), startPos,
                    startPos + AdditionalData.OldChallengeName.Length, SpanTypes.InclusiveInclusive);
            }

            // Make Idea Name Clickable
            if (AdditionalData?.IdeaName != null && message.Contains(AdditionalData.IdeaName))
            {
                var startPos = message.IndexOf(AdditionalData.IdeaName);
                var onClickSpan = new MyClickableSpan(viewModel, AdditionalData.IdeaId);
                ss.SetSpan(onClickSpan, startPos, startPos + AdditionalData.IdeaName.Length,
                    SpanTypes.InclusiveInclusive);
                ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#2893D8")), startPos,
                    startPos + AdditionalData.IdeaName.Length, SpanTypes.InclusiveInclusive);
            }

            // Make Idea Title Clickable
            if (AdditionalData?.IdeaTitle != null && message.Contains(AdditionalData.IdeaTitle))
            {
                var startPos = message.IndexOf(AdditionalData.IdeaTitle);
                // The idea name and the idea title both link to IdeaId.
                var onClickSpan = new MyClickableSpan(viewModel, AdditionalData.IdeaId);
                ss.SetSpan(onClickSpan, startPos, startPos + AdditionalData.IdeaTitle.Length,
                    SpanTypes.InclusiveInclusive);
                ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#2893D8")), startPos,
                    startPos + AdditionalData.IdeaTitle.Length, SpanTypes.InclusiveInclusive);
            }


            // Make EntityName Bold
            if (AdditionalData?.EntityName != null && message.Contains(AdditionalData.EntityName))
            {
                // A match with a space on each side is preferred, and one is added to step past
                // the leading space. Otherwise the first raw match is used.
                var startPos = message.IndexOf(" " + AdditionalData.EntityName + " ");
                startPos = startPos < 0 ? message.IndexOf(AdditionalData.EntityName) : startPos + 1;
                // An entityNameStartPosition of 0 or 5 keeps the searched position. Any other
                // value is used as the start exactly as given, without checking it against the
                // text.
                switch (entityNameStartPosition)
                {
                    case 0:
                        break;
                    case 5:
                        break;
                    default:
                        startPos = entityNameStartPosition;
                        break;
                }

                // A deleted entity is only grayed and gets no click span.
                if (itemDeleted)
                    ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#A3A3A3")), startPos,
                        startPos + AdditionalData.EntityName.Length, SpanTypes.InclusiveInclusive);
                else
                {
                    if (clickable)
                    {
                        // A missing EntityId is filled from NewsDetails.EntityId and written back
                        // into AdditionalData, so the shared data object keeps that id afterwards.
                        if (string.IsNullOrEmpty(AdditionalData.EntityId))
                            AdditionalData.EntityId = NewsDetails.EntityId.ToString();
                        var onClickSpan = new MyClickableSpan(viewModel, AdditionalData.EntityId);
                        ss.SetSpan(onClickSpan, startPos, startPos + AdditionalData.EntityName.Length,
                            SpanTypes.InclusiveInclusive);
                    }

                    // When the entity is not deleted, it is colored even if clickable is false. A
                    // non-clickable entity therefore looks like a link without acting as one.
                    ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#2893D8")), startPos,
                        startPos + AdditionalData.EntityName.Length, SpanTypes.InclusiveInclusive);
                }
            }

            // Make Challenge Name Clickable
            if (AdditionalData?.ChallengeName != null && message.Contains(AdditionalData.ChallengeName))
            {
                // Combines the space-bounded match preference used for EntityName with the
                // duplicate rule used for the challenge names above.
                var startPos = message.IndexOf(" " + AdditionalData.ChallengeName + " ");
                startPos = startPos < 0 ? message.IndexOf(AdditionalData.ChallengeName) : startPos + 1;
                var onClickSpan = new MyClickableSpan(viewModel, AdditionalData.ChallengeId);

                if (AdditionalData?.EntityName == AdditionalData?.ChallengeName &&
                    entityNameStartPosition != 0 && entityNameStartPosition != 5 &&
                    startPos == entityNameStartPosition)
                    startPos = Math.Max(startPos, message.IndexOf(AdditionalData.ChallengeName,
                        startPos + AdditionalData.ChallengeName.Length));

                ss.SetSpan(onClickSpan, startPos, startPos + AdditionalData.ChallengeName.Length,
                    SpanTypes.InclusiveInclusive);
                ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#2893D8")), startPos,
                    startPos + AdditionalData.ChallengeName.Length, SpanTypes.InclusiveInclusive);
            }

            // Make Project Name Clickable
            if (AdditionalData?.ProjectName != null && message.Contains(AdditionalData.ProjectName))
            {
                // The project name uses the duplicate rule but is only colored gray and gets no
                // click span.
                var startPos = message.IndexOf(AdditionalData.ProjectName);

                if (AdditionalData?.EntityName == AdditionalData?.ProjectName &&
                    entityNameStartPosition != 0 && entityNameStartPosition != 5 &&
                    startPos == entityNameStartPosition)
                    startPos = Math.Max(startPos, message.IndexOf(AdditionalData.ProjectName,
                        startPos + AdditionalData.ProjectName.Length));

                ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#767676")), startPos,
                    startPos + AdditionalData.ProjectName.Length, SpanTypes.InclusiveInclusive);
            }


            // Make Activity New Date
            if (NewsChallengeDateUpdatedInfo?.EntityName != null &&
                message.Contains(NewsChallengeDateUpdatedInfo.EntityName))
            {
                // Uses the same space-bounded match preference as EntityName; the date-update
                // entity links to its own EntityId.
                var startPos = message.IndexOf(" " + NewsChallengeDateUpdatedInfo.EntityName + " ");
                startPos = startPos < 0 ? message.IndexOf(NewsChallengeDateUpdatedInfo.EntityName) : startPos + 1;

                var onClickSpan = new MyClickableSpan(viewModel, NewsChallengeDateUpdatedInfo.EntityId);

                ss.SetSpan(onClickSpan, startPos, startPos + NewsChallengeDateUpdatedInfo.EntityName.Length,
                    SpanTypes.InclusiveInclusive);
                ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#2893D8")), startPos,
                    startPos + NewsChallengeDateUpdatedInfo.EntityName.Length, SpanTypes.InclusiveInclusive);
            }

            // Make announcement clickable
            if (AdditionalData?.Announcement != null && message.Contains(AdditionalData.Announcement))
            {
                var startPos = message.IndexOf(AdditionalData.Announcement ?? "");

                // An empty id is passed, so ProcessEntityNavigation receives an empty string for
                // announcement links.
                var onClickSpan = new MyClickableSpan(viewModel, "");

                // When the announcement text is the literal word "announcement", a second
                // occurrence is used if one exists; otherwise the first is kept.
                if (AdditionalData?.Announcement == "announcement")
                    startPos = Math.Max(startPos, message.IndexOf(AdditionalData.Announcement,
                        startPos + AdditionalData.Announcement.Length));

                ss.SetSpan(onClickSpan, startPos, startPos + AdditionalData.Announcement.Length,
                    SpanTypes.InclusiveInclusive);
                ss.SetSpan(new ForegroundColorSpan(Color.ParseColor("#2893D8")), startPos,
                    startPos + AdditionalData.Announcement.Length, SpanTypes.InclusiveInclusive);
            }

            // When _isAvatarHidden is false, four spaces are prepended through a
            // SpannableStringBuilder. This shifts every span by four, so each span stays on its
            // word.
            if (_isAvatarHidden)
                tvActivityMessage.TextFormatted = ss;
            else
                tvActivityMessage.TextFormatted = new SpannableStringBuilder("    ").Append(ss);
            tvActivityMessage.Clickable = true;
            // LinkMovementMethod routes taps to ClickableSpan.OnClick; without it, the link spans
            // would not respond.
            tvActivityMessage.MovementMethod = LinkMovementMethod.Instance;
        }

        /// <summary>
        /// Each instance pairs the cell view model with one id, both fixed when the span is
        /// created.
        /// </summary>
        private class MyClickableSpan : ClickableSpan
        {
            private readonly ActivityItemCellViewModel _viewModel;

            public MyClickableSpan(ActivityItemCellViewModel viewModel, string entityId)
            {
                _viewModel = viewModel;
                _entityId = entityId;
            }

            private string _entityId;

            /// <summary>
            /// Write-only; replaces the id that OnClick will pass.
            /// </summary>
            public string EntityId
            {
                set => _entityId = value;
            }

            public override void OnClick(View widget)
            {
                // Navigation goes to the view model captured at creation, not to whatever view
                // model the holder has later.
                _viewModel.ProcessEntityNavigation(_entityId);
            }

            public override void UpdateDrawState(TextPaint ds)
            {
                // The base call applies the link color and an underline. The underline is then
                // turned off, so links are shown by color alone.
                base.UpdateDrawState(ds);
                ds.UnderlineText = false;
            }
        }
    }
}
