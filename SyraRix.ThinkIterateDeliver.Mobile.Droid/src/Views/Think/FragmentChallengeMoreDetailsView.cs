/*
 * Shows the info tab of a challenge as an Android fragment. It has a collapsing header with the
 * cover image, phase and vote status, and a foldable timeline of phase dates with one row per vote
 * round. Below that are horizontal lists of categories, responsible people, teams, success
 * criteria and attachments. OnCreateView inflates the layout, looks up the views, builds the
 * adapters and binds everything to ChallengeMoreDetailsViewModel in one binding set; the view
 * model's ChallengeHeader must already be filled, because vote rounds are read from it before
 * binding. OnViewCreated then folds the timeline once, and the arrow toggles it afterwards.
 * Attachment opening arrives as an OpenFileMessage over the messenger, subscribed while the view
 * exists and dropped in OnDestroyView together with the app bar and arrow handlers.
 */
using System;
using System.Linq;

using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;
using FFImageLoading;
using FFImageLoading.Cross;
using FFImageLoading.Views;
using DTO = SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using Google.Android.Material.AppBar;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Attachments;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.ChallengeCategories;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Teams_ResponciblePeoples;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.SuccessCritera;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls.SubStages;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think
{
    /// <summary>
    /// Shown inside MainViewModel's content_frame and added to the back stack, so back navigation
    /// returns to the previous fragment while this instance keeps its fields across destruction and
    /// rebuilding of its view.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, false, AddToBackStack = true, EnterAnimation = Resource.Animation.enter_from_right)]
    [Android.Runtime.Register(nameof(FragmentChallengeMoreDetailsView))]
    public class FragmentChallengeMoreDetailsView : TIDGenericBaseMvxFragment<ChallengeMoreDetailsViewModel, Tuple<Guid, Core.Models.Think.ChallengeHeaderDetailsModel, Core.Models.Votes.ChallengeVoteInfo>>, View.IOnClickListener
    {
        #region Controls
        TextView tvStage;
        RelativeLayout vHold;
        LinearLayout vll_Voted;
        ImageView ivIsVoted;
        MvxRecyclerView rvAttachments;
        MvxRecyclerView rvSuccessCriterias;
        MvxRecyclerView rvTeams;
        MvxRecyclerView rvResponsiblePeoples;
        MvxRecyclerView rvCategories;
        ImageView ivOpenCloseContainer;
        /// <summary>
        /// Timeline fold state. It is set to true in OnCreateView so that the first toggle in
        /// ConfigureViews flips it to false and the timeline starts folded.
        /// </summary>
        bool IsTimeLinesOpened;
        LinearLayout llTimeLineContainer;
        LinearLayout llSubStageTimeLineContainer;
        RelativeLayout rlTimeLineLearnContainer;
        RelativeLayout rlTimeLineIdeateContainer;
        LinearLayout rlTimeLineVoteContainer;
        RelativeLayout rlTimeLineExperimentContainer;

        AndroidX.AppCompat.Widget.Toolbar toolbar;
        AppBarLayout appbar;
        /// <summary>
        /// Holds the OpenFileMessage subscription; the MvvmCross messenger keeps a subscription
        /// only while its token is referenced, and OnDestroyView passes this token back to
        /// unsubscribe.
        /// </summary>
        MvxSubscriptionToken _tokenOpenAttachment;
        AvatarView ivAvatar;
        FragmentInfoView infoView;
        FragmentUserProfileWidget vUserProfile;

        /// <summary>
        /// True whenever the app bar is scrolled away from fully expanded; it outlives the view and
        /// is read in OnCreateView to restore the bar's position.
        /// </summary>
        bool _isAppBarCollapsed;

        IMvxMessenger _messenger { get; set; }
        #endregion
        TextView tvLearnStartDate;
        TextView tvIdeateStartDate;
        TextView tvExperimentStartDate;
        /// <summary>
        /// Converter parameter for the cover image binding: a fixed target size whose width is read
        /// from ivCover when OnCreateView runs and whose height is 260.
        /// </summary>
        ImageConvertionParameters Img_params { get; set; }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; this fragment returns its own binding-inflated view
            // instead.
            base.OnCreateView(inflater, container, savedInstanceState);
            // Needed for the OpenFileMessage subscription made after the bindings are applied.
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            // BindingInflate runs the layout through MvvmCross so bindings declared in the layout
            // attach to this fragment's binding context.
            var view = this.BindingInflate(Resource.Layout.fragment_challenge_more_details_info_tab, null);

            var ivCover = view.FindViewById<CoverImageView>(Resource.Id.ivCover);
            var tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
            var collapseLayout = view.FindViewById<Google.Android.Material.AppBar.CollapsingToolbarLayout>(Resource.Id.collapsing_toolbar);
            toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            appbar = view.FindViewById<AppBarLayout>(Resource.Id.appbar);
            var ivStageBackground = view.FindViewById<AppImageView>(Resource.Id.ivStageBackground);

            // Built right after ivCover is found; System.Drawing.Size is a struct, so the width is
            // copied at this moment and not updated later.
            Img_params = new ImageConvertionParameters()
            {
                Img_ref = ivCover,
                IsFixedSizeEnable = true,
                FixedSize = new System.Drawing.Size(ivCover.Width, 260)
            };

            vHold = view.FindViewById<RelativeLayout>(Resource.Id.holdContainer);
            vll_Voted = view.FindViewById<LinearLayout>(Resource.Id.vll_Voted);
            ivIsVoted = view.FindViewById<ImageView>(Resource.Id.ivIsVoted);
            var tvIsVoted = view.FindViewById<TextView>(Resource.Id.tvIsVoted);
            var rlStageRootContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlStageRootContainer);
            tvStage = view.FindViewById<TextView>(Resource.Id.tvStage);
            var tv_ChallengeSubStage = view.FindViewById<TextView>(Resource.Id.tvSubStageName);
            llTimeLineContainer = view.FindViewById<LinearLayout>(Resource.Id.llTimeLineContainer);
            llSubStageTimeLineContainer = view.FindViewById<LinearLayout>(Resource.Id.llSubStageTimeLineContainer);
            rlTimeLineLearnContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlTimeLineLearnContainer);
            rlTimeLineIdeateContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlTimeLineIdeateContainer);
            rlTimeLineVoteContainer = view.FindViewById<LinearLayout>(Resource.Id.rlTimeLineVoteContainer);
            rlTimeLineExperimentContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlTimeLineExperimentContainer);
            var tv_TimeLineStartDate = view.FindViewById<TextView>(Resource.Id.tvTimeLineStartDate);
            var tv_TimeLineEndDate = view.FindViewById<TextView>(Resource.Id.tvTimeLineEndDate);
            var tv_Learn_StageName = view.FindViewById<TextView>(Resource.Id.Learn_StageName);
            // Kept as fields, unlike the end-date labels, because SutupUIForSmallResolution
            // changes their layout parameters.
            tvLearnStartDate = view.FindViewById<TextView>(Resource.Id.tv_secondVoteRound_StageDate);
            var tv_Learn_StageEndDate = view.FindViewById<TextView>(Resource.Id.Learn_StageEndDate);
            var tv_Ideate_StageName = view.FindViewById<TextView>(Resource.Id.Ideate_StageName);
            tvIdeateStartDate = view.FindViewById<TextView>(Resource.Id.tv_detailsVoteRound_StageDate);
            var tv_Ideate_StageEndDate = view.FindViewById<TextView>(Resource.Id.Ideate_StageEndDate);

            // Needs rlTimeLineVoteContainer from the lines above and a ViewModel whose
            // ChallengeHeader.Stages is already set; it adds the vote-round rows before any
            // binding is applied.
            SetupMultipleVoteRounds();
            var tv_Experiment_StageName = view.FindViewById<TextView>(Resource.Id.Experiment_StageName);
            tvExperimentStartDate = view.FindViewById<TextView>(Resource.Id.Experiment_StageDate);
            var tv_Experiment_StageEndDate = view.FindViewById<TextView>(Resource.Id.Experiment_StageEndDate);

            ivOpenCloseContainer = view.FindViewById<ImageView>(Resource.Id.ivOpenCloseContainer);
            // The arrow toggles the timeline; the handler is removed again in OnDestroyView.
            ivOpenCloseContainer.Click += IvOpenCloseContainer_Click;
            // Starts as open only so that the call in ConfigureViews flips it closed; starting
            // from false, the first toggle would give true and leave the timeline expanded.
            IsTimeLinesOpened = true;
            // Called after all three start-date labels are found above, since it assigns their
            // layout parameters.
            SutupUIForSmallResolution();

            var vAbout = view.FindViewById<LinearLayout>(Resource.Id.vAbout);
            var tvDescription = view.FindViewById<CustomReadMoreTextView>(Resource.Id.tvDescription);
            var vCategories = view.FindViewById<LinearLayout>(Resource.Id.vCategories);
            rvCategories = view.FindViewById<MvxRecyclerView>(Resource.Id.rvCategories);
            // Each list block below uses a horizontal LinearLayoutManager and an MvvmCross adapter
            // built on this fragment's binding context, so item templates bind in the same
            // context; a block is skipped when the layout has no such recycler.
            if (rvCategories != null)
            {
                rvCategories.HasFixedSize = true;
                var recycleLayoutManager = new LinearLayoutManager(base.Activity, LinearLayoutManager.Horizontal, false);
                var adapter = new MvxChallengeCategoriesAdapter(this.BindingContext as IMvxAndroidBindingContext);
                rvCategories.SetLayoutManager(recycleLayoutManager);
                rvCategories.Adapter = adapter;
            }

            var popup_createdby = view.FindViewById<ExtendedPopupTextView>(Resource.Id.tvShortName);
            var text_creator_fullname = view.FindViewById<TextView>(Resource.Id.tvFullName);
            var vmain_creator = view.FindViewById<RelativeLayout>(Resource.Id.vFullNameAndShortName);
            // Created before the responsible-people and teams adapters, which receive this widget;
            // the creator's name popup and avatar are given the same instance.
            vUserProfile = this.AddUserProfileWidget(vmain_creator, this, null);
            vUserProfile.IsRow = true;
            popup_createdby.UserProfileWidget = vUserProfile;

            ivAvatar = view.FindViewById<AvatarView>(Resource.Id.ivAvatar);
            ivAvatar.UserProfileWidget = vUserProfile;

            var vAssginees = view.FindViewById<LinearLayout>(Resource.Id.vAssignees);
            var tvAssignees = view.FindViewById<TextView>(Resource.Id.tvAssigneesTitle);

            rvResponsiblePeoples = view.FindViewById<MvxRecyclerView>(Resource.Id.RecyclerViewResposiblePeoples);
            if (rvResponsiblePeoples != null)
            {
                rvResponsiblePeoples.HasFixedSize = true;
                var recycleLayoutManager = new LinearLayoutManager(base.Activity, LinearLayoutManager.Horizontal, false);
                var adapter = new ResponsiblePeoplesAdapter(this.BindingContext as IMvxAndroidBindingContext);
                adapter.vInfoUser = this.vUserProfile;
                rvResponsiblePeoples.SetLayoutManager(recycleLayoutManager);
                rvResponsiblePeoples.Adapter = adapter;
            }

            var vTeams = view.FindViewById<LinearLayout>(Resource.Id.vTeams);
            var tvTeamsTitle = view.FindViewById<TextView>(Resource.Id.tvTitleTeams);
            rvTeams = view.FindViewById<MvxRecyclerView>(Resource.Id.RecyclerViewTeams);
            if (rvTeams != null)
            {
                rvTeams.HasFixedSize = true;
                var recycleLayoutManager = new LinearLayoutManager(base.Activity, LinearLayoutManager.Horizontal, false);
                var adapter = new MvxTeamsAdapter(this.BindingContext as IMvxAndroidBindingContext);
                adapter.vInfoUser = this.vUserProfile;
                rvTeams.SetLayoutManager(recycleLayoutManager);
                rvTeams.Adapter = adapter;
            }

            var vCriterias = view.FindViewById<LinearLayout>(Resource.Id.vCriterias);
            rvSuccessCriterias = view.FindViewById<MvxRecyclerView>(Resource.Id.RecyclerViewCriterias);
            if (rvSuccessCriterias != null)
            {
                rvSuccessCriterias.HasFixedSize = true;
                var recycleLayoutManager = new LinearLayoutManager(base.Activity, LinearLayoutManager.Horizontal, false);
                var adapter = new MvxSuccesCriteriaAdapter(this.BindingContext as IMvxAndroidBindingContext);
                rvSuccessCriterias.SetLayoutManager(recycleLayoutManager);
                rvSuccessCriterias.Adapter = adapter;
            }

            var vAttachments = view.FindViewById<LinearLayout>(Resource.Id.vAttachments);
            var tvAttachments = view.FindViewById<TextView>(Resource.Id.tvAttachmentsTitle);

            rvAttachments = view.FindViewById<MvxRecyclerView>(Resource.Id.RecyclerViewAttachments);
            if (rvAttachments != null)
            {
                var recycleLayoutManager = new LinearLayoutManager(base.Activity, LinearLayoutManager.Horizontal, false);
                var adapter = new MvxAttachmentsAdapter(this.BindingContext as IMvxAndroidBindingContext);
                rvAttachments.SetLayoutManager(recycleLayoutManager);
                rvAttachments.Adapter = adapter;
            }

            #region Binding

            //Set the binding description for TextView Challenge name
            var tvChalengetitleSet = this.CreateBindingSet<FragmentChallengeMoreDetailsView, ChallengeMoreDetailsViewModel>();
            tvChalengetitleSet.Bind(tvTitle).For(v => v.Text).To(vm => vm.Challenge.Name);
            // Title colour here and the back-button drawable below are both derived from the
            // header image URL, so header text and icon change together with the cover.
            tvChalengetitleSet.Bind(tvTitle).For("TextColor").To(vm => vm.ChallengeHeader.ImgUrl).WithConversion(new ImageUrlToTextColorConverter());
            // This label is bound to the challenge creation date, not to a sub-stage.
            tvChalengetitleSet.Bind(tv_ChallengeSubStage).To(vm => vm.Challenge.CreatedDate).WithConversion(new DateTimeOffsetToUTCDateTimeConverter()).WithConversion(new DateTimeToStringConverter());

            tvChalengetitleSet.Bind(ivStageBackground).For("DrawableId").To(vm => vm.ChallengeHeader.ImgUrl)
                .WithConversion(new ImageUrlToBackButtonResourceConverter());
            // Img_params is handed to FFImageConverter as the converter parameter for the cover.
            tvChalengetitleSet.Bind(ivCover).For(v => v.ImagePath).To(vm => vm.ChallengeHeader.ImgUrl)
                .WithConversion(new FFImageConverter(), Img_params);

            // The challenge phase drives both the stage badge background and its text.
            tvChalengetitleSet.Bind(rlStageRootContainer).For(v => v.Background).To(vm => vm.Challenge.Phase)
                .WithConversion(new ChallengePhasesToBackgroundColorConverter());
            tvChalengetitleSet.Bind(tvStage).For(v => v.Text).To(vm => vm.Challenge.Phase)
                .WithConversion(new Core.Converters.ChallengePhasesToStringConverter());

            // Hidden follows the inverse of IsOnHold, so the hold badge is hidden whenever the
            // challenge is not on hold.
            tvChalengetitleSet.Bind(vHold).For("Hidden").To(vm => vm.ChallengeHeader.IsOnHold)
                            .WithConversion(new Core.Converters.InverseValueBooleanConverter());
            // The voted row, its icon and its text all share IsVotedLabelHidden, so they always
            // appear and disappear together.
            tvChalengetitleSet.Bind(vll_Voted).For("Hidden").To(vm => vm.IsVotedLabelHidden);
            tvChalengetitleSet.Bind(ivIsVoted).For("Hidden").To(vm => vm.IsVotedLabelHidden);
            tvChalengetitleSet.Bind(tvIsVoted).For(v => v.Text).To(vm => vm.VotedLabelText);
            tvChalengetitleSet.Bind(tvIsVoted).For("Hidden").To(vm => vm.IsVotedLabelHidden);

            //Time Line Bindings
            tvChalengetitleSet.Bind(tv_Learn_StageName).For(v => v.Text).To(vm => vm.LearnTitle);
            tvChalengetitleSet.Bind(tv_Ideate_StageName).For(v => v.Text).To(vm => vm.IdeateTitle);
            tvChalengetitleSet.Bind(tv_Experiment_StageName).For(v => v.Text).To(vm => vm.ExperimentTitle);
            tvChalengetitleSet.Bind(tv_TimeLineStartDate).For(v => v.Text).To(vm => vm.ChallengeTimeLineStartDate);

            // Start and end texts come straight from ChallengePhasesDuration; the vote rows are
            // instead the SubStageTemplate views added in SetupMultipleVoteRounds.
            tvChalengetitleSet.Bind(tvLearnStartDate).For(v => v.Text).To(vm => vm.ChallengePhasesDuration.LearnPhaseDurationStart);
            tvChalengetitleSet.Bind(tv_Learn_StageEndDate).For(v => v.Text).To(vm => vm.ChallengePhasesDuration.LearnPhaseDurationEnd);

            tvChalengetitleSet.Bind(tvIdeateStartDate).For(v => v.Text).To(vm => vm.ChallengePhasesDuration.IdeatePhaseDurationStart);
            tvChalengetitleSet.Bind(tv_Ideate_StageEndDate).For(v => v.Text).To(vm => vm.ChallengePhasesDuration.IdeatePhaseDurationEnd);

            tvChalengetitleSet.Bind(tvExperimentStartDate).For(v => v.Text).To(vm => vm.ChallengePhasesDuration.ExperimentPhaseDurationStart);
            tvChalengetitleSet.Bind(tv_Experiment_StageEndDate).For(v => v.Text).To(vm => vm.ChallengePhasesDuration.ExperimentPhaseDurationEnd);

            tvChalengetitleSet.Bind(tv_TimeLineEndDate).For(v => v.Text).To(vm => vm.ChallengeTimeLineEndDate);

            // The timeline, the sub-stage container and the fold arrow each follow a view-model
            // flag; OpenCloseTimeLineContainer also writes the sub-stage container directly, so
            // whichever write happens last decides what is shown.
            tvChalengetitleSet.Bind(llTimeLineContainer).For(v => v.Visibility).To(vm => vm.IsTimeLineContainerVisible).WithConversion(new BoolToGoneVisibilityConverter());
            tvChalengetitleSet.Bind(llSubStageTimeLineContainer).For(v => v.Visibility).To(vm => vm.IsTimeLineSubStagesContainerVisible).WithConversion(new BoolToGoneVisibilityConverter());
            tvChalengetitleSet.Bind(ivOpenCloseContainer).For(v => v.Visibility).To(vm => vm.IsTimeLineArrowVisible).WithConversion(new BoolToGoneVisibilityConverter());

            // Each phase row's visibility is bound to its start-date string;
            // OpenCloseTimeLineContainer applies the same blank check by hand for the Learn and
            // Experiment rows.
            tvChalengetitleSet.Bind(rlTimeLineLearnContainer).For(v => v.Visibility).To(vm => vm.ChallengePhasesDuration.LearnPhaseDurationStart).WithConversion(new StringToVisibilityConverter());
            tvChalengetitleSet.Bind(rlTimeLineIdeateContainer).For(v => v.Visibility).To(vm => vm.ChallengePhasesDuration.IdeatePhaseDurationStart).WithConversion(new StringToVisibilityConverter());
            tvChalengetitleSet.Bind(rlTimeLineVoteContainer).For(v => v.Visibility).To(vm => vm.ChallengePhasesDuration.VotePhaseDurationStart).WithConversion(new StringToVisibilityConverter());
            tvChalengetitleSet.Bind(rlTimeLineExperimentContainer).For(v => v.Visibility).To(vm => vm.ChallengePhasesDuration.ExperimentPhaseDurationStart).WithConversion(new StringToVisibilityConverter());
            tvChalengetitleSet.Bind(tvDescription).For(SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings.TextViewFormattedTextTargetBinding.PropertyName).To(vm => vm.Challenge.Description);
            tvChalengetitleSet.Bind(rvCategories).For(v => v.ItemsSource).To(vm => vm.Categories);
            // Avatar and name popup both take the creator's id from the challenge, while name,
            // image and job title come from separate view-model properties.
            tvChalengetitleSet.Bind(ivAvatar).For(v => v.ImagePath).To(vm => vm.CreatorAvatarUrl);
            tvChalengetitleSet.Bind(ivAvatar).For(v => v.UserId).To(vm => vm.Challenge.Creator.Id);
            tvChalengetitleSet.Bind(ivAvatar).For(v => v.FullName).To(vm => vm.CreatorFullName);
            tvChalengetitleSet.Bind(popup_createdby).To(vm => vm.CreatorFullName);
            tvChalengetitleSet.Bind(popup_createdby).For(v => v.UserId).To(vm => vm.Challenge.Creator.Id);
            tvChalengetitleSet.Bind(text_creator_fullname).For(v => v.Text).To(vm => vm.CreatorJobTitle);
            tvChalengetitleSet.Bind(tvAssignees).For(v => v.Text).To(vm => vm.AssignedUsers);
            // Each section's container visibility and its list's ItemsSource are bound to separate
            // properties, so a section can be hidden while its list still holds items.
            tvChalengetitleSet.Bind(vAssginees).For(v => v.Visibility).To(vm => vm.IsAssignedUsersVisible).WithConversion(new Core.Converters.InverseValueBooleanConverter()).WithConversion(new BoolToGoneVisibilityConverter());
            tvChalengetitleSet.Bind(rvResponsiblePeoples).For(v => v.ItemsSource).To(vm => vm.ResponsiblePeoples);
            tvChalengetitleSet.Bind(tvTeamsTitle).For(v => v.Text).To(vm => vm.Title_TeamCount);
            tvChalengetitleSet.Bind(vTeams).For(v => v.Visibility).To(vm => vm.IsTeamsVisible).WithConversion(new Core.Converters.InverseValueBooleanConverter()).WithConversion(new BoolToGoneVisibilityConverter());
            tvChalengetitleSet.Bind(rvTeams).For(v => v.ItemsSource).To(vm => vm.Teams);
            tvChalengetitleSet.Bind(vCriterias).For(v => v.Visibility).To(vm => vm.IsSuccessCriteriessVisible).WithConversion(new Core.Converters.InverseValueBooleanConverter()).WithConversion(new BoolToGoneVisibilityConverter());
            tvChalengetitleSet.Bind(rvSuccessCriterias).For(v => v.ItemsSource).To(vm => vm.VotingCriterias);
            tvChalengetitleSet.Bind(vAttachments).For(v => v.Visibility).To(vm => vm.IsAttachmentsVisible).WithConversion(new Core.Converters.InverseValueBooleanConverter()).WithConversion(new BoolToGoneVisibilityConverter());
            tvChalengetitleSet.Bind(tvAttachments).For(v => v.Text).To(vm => vm.Title_CountAttachments);
            tvChalengetitleSet.Bind(rvAttachments).For(v => v.ItemsSource).To(vm => vm.Attachments);
            tvChalengetitleSet.Bind(vAbout).For(v => v.Visibility).To(vm => vm.IsDescriptionVisible).WithConversion(new BoolToGoneVisibilityConverter());
            tvChalengetitleSet.Bind(vCategories).For(v => v.Visibility).To(vm => vm.IsCategoriesVisible).WithConversion(new Core.Converters.InverseValueBooleanConverter()).WithConversion(new BoolToGoneVisibilityConverter());
            // Apply activates every binding in the set; no value flows from the view model into
            // these views before this call.
            tvChalengetitleSet.Apply();
            #endregion

            // Subscribed after binding; every OpenFileMessage published while this view exists is
            // handled by OpenFile.
            this._tokenOpenAttachment = _messenger.Subscribe<OpenFileMessage>(OpenFile);

            // The expanded title is always white; the collapsed title is black on the White theme
            // and white on any other.
            collapseLayout.SetExpandedTitleColor(this.Resources.GetColor(Resource.Color.white));

			collapseLayout.SetCollapsedTitleTextColor((int)(ThemesDecorator.Instance().GetCurentTheme() == Themes.White ? Color.Black : Color.White));

            // The toolbar icon starts as ic_back, but Appbar_OffsetChanged replaces it with a copy
            // whose alpha follows the scroll.
            toolbar.SetNavigationIcon(Resource.Drawable.ic_back);
            toolbar.NavigationClick += BackButtonClick;

            // On the first view creation _isAppBarCollapsed is false and the bar opens expanded;
            // when the view is rebuilt from the back stack, it reopens collapsed if it was
            // scrolled when left, without animation.
            appbar.OffsetChanged += Appbar_OffsetChanged;
            appbar.SetExpanded(!_isAppBarCollapsed, false);

            (tvDescription as TextView).MovementMethod = LinkMovementMethod.Instance;
            infoView = this.AddInfoView();
            // The info view's snackbar action reruns the view model's Initialize, giving the user
            // a way to retry loading.
            infoView.OnSnackbarAction += async () =>
            {
                await ViewModel.Initialize();
            };

            return view;
        }

        /// <summary>
        /// On screens at most 540 pixels wide, gives the three start-date labels wrap-content size
        /// and a 100-pixel left margin; wider screens keep the layout's own parameters. One
        /// LayoutParams object is shared by all three labels, and the values are raw pixels, not
        /// dp. Example: a 480-pixel-wide display takes the branch, a 720-pixel one does not.
        /// </summary>
        private void SutupUIForSmallResolution()
        {
            var display = Context.Resources.DisplayMetrics;
            float screenWidth = display.WidthPixels;
            var ly = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
            ly.SetMargins(100, 0, 0, 0);
            if (screenWidth <= 540)
            {
                tvLearnStartDate.LayoutParameters = ly;
                tvIdeateStartDate.LayoutParameters = ly;
                tvExperimentStartDate.LayoutParameters = ly;
            }
        }
        /// <summary>
        /// Adds one SubStageTemplate row per Vote stage of the challenge header, sorted by the
        /// stage's Order. Numbering starts at 1 only when there are several rounds: three vote
        /// stages give rows 1, 2 and 3, a single stage gets 0, and none adds nothing. Rows are
        /// appended to the container, so a second call on the same view would duplicate them.
        /// </summary>
        private void SetupMultipleVoteRounds()
        {
            var voteRounds = ViewModel.ChallengeHeader.Stages.Where(ctm => ctm.Phase == DTO.ChallengePhases.Vote).OrderBy(vr => vr.Order).ToList();
            int count = voteRounds.Count;
            for (int i = 0; i < voteRounds.Count; i++)
            {
                var voteRound = new SubStageTemplate(Context)
                {
                    Order = voteRounds.Count > 1 ? i + 1 : 0,
                    SubStage = voteRounds[i]
                };
                rlTimeLineVoteContainer.AddView(voteRound);
            }
        }

        /// <summary>
        /// Turns the app bar's vertical offset into the back icon's alpha. Offset 0 (fully
        /// expanded) gives alpha 0, -100 gives 100, and anything past -255 is clamped to 255, so
        /// the toolbar back icon fades in as the header collapses. A drawable is fetched from
        /// resources on each call and assigned to the toolbar.
        /// </summary>
        void Appbar_OffsetChanged(object sender, AppBarLayout.OffsetChangedEventArgs e)
        {
            int pareteTop = Math.Abs(e.VerticalOffset);
            // Any scroll away from fully expanded counts as collapsed for the restore done in
            // OnCreateView.
            _isAppBarCollapsed = pareteTop != 0;

            var drawable = ContextCompat.GetDrawable(Activity, Resource.Drawable.ic_back);
            drawable.SetAlpha(pareteTop > 255 ? 255 : pareteTop);
            toolbar.NavigationIcon = drawable;
        }

        /// <summary>
        /// Runs after OnCreateView, so ConfigureViews folds the timeline whose flag was set to true
        /// there; the done button is looked up through View, which is now the layout returned by
        /// OnCreateView.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ConfigureViews();

            Button btn = View.FindViewById<Button>(Resource.Id.btn_actionOnDone);
            btn.SetOnClickListener(this);
        }

        /// <summary>
        /// Handles the done button; like the toolbar back arrow, it runs BackCommand, and nothing
        /// happens if the view model is null.
        /// </summary>
        public void OnClick(View v)
        {
            ViewModel?.BackCommand.Execute(null);
        }

        /// <summary>
        /// Each call toggles the timeline, so calling it again outside OnViewCreated would reopen a
        /// folded timeline instead of resetting it.
        /// </summary>
        public void ConfigureViews()
        {
            OpenCloseTimeLineContainer();
        }

        private void IvOpenCloseContainer_Click(object sender, EventArgs e)
        {
            OpenCloseTimeLineContainer();
        }

        /// <summary>
        /// Flips IsTimeLinesOpened and shows or hides the timeline rows to match, then picks the
        /// arrow image by theme: aw_active or aw when open, aw_inactive or aw_black when folded,
        /// with the first of each pair on the White theme. Ideate, Vote and sub-stage containers
        /// are always switched, whereas Learn and Experiment rows change only when their start
        /// string is not blank, leaving empty phases as their bindings set them. It reads
        /// ViewModel.ChallengePhasesDuration, so that object must exist first.
        /// </summary>
        private void OpenCloseTimeLineContainer()
        {
            IsTimeLinesOpened = !IsTimeLinesOpened;
            if (IsTimeLinesOpened)
            {
                llSubStageTimeLineContainer.Visibility = ViewStates.Visible;
                if (!string.IsNullOrWhiteSpace(ViewModel.ChallengePhasesDuration.LearnPhaseDurationStart)) { rlTimeLineLearnContainer.Visibility = ViewStates.Visible; }
                rlTimeLineIdeateContainer.Visibility = ViewStates.Visible;
                rlTimeLineVoteContainer.Visibility = ViewStates.Visible;
                if (!string.IsNullOrWhiteSpace(ViewModel.ChallengePhasesDuration.ExperimentPhaseDurationStart)) { rlTimeLineExperimentContainer.Visibility = ViewStates.Visible; }
                if (ThemesDecorator.Instance().GetCurentTheme() == Themes.White) ivOpenCloseContainer.SetImageResource(Resource.Drawable.aw_active);
                else ivOpenCloseContainer.SetImageResource(Resource.Drawable.aw);
            }
            else
            {
                llSubStageTimeLineContainer.Visibility = ViewStates.Gone;
                if (!string.IsNullOrWhiteSpace(ViewModel.ChallengePhasesDuration.LearnPhaseDurationStart)) { rlTimeLineLearnContainer.Visibility = ViewStates.Gone; }
                rlTimeLineIdeateContainer.Visibility = ViewStates.Gone;
                rlTimeLineVoteContainer.Visibility = ViewStates.Gone;
                if (!string.IsNullOrWhiteSpace(ViewModel.ChallengePhasesDuration.ExperimentPhaseDurationStart)) { rlTimeLineExperimentContainer.Visibility = ViewStates.Gone; }
                if (ThemesDecorator.Instance().GetCurentTheme() == Themes.White) ivOpenCloseContainer.SetImageResource(Resource.Drawable.aw_inactive);
                else ivOpenCloseContainer.SetImageResource(Resource.Drawable.aw_black);
            }
        }

        /// <summary>
        /// Releases what OnCreateView attached (the messenger token, the app bar offset handler and
        /// the arrow click handler), so a rebuilt view does not receive the same events twice.
        /// </summary>
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            this._messenger.Unsubscribe<OpenFileMessage>(this._tokenOpenAttachment);
            appbar.OffsetChanged -= Appbar_OffsetChanged;
            ivOpenCloseContainer.Click -= IvOpenCloseContainer_Click;
        }

        /// <summary>
        /// Opens the file path carried by the message, with the hosting activity as the Android
        /// context.
        /// </summary>
        private void OpenFile(OpenFileMessage message)
        {
            SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc.FileOpener.OpenFile(message.FilePath, base.Activity);
        }

        /// <summary>
        /// Toolbar navigation handler attached in OnCreateView; it runs the same BackCommand as the
        /// done button.
        /// </summary>
        private void BackButtonClick(object sender, AndroidX.AppCompat.Widget.Toolbar.NavigationClickEventArgs e)
        {
            ViewModel?.BackCommand.Execute(null);
        }
    }
}
