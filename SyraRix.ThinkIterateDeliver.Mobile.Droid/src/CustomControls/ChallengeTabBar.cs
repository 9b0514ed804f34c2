/*
 * Lays out a horizontal row of ChallengeTab controls, one per distinct phase among the given
 * sub-stages, and tracks which phase the user has picked. SetupTabs builds the tabs once the
 * sub-stages are known. Each tab's SelectTab goes to OnTabSelected, which moves the active state
 * to that tab and updates ActivePhase, and listeners learn of the change through
 * ActivePhasePropertyChanged. A Vote phase with several sub-stages gets a spinner tab; any other
 * phase gets a plain label tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Challenge;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class ChallengeTabBar : LinearLayout
    {
        private INamingService _namingService;
        private ChallengePhases _activePhase;

        private List<ChallengeTab> _tabs;

        private List<ChallengeStageMenuModel> _subStages;

        private IMvxMessenger _messenger;

        /// <summary>
        /// Raised only when ActivePhase actually changes value.
        /// </summary>
        public event Action ActivePhasePropertyChanged;

        public ChallengePhases CurrentPhase { get; set; }

        public ChallengePhases ActivePhase
        {
            get => _activePhase;
            set
            {
                // Setting the same phase again does nothing, so listeners are not notified twice.
                var phaseHasChanged = ActivePhase != value;
                if (phaseHasChanged)
                {
                    _activePhase = value;

                    ActivePhasePropertyChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Set at the end of SetupTabs, even when no tab was added.
        /// </summary>
        public bool IsTabsExists { get; set; }

        public ChallengeTabBar(Context context) : base(context)
        {
            SetupControl();
        }

        public ChallengeTabBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetupControl();
        }

        public ChallengeTabBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            SetupControl();
        }

        public ChallengeTabBar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            SetupControl();
        }

        protected ChallengeTabBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            SetupControl();
        }

        /// <summary>
        /// Every constructor runs this, including the one Android uses to rebuild the wrapper from
        /// a Java reference, so the services and the tab list exist before SetupTabs.
        /// </summary>
        private void SetupControl()
        {
            _namingService = Mvx.IoCProvider.Resolve<INamingService>();
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _tabs = new List<ChallengeTab>();
            Orientation = Orientation.Horizontal;
        }

        public void SetupTabs(List<ChallengeStageMenuModel> availableSubStages, ChallengePhases activePhase, Guid activePhaseId, ChallengePhases? currentPhase = null)
        {
            // Distinct phases keep the order in which they first appear, and this list sets the
            // order of the tabs.
            var availableSubStagesPhases = availableSubStages.Select(x => x.Phase).Distinct().ToList();
            // Only Vote sub-stages are kept, sorted by Order, so their positions match the spinner
            // labels Vote1, Vote2 and so on.
            var sparkSubStages = availableSubStages.Where(ss => ss.Phase == ChallengePhases.Vote).OrderBy(vr => vr.Order).ToList();
            _subStages = sparkSubStages;
            var activeSubStage = availableSubStages.FirstOrDefault(ss => ss.Id == activePhaseId);
            // Without an explicit current phase, the active phase counts as the current one.
            CurrentPhase = currentPhase ?? activePhase;
            string activePhaseString = _namingService.GetChallengePhaseName(ActivePhase);
            string activeString = string.Empty;

            if (activeSubStage.Phase == ChallengePhases.Vote)
            {
                activeString = $"{activePhaseString} {sparkSubStages.IndexOf(activeSubStage) + 1}";
            }
            else
            {
                var currentString = _namingService.GetChallengePhaseName(CurrentPhase);
                activeString = $"{currentString} {1}";
            }

            if (availableSubStagesPhases != null)
            {
                // IndexOf gives -1 for a phase not in the list, which leaves every tab inactive or
                // unhighlighted.
                var activePhaseIndex = availableSubStagesPhases.IndexOf(ActivePhase);
                var currentPhaseIndex = availableSubStagesPhases.IndexOf(CurrentPhase);

                // With a single phase no tabs are added.
                if (availableSubStagesPhases.Count > 1)
                {
                    for (int i = 0; i < availableSubStagesPhases.Count; ++i)
                    {
                        if (availableSubStagesPhases[i] == ChallengePhases.Vote && sparkSubStages.Count > 1)
                        {
                            // Tabs up to and including the current phase are highlighted. With
                            // phases Challenge, Spark, Vote and AddIdeas and current phase Vote
                            // (index 2), the first three are highlighted.
                            var tab = new ChallengeTab(Context, ChallengePhases.Vote, _namingService, sparkSubStages)
                            {
                                IsHighlighted = i <= currentPhaseIndex,
                                IsActive = i == activePhaseIndex,
                            };

                            if (availableSubStagesPhases[i] == ChallengePhases.Vote)
                            {
                                // Puts the spinner on the active sub-stage's position within the
                                // sorted Vote list.
                                tab.ActiveSubStage = activeSubStage;
                            }

                            tab.SelectTab += OnTabSelected;
                            _tabs.Add(tab);

                            // Weight 1 on every tab shares the row's width evenly.
                            var tabParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
                            { Weight = 1 };
                            this.AddView(tab, tabParams);
                        }
                        else
                        {
                            // Passing null sub-stages puts the tab in label mode.
                            var tab = new ChallengeTab(Context, availableSubStagesPhases[i], _namingService, null)
                            {
                                IsHighlighted = i <= currentPhaseIndex,
                                IsActive = i == activePhaseIndex,
                            };

                            tab.SelectTab += OnTabSelected;
                            _tabs.Add(tab);

                            var tabParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                            tabParams.Weight = 1;
                            this.AddView(tab, tabParams);
                        }
                    }
                }
            }

            IsTabsExists = true;
        }

        /// <summary>
        /// Ignored while the bar is not clickable. Otherwise all tabs are cleared and only the
        /// sender is made active.
        /// </summary>
        private void OnTabSelected(ChallengeTab sender)
        {
            if (Clickable)
            {
                foreach (var tab in _tabs)
                {
                    tab.IsActive = false;
                }

                // A Vote phase with at most one sub-stage has no spinner to publish the choice, so
                // the bar publishes the first Vote sub-stage itself.
                if (sender.Phase == ChallengePhases.Vote && _subStages.Count <= 1)
                {
                    _messenger.Publish(new VoteSubStageSelectedMessage(this, _subStages[0]));
                }

                // Raises ActivePhasePropertyChanged only if the phase differs.
                ActivePhase = sender.Phase;
                sender.IsActive = true;
            }
        }
    }
}
