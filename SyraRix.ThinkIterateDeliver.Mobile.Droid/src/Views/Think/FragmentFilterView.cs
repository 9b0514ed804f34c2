/*
 * Presents an MvvmCross fragment where the user picks a sort order and several groups of project
 * filters, and keeps those controls in step with a FilterViewModel. OnCreateView inflates the
 * layout, looks up the widgets and makes each option row click its checkbox. It binds every
 * checkbox click to a view model command whose CommandParameter names the option, so user input
 * flows from view to view model. The reverse direction runs through the view model's OnFiltersSet
 * event, which hands a FiltersTransferModel to SetAllFilters; that method re-checks the boxes
 * without raising clicks. Collapse flags flow from the view model into properties that show or
 * hide each section, a theme check picks one of two colour schemes, and the event subscription
 * made in OnCreateView is removed in OnDestroyView.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Widget;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.App;
using Android.Content.PM;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.SuccessCritera;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Filters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using Android.Graphics;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Theme = SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme.ThemesDecorator;
using FFImageLoading.Cross;
using Android.Content.Res;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think
{
    /// <summary>
    /// Fragment typed to FilterViewModel. OnCreateView reads ViewModel directly to subscribe to its
    /// event and to build the binding set, so the view model must already be attached when the view
    /// is created.
    /// </summary>
    [Android.Runtime.Register("FragmentFilterView")]
    [Activity(Label = "FragmentFilterView", ResizeableActivity = false, LaunchMode = LaunchMode.SingleTop)]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true, AddToBackStack = true, EnterAnimation = Resource.Animation.left_in,
        ExitAnimation = Resource.Animation.left_out)]
    public class FragmentFilterView : MvxFragment<FilterViewModel>
    {
        private List<Button> sortButtons;
        private List<Button> filterButtons;
        private List<Button> stateFilterButtons;

        private CheckBox cbAllChallenges;
        private CheckBox cbImCreated;
        private CheckBox cbImResponsible;
        private CheckBox cbImContributor;
        private CheckBox cbInsidePeople;
        private CheckBox cbOutsidePeople;

        private LinearLayout llFilterCategoryContainer;
        /// <summary>
        /// Row containers of the four related-to-me options. They are fields because each is both a
        /// click source that forwards to its checkbox and a binding target whose Hidden property
        /// the view model controls.
        /// </summary>
        private LinearLayout llMeCreatedContainer;
        private LinearLayout llMeResponsibleContainer;
        private LinearLayout llMeParticipateContainer;
        private LinearLayout llMeCanJoinContainer;

        /// <summary>
        /// Checkboxes for every filter option. Each one's click drives a view model command, and
        /// SetAllFilters checks or clears it when the view model pushes a FiltersTransferModel.
        /// </summary>
        private CheckBox cbIdeation;
        private CheckBox cbHackathon;
        private CheckBox cbIdeaBank;
        private CheckBox cbProblemFraming;
        private CheckBox cbBrainstorming;
        private CheckBox cbOpenChallenge;
        private CheckBox cbLearn;
        private CheckBox cbIdeate;
        private CheckBox cbVote;
        private CheckBox cbExperiment;
        private CheckBox cbActive;
        private CheckBox cbUrgent;
        private CheckBox cbOnHold;
        private CheckBox cbClosed;
        private CheckBox cbInternal;
        private CheckBox cbExternal;
        private CheckBox cbPrivate;
        private CheckBox cbMeCreated;
        private CheckBox cbMeResponsible;
        private CheckBox cbMeParticipate;
        private CheckBox cbMeCanJoin;

        /// <summary>
        /// Sort-order choices. A click on either sends the matching OrderBySearchState to the view
        /// model, and SetAllFilters checks one of them when filters are restored.
        /// </summary>
        private RadioButton rbRecentFilter;
        private RadioButton rbPopularFilter;
        /// <summary>
        /// Category-group list fed by the CategoryGroups binding; its adapter is refreshed at the
        /// end of SetAllFilters.
        /// </summary>
        private MvvmCross.DroidX.RecyclerView.MvxRecyclerView rvCategoriesFilter;
        /// <summary>
        /// Created in OnCreateView only when the layout contains the category list, using this
        /// fragment's binding context and the hosting activity as ParentContext.
        /// </summary>
        private MvxFiltersCategotyGroupsAdapter cCategoriesAdapter;
        /// <summary>
        /// Resolved from the MvvmCross IoC container each time the view is created.
        /// </summary>
        private ISettings _settings;
        /// <summary>
        /// Sort choices and section bodies that the collapse setters show or hide. They are
        /// assigned in OnCreateView before the binding set is applied, because applying it pushes
        /// the current collapse flags into those setters straight away.
        /// </summary>
        private RelativeLayout rlRadioButtonGroup;
        private RelativeLayout rlFilterByTypeInnerContainer;
        private RelativeLayout rlFilterByStageInnerContainer;
        private RelativeLayout rlFilterByStatusInnerContainer;
        private RelativeLayout rlFilterByAccessInnerContainer;
        private RelativeLayout rlFilterByRelatedInnerContainer;

        private LinearLayout llFilterByTypeContainer;
        private LinearLayout llFilterByStageContainer;
        private LinearLayout llFilterByStatusContainer;
        private LinearLayout llFilterByAccessContainer;
        private LinearLayout llFilterByRelatedContainer;

        /// <summary>
        /// Scrolling body whose background colour is set per theme at the end of OnCreateView.
        /// </summary>
        private ScrollView svMainBody;

        /// <summary>
        /// Divider lines between sections, recoloured per theme; the header separator is also shown
        /// in the app theme and removed in the other.
        /// </summary>
        private View vSeparatorFilterSorting;
        private View vFilterByTypeContainer;
        private View vFilterByStageContainer;
        private View vFilterByStatusContainer;
        private View vFilterByAccessContainer;
        private View vFilterByRelatedContainer;
        private View llHeaderSeparator;

        /// <summary>
        /// Bound one-way from the view model's IsSortByCollapsed. True sets the sort choices to
        /// Gone, which removes them from layout so the section takes no space; false makes them
        /// visible again.
        /// </summary>
        public bool IsSortByCollapsed
        {
            get { return _isSortByCollapsed; }
            set
            {
                _isSortByCollapsed = value;
                // The backing field is written first, so the getter reports the requested state
                // even though only the view's visibility changes here.
                if (value)
                {
                    rlRadioButtonGroup.Visibility = ViewStates.Gone;
                }
                else
                {
                    rlRadioButtonGroup.Visibility = ViewStates.Visible;
                }
            }
        }
        /// <summary>
        /// Collapses or expands the project-type section in the same way, driven by the view
        /// model's IsSortByTypeCollapsed.
        /// </summary>
        public bool IsSortByTypeCollapsed
        {
            get { return _isSortByTypeCollapsed; }
            set
            {

                _isSortByTypeCollapsed = value;
                if (value)
                {
                    rlFilterByTypeInnerContainer.Visibility = ViewStates.Gone;
                }
                else
                {
                    rlFilterByTypeInnerContainer.Visibility = ViewStates.Visible;
                }
            }
        }
        /// <summary>
        /// Collapses or expands the stage section, driven by the view model's
        /// IsSortByStageCollapsed.
        /// </summary>
        public bool IsSortByStageCollapsed
        {
            get { return _isSortByStageCollapsed; }
            set
            {

                _isSortByStageCollapsed = value;
                if (value)
                {
                    rlFilterByStageInnerContainer.Visibility = ViewStates.Gone;
                }
                else
                {
                    rlFilterByStageInnerContainer.Visibility = ViewStates.Visible;
                }
            }
        }
        /// <summary>
        /// Collapses or expands the status section, driven by the view model's
        /// IsSortByStatusCollapsed.
        /// </summary>
        public bool IsSortByStatusCollapsed
        {
            get { return _isSortByStatusCollapsed; }
            set
            {

                _isSortByStatusCollapsed = value;
                if (value)
                {
                    rlFilterByStatusInnerContainer.Visibility = ViewStates.Gone;
                }
                else
                {
                    rlFilterByStatusInnerContainer.Visibility = ViewStates.Visible;
                }
            }
        }
        /// <summary>
        /// Collapses or expands the access section, driven by the view model's
        /// IsSortByAccessCollapsed.
        /// </summary>
        public bool IsSortByAccessCollapsed
        {
            get { return _isSortByAccessCollapsed; }
            set
            {

                _isSortByAccessCollapsed = value;
                if (value)
                {
                    rlFilterByAccessInnerContainer.Visibility = ViewStates.Gone;
                }
                else
                {
                    rlFilterByAccessInnerContainer.Visibility = ViewStates.Visible;
                }
            }
        }
        /// <summary>
        /// Collapses or expands the related-to-me section, driven by the view model's
        /// IsSortByRelatedCollapsed.
        /// </summary>
        public bool IsSortByRelatedCollapsed
        {
            get { return _isSortByRelatedCollapsed; }
            set
            {

                _isSortByRelatedCollapsed = value;
                if (value)
                {
                    rlFilterByRelatedInnerContainer.Visibility = ViewStates.Gone;
                }
                else
                {
                    rlFilterByRelatedInnerContainer.Visibility = ViewStates.Visible;
                }
            }
        }
        /// <summary>
        /// Backing fields for the collapse properties; each holds the last value the binding pushed
        /// in.
        /// </summary>
        private bool _isSortByCollapsed;
        private bool _isSortByTypeCollapsed;
        private bool _isSortByStageCollapsed;
        private bool _isSortByStatusCollapsed;
        private bool _isSortByAccessCollapsed;
        private bool _isSortByRelatedCollapsed;

        /// <summary>
        /// Builds the view in a fixed order: apply the theme, inflate the bound layout, find
        /// widgets, wire row clicks, subscribe to OnFiltersSet, create and apply the bindings, then
        /// colour widgets for the current theme. Every id looked up here must exist in
        /// fragment_filters_view; only the category list is checked for null before use.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Runs before inflation, so whatever it changes on the host activity is already in
            // place when the layout is inflated.
            Theme.ThemesDecorator.Instance().SetAppTheme(Activity);
            _settings = Mvx.IoCProvider.Resolve<ISettings>();
            // The base result is not used. The returned view comes from BindingInflate, which
            // inflates the layout and attaches any MvvmCross bindings declared in its XML to this
            // fragment's binding context. Passing null as the root leaves attaching the view to
            // the fragment machinery.
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_filters_view, null);
            var btnClose = view.FindViewById<ImageButton>(Resource.Id.btnClose);
            svMainBody = view.FindViewById<ScrollView>(Resource.Id.sv_Body);
            llHeaderSeparator = view.FindViewById<View>(Resource.Id.llSeparator);
            vSeparatorFilterSorting = view.FindViewById<View>(Resource.Id.vSeparatorFilterSorting);
            vFilterByTypeContainer = view.FindViewById<View>(Resource.Id.vFilterByTypeContainer);
            vFilterByStageContainer = view.FindViewById<View>(Resource.Id.vFilterByStageContainer);
            vFilterByStatusContainer = view.FindViewById<View>(Resource.Id.vFilterByStatusContainer);
            vFilterByAccessContainer = view.FindViewById<View>(Resource.Id.vFilterByAccessContainer);
            vFilterByRelatedContainer = view.FindViewById<View>(Resource.Id.vFilterByRelatedContainer);
            var tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
            var tvFilterByStatus = view.FindViewById<TextView>(Resource.Id.tvFilterByStatus);
            var tvFilterByStage = view.FindViewById<TextView>(Resource.Id.tvFilterByStage);
            var tvFilterByAccess = view.FindViewById<TextView>(Resource.Id.tvFilterByAccess);
            var tvFilterByRelated = view.FindViewById<TextView>(Resource.Id.tvFilterByRelated);
            var tvFilterByProjectsType = view.FindViewById<TextView>(Resource.Id.tvFilterByProjectsType);
            var ivReset = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivReset);
            var rlReset = view.FindViewById<RelativeLayout>(Resource.Id.rlReset);

            // Each collapsible section has three parts: a header container that is tapped, an
            // arrow icon whose image path the view model supplies, and an inner container that the
            // matching collapse property hides.
            var ivArrowIconSortBy = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivArrowIconSortBy);
            var rlSortByContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlSortByContainer);
            rlRadioButtonGroup = view.FindViewById<RelativeLayout>(Resource.Id.rlRadioButtonGroup);

            var ivArrowIconSortType = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivArrowIconSortType);
            var rlSortByTypeContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlSortByTypeContainer);
            llFilterByTypeContainer = view.FindViewById<LinearLayout>(Resource.Id.llFilterByTypeContainer);
            rlFilterByTypeInnerContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlFilterByTypeInnerContainer);

            var ivArrowIconSortStage = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivArrowIconSortStage);
            var rlSortByStageContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlSortByStageContainer);
            llFilterByStageContainer = view.FindViewById<LinearLayout>(Resource.Id.llFilterByStageContainer);
            rlFilterByStageInnerContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlFilterByStageInnerContainer);

            var ivArrowIconSortStatus = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivArrowIconSortStatus);
            var rlSortByStatusContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlSortByStatusContainer);
            llFilterByStatusContainer = view.FindViewById<LinearLayout>(Resource.Id.llFilterByStatusContainer);
            rlFilterByStatusInnerContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlFilterByStatusInnerContainer);

            var ivArrowIconSortAccess = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivArrowIconSortAccess);
            var rlSortByAccessContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlSortByAccessContainer);
            llFilterByAccessContainer = view.FindViewById<LinearLayout>(Resource.Id.llFilterByAccessContainer);
            rlFilterByAccessInnerContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlFilterByAccessInnerContainer);

            var ivArrowIconSortRelated = view.FindViewById<MvxSvgCachedImageView>(Resource.Id.ivArrowIconSortRelated);
            var rlSortByRelatedContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlSortByRelatedContainer);
            llFilterByRelatedContainer = view.FindViewById<LinearLayout>(Resource.Id.llFilterByRelatedContainer);
            rlFilterByRelatedInnerContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlFilterByRelatedInnerContainer);


            // Count labels for every filter option. Their text is bound to view model count
            // properties below, and their colour is set per theme.
            var tvIdeationProjectCount = view.FindViewById<TextView>(Resource.Id.tv_IdeationFilterCount);
            var tvHackathonProjectCount = view.FindViewById<TextView>(Resource.Id.tv_HackathonFilterCount);
            var tvIdeabankProjectCount = view.FindViewById<TextView>(Resource.Id.tv_IdeabankFilterCount);
            var tvProblemFramingProjectCount = view.FindViewById<TextView>(Resource.Id.tv_ProblemFramingFilterCount);
            var tvBrainstormingProjectCount = view.FindViewById<TextView>(Resource.Id.tv_BrainstormingFilterCount);
            var tvOpenChallengeProjectCount = view.FindViewById<TextView>(Resource.Id.tv_OpenChallengeFilterCount);
            var tvLearnProjectsCount = view.FindViewById<TextView>(Resource.Id.tv_LearnFilterCount);
            var tvIdeateProjectsCount = view.FindViewById<TextView>(Resource.Id.tv_IdeateFilterCount);
            var tvVoteProjectsCount = view.FindViewById<TextView>(Resource.Id.tv_VoteFilterCount);
            var tvExperimentProjectsCount = view.FindViewById<TextView>(Resource.Id.tv_ExperimentFilterCount);
            var tvActiveProjectsCount = view.FindViewById<TextView>(Resource.Id.tv_ActiveFilterCount);
            var tvUrgentProjectsCount = view.FindViewById<TextView>(Resource.Id.tv_UrgentFilterCount);
            var tvOnHoldProjectsCount = view.FindViewById<TextView>(Resource.Id.tv_OnHoldFilterCount);
            var tvClosedProjectsCount = view.FindViewById<TextView>(Resource.Id.tv_ClosedFilterCount);
            var tvInternalProjectsCount = view.FindViewById<TextView>(Resource.Id.tv_InternalFilterCount);
            var tvExternalProjectsCount = view.FindViewById<TextView>(Resource.Id.tv_ExternalFilterCount);
            var tvPrivateProjectsCount = view.FindViewById<TextView>(Resource.Id.tv_PrivateFilterCount);
            // Stage titles come from the view model rather than the layout, through the LearnTitle
            // to ExperimentTitle bindings.
            var tvLearnProjectsText = view.FindViewById<TextView>(Resource.Id.tv_LearnTitle);
            var tvIdeateProjectsText = view.FindViewById<TextView>(Resource.Id.tv_IdeateTitle);
            var tvVoteProjectsText = view.FindViewById<TextView>(Resource.Id.tv_VoteTitle);
            var tvExperimentProjectsText = view.FindViewById<TextView>(Resource.Id.tv_ExperimentTitle);

            // Label of the can-join row, bound to CanJoinOrUnrilatedText so the view model chooses
            // its wording.
            var llCanJoinText = view.FindViewById<TextView>(Resource.Id.tv_CanJpin);

            rvCategoriesFilter = view.FindViewById<MvvmCross.DroidX.RecyclerView.MvxRecyclerView>(Resource.Id.rv_CategoriesFilter);
            // The category list is optional here; when the layout lacks it, no layout manager or
            // adapter is set up.
            if (rvCategoriesFilter != null)
            {
                // HasFixedSize tells RecyclerView that adapter content changes do not alter the
                // list's own size, so it can skip re-measuring the list itself when items change.
                rvCategoriesFilter.HasFixedSize = true;
                var linearLayoutManager = new LinearLayoutManager(Activity);
                // The adapter needs the Android binding context to inflate bound item layouts,
                // hence the cast. ParentContext hands it the hosting activity.
                cCategoriesAdapter = new MvxFiltersCategotyGroupsAdapter((IMvxAndroidBindingContext)BindingContext)
                {
                    ParentContext = Activity
                };
                rvCategoriesFilter.SetLayoutManager(linearLayoutManager);
                rvCategoriesFilter.Adapter = cCategoriesAdapter;
            }

            cbIdeation = view.FindViewById<CheckBox>(Resource.Id.cbIdeation);
            cbHackathon = view.FindViewById<CheckBox>(Resource.Id.cbHackathon);
            cbIdeaBank = view.FindViewById<CheckBox>(Resource.Id.cbIdeaBank);
            cbProblemFraming = view.FindViewById<CheckBox>(Resource.Id.cbProblemFraming);
            cbBrainstorming = view.FindViewById<CheckBox>(Resource.Id.cbBrainstorming);
            cbOpenChallenge = view.FindViewById<CheckBox>(Resource.Id.cbOpenChallenge);

            var llIdeationBtn = view.FindViewById<LinearLayout>(Resource.Id.llIdeationBtn);
            var llHackathonBtn = view.FindViewById<LinearLayout>(Resource.Id.llHackathonBtn);
            var llIdeaBankBtn = view.FindViewById<LinearLayout>(Resource.Id.llIdeaBankBtn);
            var llProblemFramingBtn = view.FindViewById<LinearLayout>(Resource.Id.llProblemFramingBtn);
            var llBrainstormingBtn = view.FindViewById<LinearLayout>(Resource.Id.llBrainstormingBtn);
            var llOpenChallengeBtn = view.FindViewById<LinearLayout>(Resource.Id.llOpenChallengeBtn);

            // Each option is a row that contains a checkbox. Tapping anywhere on the row is
            // forwarded to the checkbox, so the whole row acts as the tap target and ends in the
            // same command as tapping the box.
            llIdeationBtn.Click += LlIdeation_Click;
            llHackathonBtn.Click += LlHackathon_Click;
            llIdeaBankBtn.Click += LlIdeaBank_Click;
            llProblemFramingBtn.Click += LlProblemFraming_Click;
            llBrainstormingBtn.Click += LlBrainstorming_Click;
            llOpenChallengeBtn.Click += LlOpenChallenge_Click;

            cbLearn = view.FindViewById<CheckBox>(Resource.Id.cbLearn);
            cbIdeate = view.FindViewById<CheckBox>(Resource.Id.cbIdeate);
            cbVote = view.FindViewById<CheckBox>(Resource.Id.cbVote);
            cbExperiment = view.FindViewById<CheckBox>(Resource.Id.cbExperiment);

            var llLearnBtn = view.FindViewById<LinearLayout>(Resource.Id.llLearnBtn);
            var llIdeateBtn = view.FindViewById<LinearLayout>(Resource.Id.llIdeateBtn);
            var llVoteBtn = view.FindViewById<LinearLayout>(Resource.Id.llVoteBtn);
            var llExperimentBtn = view.FindViewById<LinearLayout>(Resource.Id.llExperimentBtn);

            // Stage rows forward their taps to the stage checkboxes in the same way.
            llLearnBtn.Click += LlLearn_Click;
            llIdeateBtn.Click += LlIdeate_Click;
            llVoteBtn.Click += LlVote_Click;
            llExperimentBtn.Click += LlExperiment_Click;

            cbActive = view.FindViewById<CheckBox>(Resource.Id.cbActive);
            cbUrgent = view.FindViewById<CheckBox>(Resource.Id.cbUrgent);
            cbOnHold = view.FindViewById<CheckBox>(Resource.Id.cbOnHold);
            cbClosed = view.FindViewById<CheckBox>(Resource.Id.cbClosed);

            var llActiveProjects = view.FindViewById<LinearLayout>(Resource.Id.llActiveBtn);
            var llUrgentProjects = view.FindViewById<LinearLayout>(Resource.Id.llUrgentBtn);
            var llOnHoldProjects = view.FindViewById<LinearLayout>(Resource.Id.llOnHoldBtn);
            var llClosedProjects = view.FindViewById<LinearLayout>(Resource.Id.llClosedBtn);

            // Status rows forward their taps to the status checkboxes.
            llActiveProjects.Click += LlActive_Click;
            llUrgentProjects.Click += LlUrgent_Click;
            llOnHoldProjects.Click += LlOnHold_Click;
            llClosedProjects.Click += LlClosed_Click;

            cbInternal = view.FindViewById<CheckBox>(Resource.Id.cbInternal);
            cbExternal = view.FindViewById<CheckBox>(Resource.Id.cbExternal);
            cbPrivate = view.FindViewById<CheckBox>(Resource.Id.cbPrivate);

            llMeCreatedContainer = view.FindViewById<LinearLayout>(Resource.Id.llMeCreatedBtn);
            llMeResponsibleContainer = view.FindViewById<LinearLayout>(Resource.Id.llMeResponsibleBtn);
            llMeParticipateContainer = view.FindViewById<LinearLayout>(Resource.Id.llMeParticipateBtn);
            llMeCanJoinContainer = view.FindViewById<LinearLayout>(Resource.Id.llMeCanJoinBtn);

            var llInternalProjects = view.FindViewById<LinearLayout>(Resource.Id.llInternalBtn);
            var llExternalProjects = view.FindViewById<LinearLayout>(Resource.Id.llExternalBtn);
            var llPrivateProjects = view.FindViewById<LinearLayout>(Resource.Id.llPrivateBtn);

            // Access rows forward their taps to the access checkboxes.
            llInternalProjects.Click += LlInternal_Click;
            llExternalProjects.Click += LlExternal_Click;
            llPrivateProjects.Click += LlPrivate_Click;

            // Related-to-me rows forward their taps to their checkboxes. These containers are also
            // hidden or shown by the view model through the Hidden bindings below.
            llMeCreatedContainer.Click += LlMeCreatedContainer_Click;
            llMeResponsibleContainer.Click += LlMeResponsibleContainer_Click;
            llMeParticipateContainer.Click += LlMeParticipateContainer_Click;
            llMeCanJoinContainer.Click += LlMeCanJoinContainer_Click;

            cbMeCreated = view.FindViewById<CheckBox>(Resource.Id.cbMeCreated);
            cbMeResponsible = view.FindViewById<CheckBox>(Resource.Id.cbMeResponsible);
            cbMeParticipate = view.FindViewById<CheckBox>(Resource.Id.cbMeParticipate);
            cbMeCanJoin = view.FindViewById<CheckBox>(Resource.Id.cbMeCanJoin);

            rbRecentFilter = view.FindViewById<RadioButton>(Resource.Id.rbRecentFilter);
            rbPopularFilter = view.FindViewById<RadioButton>(Resource.Id.rbPopularFilter);

            var btnComplete = view.FindViewById<Button>(Resource.Id.btnComplete);

            // Subscribed only after every checkbox and radio field above has been assigned,
            // because SetAllFilters writes to all of them. The matching unsubscribe is in
            // OnDestroyView, so each created view adds exactly one handler.
            ViewModel.OnFiltersSet += SetAllFilters;


            // All bindings below are collected in one set and become active together when Apply is
            // called.
            var set = this.CreateBindingSet<FragmentFilterView, FilterViewModel>();

            // Without For, the button binds its default target, its click, to the Complete
            // command.
            set.Bind(btnComplete).To(vm => vm.Complete);
            set.Bind(btnClose).For(nameof(btnClose.Click)).To(vm => vm.Close);

            // Tapping the reset area runs ResetAllFiltersCommand; the reset icon's image path
            // comes from the view model.
            set.Bind(rlReset).For(nameof(rlReset.Click)).To(vm => vm.ResetAllFiltersCommand);
            set.Bind(ivReset).For(v => v.ImagePath).To(vm => vm.ResetIconImage);

            // The header click only runs the view model command. The section's visibility changes
            // here only when the view model updates the IsSortByCollapsed flag bound below, and
            // the arrow follows ArrowIconSortBy.
            set.Bind(rlSortByContainer).For(nameof(rlSortByContainer.Click)).To(vm => vm.ShowHideSortByCommand);
            set.Bind(ivArrowIconSortBy).For(v => v.ImagePath).To(vm => vm.ArrowIconSortBy);

            // Binding to a property of the fragment itself routes the view model flag into the
            // setter above, which hides or shows the sort choices.
            set.Bind(this).For(v => v.IsSortByCollapsed).To(vm => vm.IsSortByCollapsed);

            // The type, stage, status, access and related sections repeat the same triple: header
            // click to ShowHide command, collapse flag to this fragment's property, and arrow
            // image from the view model.
            set.Bind(rlSortByTypeContainer).For(nameof(rlSortByTypeContainer.Click)).To(vm => vm.ShowHideSortByTypeCommand);
            set.Bind(this).For(v => v.IsSortByTypeCollapsed).To(vm => vm.IsSortByTypeCollapsed);
            set.Bind(ivArrowIconSortType).For(v => v.ImagePath).To(vm => vm.ArrowIconSortType);

            set.Bind(rlSortByStageContainer).For(nameof(rlSortByStageContainer.Click)).To(vm => vm.ShowHideSortByStageCommand);
            set.Bind(this).For(v => v.IsSortByStageCollapsed).To(vm => vm.IsSortByStageCollapsed);
            set.Bind(ivArrowIconSortStage).For(v => v.ImagePath).To(vm => vm.ArrowIconSortStage);

            set.Bind(rlSortByStatusContainer).For(nameof(rlSortByStatusContainer.Click)).To(vm => vm.ShowHideSortByStatusCommand);
            set.Bind(this).For(v => v.IsSortByStatusCollapsed).To(vm => vm.IsSortByStatusCollapsed);
            set.Bind(ivArrowIconSortStatus).For(v => v.ImagePath).To(vm => vm.ArrowIconSortStatus);

            set.Bind(rlSortByAccessContainer).For(nameof(rlSortByAccessContainer.Click)).To(vm => vm.ShowHideSortByAccessCommand);
            set.Bind(this).For(v => v.IsSortByAccessCollapsed).To(vm => vm.IsSortByAccessCollapsed);
            set.Bind(ivArrowIconSortAccess).For(v => v.ImagePath).To(vm => vm.ArrowIconSortAccess);

            set.Bind(rlSortByRelatedContainer).For(nameof(rlSortByRelatedContainer.Click)).To(vm => vm.ShowHideSortByRelatedCommand);
            set.Bind(this).For(v => v.IsSortByRelatedCollapsed).To(vm => vm.IsSortByRelatedCollapsed);
            set.Bind(ivArrowIconSortRelated).For(v => v.ImagePath).To(vm => vm.ArrowIconSortRelated);


            // Count and title texts are one-way bindings, so the labels show the view model's
            // values as they change.
            set.Bind(tvIdeationProjectCount).To(vm => vm.IdeationProjectsCount);
            set.Bind(tvHackathonProjectCount).To(vm => vm.HackathonCount);
            set.Bind(tvIdeabankProjectCount).To(vm => vm.IdeabankCount);
            set.Bind(tvProblemFramingProjectCount).To(vm => vm.ProblemframingCount);
            set.Bind(tvBrainstormingProjectCount).To(vm => vm.BrainstormingCount);
            set.Bind(tvOpenChallengeProjectCount).To(vm => vm.OpenchallengeCount);
            set.Bind(tvLearnProjectsCount).To(vm => vm.LearnCount);
            set.Bind(tvIdeateProjectsCount).To(vm => vm.IdeateCount);
            set.Bind(tvVoteProjectsCount).To(vm => vm.VoteCount);
            set.Bind(tvExperimentProjectsCount).To(vm => vm.ExperimentCount);
            set.Bind(tvActiveProjectsCount).To(vm => vm.ActiveCount);
            set.Bind(tvUrgentProjectsCount).To(vm => vm.UrgentCount);
            set.Bind(tvOnHoldProjectsCount).To(vm => vm.OnHoldCount);
            set.Bind(tvClosedProjectsCount).To(vm => vm.ClosedCount);
            set.Bind(tvInternalProjectsCount).To(vm => vm.InternalCount);
            set.Bind(tvExternalProjectsCount).To(vm => vm.ExternalCount);
            set.Bind(tvPrivateProjectsCount).To(vm => vm.PrivateCount);
            set.Bind(tvLearnProjectsText).To(vm => vm.LearnTitle);
            set.Bind(tvIdeateProjectsText).To(vm => vm.IdeateTitle);
            set.Bind(tvVoteProjectsText).To(vm => vm.VoteTitle);
            set.Bind(tvExperimentProjectsText).To(vm => vm.ExperimentTitle);
            set.Bind(llCanJoinText).To(vm => vm.CanJoinOrUnrilatedText);

            // All flow-type checkboxes share one command, and the ProjectFlowType passed as
            // CommandParameter tells it which option was clicked. By the time the command runs,
            // the click has already toggled the box.
            set.Bind(cbIdeation).For(nameof(cbIdeation.Click)).To(vm => vm.SetProjectFlowTypeFilter).CommandParameter(ProjectFlowType.Ideation);
            set.Bind(cbHackathon).For(nameof(cbHackathon.Click)).To(vm => vm.SetProjectFlowTypeFilter).CommandParameter(ProjectFlowType.Hackathon);
            set.Bind(cbIdeaBank).For(nameof(cbIdeaBank.Click)).To(vm => vm.SetProjectFlowTypeFilter).CommandParameter(ProjectFlowType.IdeaBank);
            set.Bind(cbProblemFraming).For(nameof(cbProblemFraming.Click)).To(vm => vm.SetProjectFlowTypeFilter).CommandParameter(ProjectFlowType.ProblemFraming);
            set.Bind(cbBrainstorming).For(nameof(cbBrainstorming.Click)).To(vm => vm.SetProjectFlowTypeFilter).CommandParameter(ProjectFlowType.Brainstorming);
            set.Bind(cbOpenChallenge).For(nameof(cbOpenChallenge.Click)).To(vm => vm.SetProjectFlowTypeFilter).CommandParameter(ProjectFlowType.OpenChallenge);

            // Stages are identified by the plain integers 1 to 4, Learn through Experiment.
            // SetAllFilters maps the same numbers back to these boxes, so the two places must
            // change together.
            set.Bind(cbLearn).For(nameof(cbLearn.Click)).To(vm => vm.SetProjectStageFilter).CommandParameter(1);
            set.Bind(cbIdeate).For(nameof(cbIdeate.Click)).To(vm => vm.SetProjectStageFilter).CommandParameter(2);
            set.Bind(cbVote).For(nameof(cbVote.Click)).To(vm => vm.SetProjectStageFilter).CommandParameter(3);
            set.Bind(cbExperiment).For(nameof(cbExperiment.Click)).To(vm => vm.SetProjectStageFilter).CommandParameter(4);

            // Status boxes send their ProjectStatusFilter value to a single shared command.
            set.Bind(cbActive).For(nameof(cbActive.Click)).To(vm => vm.SetProjectStatusFilter).CommandParameter(ProjectStatusFilter.Active);
            set.Bind(cbUrgent).For(nameof(cbUrgent.Click)).To(vm => vm.SetProjectStatusFilter).CommandParameter(ProjectStatusFilter.Urgent);
            set.Bind(cbOnHold).For(nameof(cbOnHold.Click)).To(vm => vm.SetProjectStatusFilter).CommandParameter(ProjectStatusFilter.OnHold);
            set.Bind(cbClosed).For(nameof(cbClosed.Click)).To(vm => vm.SetProjectStatusFilter).CommandParameter(ProjectStatusFilter.Closed);

            // Access boxes send one ProjectAccessTypes value each. SetAllFilters later reads these
            // values back as combined flags.
            set.Bind(cbPrivate).For(nameof(cbPrivate.Click)).To(vm => vm.SetProjectAccessTypeFilter).CommandParameter(ProjectAccessTypes.Private);
            set.Bind(cbInternal).For(nameof(cbInternal.Click)).To(vm => vm.SetProjectAccessTypeFilter).CommandParameter(ProjectAccessTypes.Internal);
            set.Bind(cbExternal).For(nameof(cbExternal.Click)).To(vm => vm.SetProjectAccessTypeFilter).CommandParameter(ProjectAccessTypes.External);

            // Hidden is driven through the inverse converter: a true visibility flag becomes
            // Hidden false and the row shows, and a false flag hides the row.
            set.Bind(llMeCreatedContainer).For("Hidden").To(vm => vm.IsRelatedCreatorVisible).WithConversion(new InverseValueBooleanConverter());
            set.Bind(llMeResponsibleContainer).For("Hidden").To(vm => vm.IsRelatedResponcibleVisible).WithConversion(new InverseValueBooleanConverter());
            set.Bind(llMeParticipateContainer).For("Hidden").To(vm => vm.IsRelatedPartisipateVisible).WithConversion(new InverseValueBooleanConverter());
            set.Bind(llMeCanJoinContainer).For("Hidden").To(vm => vm.IsRelatedCanJoinVisible).WithConversion(new InverseValueBooleanConverter());

            // Related-to-me boxes send their RelatedToMeFilter value to a single shared command.
            set.Bind(cbMeCreated).For(nameof(cbMeCreated.Click)).To(vm => vm.SetRelatedToMeFilter).CommandParameter(RelatedToMeFilter.Created);
            set.Bind(cbMeResponsible).For(nameof(cbMeResponsible.Click)).To(vm => vm.SetRelatedToMeFilter).CommandParameter(RelatedToMeFilter.Responsible);
            set.Bind(cbMeParticipate).For(nameof(cbMeParticipate.Click)).To(vm => vm.SetRelatedToMeFilter).CommandParameter(RelatedToMeFilter.Participate);
            set.Bind(cbMeCanJoin).For(nameof(cbMeCanJoin.Click)).To(vm => vm.SetRelatedToMeFilter).CommandParameter(RelatedToMeFilter.CanJoin);

            // Popular maps to ByVisitCount and recent maps to ByCreateDateTime. SetAllFilters uses
            // the same pair when restoring and treats any value other than ByCreateDateTime as
            // popular.
            set.Bind(rbPopularFilter).For(nameof(rbPopularFilter.Click)).To(vm => vm.SetOrderBySearchStateFilter).CommandParameter(OrderBySearchState.ByVisitCount);
            set.Bind(rbRecentFilter).For(nameof(rbRecentFilter.Click)).To(vm => vm.SetOrderBySearchStateFilter).CommandParameter(OrderBySearchState.ByCreateDateTime);

            // The category list displays the view model's CategoryGroups collection through the
            // adapter created above.
            set.Bind(rvCategoriesFilter).For(rv => rv.ItemsSource).To(vm => vm.CategoryGroups);

            // Apply activates every binding and pushes the current view model values into their
            // targets, so the collapse setters run here for the first time.
            set.Apply();

            // Only the app theme gets the white body and black icons. Any other theme value takes
            // the else branch, which has its own body colour and white icons.
            if (Theme.ThemesDecorator.Instance().GetCurentTheme() == Themes.AppTheme)
            {
                svMainBody.SetBackgroundColor(Color.White);

                // The header separator is shown in this theme and set to Gone in the other branch.
                llHeaderSeparator.Visibility = ViewStates.Visible;
                vSeparatorFilterSorting.SetBackgroundColor(Color.ParseColor("#E4E4E4"));
                vFilterByTypeContainer.SetBackgroundColor(Color.ParseColor("#E4E4E4"));
                vFilterByStageContainer.SetBackgroundColor(Color.ParseColor("#E4E4E4"));
                vFilterByStatusContainer.SetBackgroundColor(Color.ParseColor("#E4E4E4"));
                vFilterByAccessContainer.SetBackgroundColor(Color.ParseColor("#E4E4E4"));
                vFilterByRelatedContainer.SetBackgroundColor(Color.ParseColor("#E4E4E4"));


                // SrcIn keeps each icon's shape from its own alpha and replaces its colour, so the
                // arrows and the reset icon are drawn solid black.
                ivArrowIconSortBy.SetColorFilter(new Color((int)Color.Black), PorterDuff.Mode.SrcIn);
                ivArrowIconSortType.SetColorFilter(new Color((int)Color.Black), PorterDuff.Mode.SrcIn);
                ivArrowIconSortStage.SetColorFilter(new Color((int)Color.Black), PorterDuff.Mode.SrcIn);
                ivArrowIconSortStatus.SetColorFilter(new Color((int)Color.Black), PorterDuff.Mode.SrcIn);
                ivArrowIconSortAccess.SetColorFilter(new Color((int)Color.Black), PorterDuff.Mode.SrcIn);
                ivArrowIconSortRelated.SetColorFilter(new Color((int)Color.Black), PorterDuff.Mode.SrcIn);
                ivReset.SetColorFilter(new Color((int)Color.Black), PorterDuff.Mode.SrcIn);


                // states
                var colors = new int[] { Color.ParseColor("#2893D8"), Color.ParseColor("#767676") };

                // The states pair with colors by index: checked takes the first colour, and any
                // other enabled control takes the second. Order matters because a checked box is
                // also enabled and the first matching entry wins. For example, a checked Urgent
                // box gets the first colour and an unchecked one gets the second.
                int[][] attrs = new int[][]
                {
                    new int[] { Android.Resource.Attribute.StateChecked  },// checked
                    new int[] { Android.Resource.Attribute.StateEnabled  }
                };

                // One ColorStateList is shared by every checkbox and both radio buttons, so all
                // controls tint alike.
                var s = new ColorStateList(attrs, colors);
                cbIdeation.ButtonTintList = s;
                cbHackathon.ButtonTintList = s;
                cbIdeaBank.ButtonTintList = s;
                cbProblemFraming.ButtonTintList = s;
                cbBrainstorming.ButtonTintList = s;
                cbOpenChallenge.ButtonTintList = s;

                cbLearn.ButtonTintList = s;
                cbIdeate.ButtonTintList = s;
                cbVote.ButtonTintList = s;
                cbExperiment.ButtonTintList = s;

                cbActive.ButtonTintList = s;
                cbUrgent.ButtonTintList = s;
                cbOnHold.ButtonTintList = s;
                cbClosed.ButtonTintList = s;

                cbInternal.ButtonTintList = s;
                cbExternal.ButtonTintList = s;
                cbPrivate.ButtonTintList = s;

                cbMeCreated.ButtonTintList = s;
                cbMeResponsible.ButtonTintList = s;
                cbMeParticipate.ButtonTintList = s;
                cbMeCanJoin.ButtonTintList = s;

                rbPopularFilter.ButtonTintList = s;
                rbRecentFilter.ButtonTintList = s;

                // Section headings and the title share one text colour in this theme.
                tvTitle.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvFilterByProjectsType.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvFilterByStatus.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvFilterByStage.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvFilterByAccess.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvFilterByRelated.SetTextColor(Color.ParseColor("#A3A3A3"));

                // Count labels use the same colour as the headings.
                tvIdeationProjectCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvHackathonProjectCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvIdeabankProjectCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvProblemFramingProjectCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvBrainstormingProjectCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvOpenChallengeProjectCount.SetTextColor(Color.ParseColor("#A3A3A3"));

                tvLearnProjectsCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvIdeateProjectsCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvVoteProjectsCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvExperimentProjectsCount.SetTextColor(Color.ParseColor("#A3A3A3"));

                tvActiveProjectsCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvUrgentProjectsCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvOnHoldProjectsCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvClosedProjectsCount.SetTextColor(Color.ParseColor("#A3A3A3"));

                tvInternalProjectsCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvExternalProjectsCount.SetTextColor(Color.ParseColor("#A3A3A3"));
                tvPrivateProjectsCount.SetTextColor(Color.ParseColor("#A3A3A3"));
            }
            else
            {
                // In the non-app theme, the body gets its own colour and the header separator is
                // removed from layout.
                svMainBody.SetBackgroundColor(Color.ParseColor("#1B232D"));

                llHeaderSeparator.Visibility = ViewStates.Gone;
                vSeparatorFilterSorting.SetBackgroundColor(Color.ParseColor("#767676"));
                vFilterByTypeContainer.SetBackgroundColor(Color.ParseColor("#767676"));
                vFilterByStageContainer.SetBackgroundColor(Color.ParseColor("#767676"));
                vFilterByStatusContainer.SetBackgroundColor(Color.ParseColor("#767676"));
                vFilterByAccessContainer.SetBackgroundColor(Color.ParseColor("#767676"));
                vFilterByRelatedContainer.SetBackgroundColor(Color.ParseColor("#767676"));

                // The same SrcIn tint as the other branch, but in white.
                ivArrowIconSortBy.SetColorFilter(new Color((int)Color.White), PorterDuff.Mode.SrcIn);
                ivArrowIconSortType.SetColorFilter(new Color((int)Color.White), PorterDuff.Mode.SrcIn);
                ivArrowIconSortStage.SetColorFilter(new Color((int)Color.White), PorterDuff.Mode.SrcIn);
                ivArrowIconSortStatus.SetColorFilter(new Color((int)Color.White), PorterDuff.Mode.SrcIn);
                ivArrowIconSortAccess.SetColorFilter(new Color((int)Color.White), PorterDuff.Mode.SrcIn);
                ivArrowIconSortRelated.SetColorFilter(new Color((int)Color.White), PorterDuff.Mode.SrcIn);
                ivReset.SetColorFilter(new Color((int)Color.White), PorterDuff.Mode.SrcIn);


                // states
                var colors = new int[] { Color.ParseColor("#2893D8"), Color.White };

                // Same state order as the app-theme branch; only the colour for unchecked enabled
                // controls differs, Color.White here.
                int[][] attrs = new int[][]
                {
                    new int[] { Android.Resource.Attribute.StateChecked  },// checked
                    new int[] { Android.Resource.Attribute.StateEnabled  }
                };

                // Applied to the same checkboxes and radio buttons as in the app-theme branch.
                var s = new ColorStateList(attrs, colors);
                cbIdeation.ButtonTintList = s;
                cbHackathon.ButtonTintList = s;
                cbIdeaBank.ButtonTintList = s;
                cbProblemFraming.ButtonTintList = s;
                cbBrainstorming.ButtonTintList = s;
                cbOpenChallenge.ButtonTintList = s;

                cbLearn.ButtonTintList = s;
                cbIdeate.ButtonTintList = s;
                cbVote.ButtonTintList = s;
                cbExperiment.ButtonTintList = s;

                cbActive.ButtonTintList = s;
                cbUrgent.ButtonTintList = s;
                cbOnHold.ButtonTintList = s;
                cbClosed.ButtonTintList = s;

                cbInternal.ButtonTintList = s;
                cbExternal.ButtonTintList = s;
                cbPrivate.ButtonTintList = s;

                cbMeCreated.ButtonTintList = s;
                cbMeResponsible.ButtonTintList = s;
                cbMeParticipate.ButtonTintList = s;
                cbMeCanJoin.ButtonTintList = s;

                rbPopularFilter.ButtonTintList = s;
                rbRecentFilter.ButtonTintList = s;

                // Headings and count labels share one text colour in this theme.
                tvTitle.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvFilterByProjectsType.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvFilterByStatus.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvFilterByStage.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvFilterByAccess.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvFilterByRelated.SetTextColor(Color.ParseColor("#E4E4E4"));

                tvIdeationProjectCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvHackathonProjectCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvIdeabankProjectCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvProblemFramingProjectCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvBrainstormingProjectCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvOpenChallengeProjectCount.SetTextColor(Color.ParseColor("#E4E4E4"));

                tvLearnProjectsCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvIdeateProjectsCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvVoteProjectsCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvExperimentProjectsCount.SetTextColor(Color.ParseColor("#E4E4E4"));

                tvActiveProjectsCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvUrgentProjectsCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvOnHoldProjectsCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvClosedProjectsCount.SetTextColor(Color.ParseColor("#E4E4E4"));

                tvInternalProjectsCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvExternalProjectsCount.SetTextColor(Color.ParseColor("#E4E4E4"));
                tvPrivateProjectsCount.SetTextColor(Color.ParseColor("#E4E4E4"));
            }
            // The bound, themed layout is returned as the fragment's content.
            return view;
        }



        /// <summary>
        /// PerformClick toggles the checkbox and raises its Click, which the binding turns into
        /// SetRelatedToMeFilter with CanJoin. The outcome matches a direct tap on the box.
        /// </summary>
        private void LlMeCanJoinContainer_Click(object sender, EventArgs e)
        {
            cbMeCanJoin.PerformClick();
        }

        /// <summary>
        /// Same forwarding for the participate row, ending in SetRelatedToMeFilter with
        /// Participate.
        /// </summary>
        private void LlMeParticipateContainer_Click(object sender, EventArgs e)
        {
            cbMeParticipate.PerformClick();
        }

        /// <summary>
        /// Same forwarding for the responsible row, ending in SetRelatedToMeFilter with
        /// Responsible.
        /// </summary>
        private void LlMeResponsibleContainer_Click(object sender, EventArgs e)
        {
            cbMeResponsible.PerformClick();
        }

        /// <summary>
        /// Same forwarding for the created row, ending in SetRelatedToMeFilter with Created.
        /// </summary>
        private void LlMeCreatedContainer_Click(object sender, EventArgs e)
        {
            cbMeCreated.PerformClick();
        }

        /// <summary>
        /// Forwards to the private box, whose click sends ProjectAccessTypes.Private to
        /// SetProjectAccessTypeFilter.
        /// </summary>
        private void LlPrivate_Click(object sender, EventArgs e)
        {
            cbPrivate.PerformClick();
        }

        private void LlExternal_Click(object sender, EventArgs e)
        {
            cbExternal.PerformClick();
        }

        /// <summary>
        /// Forwards to the internal box; the external handler above does the same with External.
        /// </summary>
        private void LlInternal_Click(object sender, EventArgs e)
        {
            cbInternal.PerformClick();
        }

        /// <summary>
        /// Status rows forward to their boxes, which send their ProjectStatusFilter value to
        /// SetProjectStatusFilter.
        /// </summary>
        private void LlClosed_Click(object sender, EventArgs e)
        {
            cbClosed.PerformClick();
        }

        private void LlOnHold_Click(object sender, EventArgs e)
        {
          
            cbOnHold.PerformClick();
        }

        private void LlUrgent_Click(object sender, EventArgs e)
        {
            cbUrgent.PerformClick();
        }

        private void LlActive_Click(object sender, EventArgs e)
        {
            cbActive.PerformClick();
        }

        /// <summary>
        /// Stage rows forward to their boxes, which send their stage number to
        /// SetProjectStageFilter; Experiment is 4.
        /// </summary>
        private void LlExperiment_Click(object sender, EventArgs e)
        {
            cbExperiment.PerformClick();
        }

        private void LlVote_Click(object sender, EventArgs e)
        {
            cbVote.PerformClick();
        }

        private void LlIdeate_Click(object sender, EventArgs e)
        {
            cbIdeate.PerformClick();
        }

        private void LlLearn_Click(object sender, EventArgs e)
        {
            cbLearn.PerformClick();
        }

        /// <summary>
        /// Flow-type rows forward to their boxes, which send their ProjectFlowType to
        /// SetProjectFlowTypeFilter.
        /// </summary>
        private void LlOpenChallenge_Click(object sender, EventArgs e)
        {
            cbOpenChallenge.PerformClick();
        }

        private void LlBrainstorming_Click(object sender, EventArgs e)
        {
            cbBrainstorming.PerformClick();
        }

        private void LlProblemFraming_Click(object sender, EventArgs e)
        {
            cbProblemFraming.PerformClick();
        }

        private void LlIdeaBank_Click(object sender, EventArgs e)
        {
            cbIdeaBank.PerformClick();
        }

        private void LlHackathon_Click(object sender, EventArgs e)
        {
            cbHackathon.PerformClick();
        }

        private void LlIdeation_Click(object sender, EventArgs e)
        {
            cbIdeation.PerformClick();
        }
        /// <summary>
        /// Unsubscribes before the base call so the view model, which can outlive this view, stops
        /// calling SetAllFilters on widgets of a destroyed view. The next OnCreateView subscribes
        /// again.
        /// </summary>
        public override void OnDestroyView()
        {
            ViewModel.OnFiltersSet -= SetAllFilters;
            base.OnDestroyView();
        }

        /// <summary>
        /// Mirrors a FiltersTransferModel into the controls. Setting Checked directly raises no
        /// Click, unlike PerformClick, so restoring state does not send the values back through the
        /// view model commands. Each filter list in the model must be non-null, because its Count
        /// is read without a check.
        /// </summary>
        private void SetAllFilters(FiltersTransferModel filtersTransferModel)
        {

            // Only ByCreateDateTime selects the recent button; every other order value checks the
            // popular one.
            if (filtersTransferModel.OrderBySearchStateFilter == OrderBySearchState.ByCreateDateTime)
            {
                rbRecentFilter.Checked = true;
            }
            else
            {
                rbPopularFilter.Checked = true;
            }
            // All three access boxes are cleared first, so only the flags present in the value end
            // up checked.
            cbExternal.Checked = false;
            cbInternal.Checked = false;
            cbPrivate.Checked = false;
            // ProjectAccessTypes is matched as combined flags, and each combination of Internal,
            // External and Private has its own case. For example, Private | Internal checks
            // cbPrivate and cbInternal and leaves cbExternal clear.
            switch (filtersTransferModel.ProjectAccessTypeFilter)
            {
                case ProjectAccessTypes.Internal:
                    {
                        cbInternal.Checked = true;
                        break;
                    }
                case ProjectAccessTypes.External:
                    {
                        cbExternal.Checked = true;
                        break;
                    }
                case ProjectAccessTypes.Private:
                    {
                        cbPrivate.Checked = true;
                        break;
                    }
                case ProjectAccessTypes.External | ProjectAccessTypes.Internal:
                    {
                        cbExternal.Checked = true;
                        cbInternal.Checked = true;
                        break;
                    }
                case ProjectAccessTypes.Private | ProjectAccessTypes.Internal:
                    {
                        cbPrivate.Checked = true;
                        cbInternal.Checked = true;
                        break;
                    }
                case ProjectAccessTypes.External | ProjectAccessTypes.Private:
                    {
                        cbExternal.Checked = true;
                        cbPrivate.Checked = true;
                        break;
                    }
                case ProjectAccessTypes.External | ProjectAccessTypes.Internal | ProjectAccessTypes.Private:
                    {
                        cbExternal.Checked = true;
                        cbInternal.Checked = true;
                        cbPrivate.Checked = true;
                        break;
                    }
                // None leaves all three boxes unchecked, the same state as after the clearing
                // above.
                case ProjectAccessTypes.None:
                    {
                        cbExternal.Checked = false;
                        cbInternal.Checked = false;
                        cbPrivate.Checked = false;
                        break;
                    }

                // A value with any other combination of bits matches no case, so all three boxes
                // stay cleared.
                default:
                    break;
            }



            //set project list filter
            if (filtersTransferModel.ProjectFlowTypeFilter.Count > 0)
            {
                // The flow-type boxes are cleared, then each listed type re-checks its box. A
                // duplicate entry checks the same box again, and a type with no box is ignored.
                cbBrainstorming.Checked = false;
                cbIdeation.Checked = false;
                cbIdeaBank.Checked = false;
                cbHackathon.Checked = false;
                cbProblemFraming.Checked = false;
                cbOpenChallenge.Checked = false;
                foreach (var item in filtersTransferModel.ProjectFlowTypeFilter)
                {
                    switch (item)
                    {
                        case ProjectFlowType.Brainstorming:
                            cbBrainstorming.Checked = true;
                            break;
                        case ProjectFlowType.Ideation:
                            cbIdeation.Checked = true;
                            break;
                        case ProjectFlowType.IdeaBank:
                            cbIdeaBank.Checked = true;
                            break;
                        case ProjectFlowType.Hackathon:
                            cbHackathon.Checked = true;
                            break;
                        case ProjectFlowType.ProblemFraming:
                            cbProblemFraming.Checked = true;
                            break;
                        case ProjectFlowType.OpenChallenge:
                            cbOpenChallenge.Checked = true;
                            break;
                    }
                }
            }
            else
            {
                // An empty list leaves every flow-type box unchecked.
                cbBrainstorming.Checked = false;
                cbIdeation.Checked = false;
                cbIdeaBank.Checked = false;
                cbHackathon.Checked = false;
                cbProblemFraming.Checked = false;
                cbOpenChallenge.Checked = false;
            }
            // Stage numbers follow the same 1 to 4 mapping as the stage CommandParameters. For
            // example, a list of 2 and 4 checks Ideate and Experiment and clears Learn and Vote; a
            // number outside 1 to 4 is ignored.
            if (filtersTransferModel.ProjectStageFilter.Count > 0)
            {
                cbLearn.Checked = false;
                cbIdeate.Checked = false;
                cbVote.Checked = false;
                cbExperiment.Checked = false;
                foreach (var item in filtersTransferModel.ProjectStageFilter)
                {
                    switch (item)
                    {
                        case 1:
                            cbLearn.Checked = true;
                            break;
                        case 2:
                            cbIdeate.Checked = true;
                            break;
                        case 3:
                            cbVote.Checked = true;
                            break;
                        case 4:
                            cbExperiment.Checked = true;
                            break;
                    }
                }
            }
            else
            {
                // An empty stage list leaves every stage box unchecked.
                cbLearn.Checked = false;
                cbIdeate.Checked = false;
                cbVote.Checked = false;
                cbExperiment.Checked = false;
            }

            // Status boxes are cleared and then re-checked from the list; a status with no box is
            // ignored.
            if (filtersTransferModel.ProjectStatusFilter.Count > 0)
            {
                cbActive.Checked = false;
                cbUrgent.Checked = false;
                cbOnHold.Checked = false;
                cbClosed.Checked = false;
                foreach (var item in filtersTransferModel.ProjectStatusFilter)
                {
                    switch (item)
                    {
                        case ProjectStatusFilter.Active:
                            cbActive.Checked = true;
                            break;
                        case ProjectStatusFilter.Urgent:
                            cbUrgent.Checked = true;
                            break;
                        case ProjectStatusFilter.OnHold:
                            cbOnHold.Checked = true;
                            break;
                        case ProjectStatusFilter.Closed:
                            cbClosed.Checked = true;
                            break;
                    }
                }
            }
            else
            {
                cbActive.Checked = false;
                cbUrgent.Checked = false;
                cbOnHold.Checked = false;
                cbClosed.Checked = false;
            }
            // Related-to-me boxes follow the same clear-then-check pattern. Their rows may still
            // be hidden by the Hidden bindings, whatever their checked state.
            if (filtersTransferModel.RelatedToMeFilter.Count > 0)
            {
                cbMeCreated.Checked = false;
                cbMeResponsible.Checked = false;
                cbMeParticipate.Checked = false;
                cbMeCanJoin.Checked = false;
                foreach (var item in filtersTransferModel.RelatedToMeFilter)
                {
                    switch (item)
                    {
                        case RelatedToMeFilter.Created:
                            cbMeCreated.Checked = true;
                            break;
                        case RelatedToMeFilter.Responsible:
                            cbMeResponsible.Checked = true;
                            break;
                        case RelatedToMeFilter.Participate:
                            cbMeParticipate.Checked = true;
                            break;
                        case RelatedToMeFilter.CanJoin:
                            cbMeCanJoin.Checked = true;
                            break;
                    }
                }
            }
            else
            {
                cbMeCreated.Checked = false;
                cbMeResponsible.Checked = false;
                cbMeParticipate.Checked = false;
                cbMeCanJoin.Checked = false;
            }

            // The category adapter is told that all of its data changed, so every row is rebound.
            // RunOnUiThread runs this at once when already on the UI thread and otherwise queues
            // it, since RecyclerView must be updated on the UI thread.
            Activity.RunOnUiThread(() =>
            {
                cCategoriesAdapter.NotifyDataSetChanged();
            });
        }
    }
}
