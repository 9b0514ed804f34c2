/*
 * Draws one tab of the challenge phase bar in one of two modes, chosen once in the constructor.
 * With more than one sub-stage it shows a drop-down spinner of generated Vote labels. Otherwise it
 * shows a themed title label under a transparent full-size button. Both modes put a thin coloured
 * strip at the bottom, and IsHighlighted sets its colour. A choice leaves the tab through the
 * SelectTab event; in spinner mode a messenger position message also picks a sub-stage, which is
 * passed on as a VoteSubStageSelectedMessage.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.SubStages;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls
{
    public class ChallengeTab : RelativeLayout
    {
        private readonly INamingService _namingService;
        private List<ChallengeStageMenuModel> _subStages;
        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Indicator colour for tabs that are not highlighted, a light grey.
        /// </summary>
        private readonly Color _unhighlightedColor = Color.Rgb(228, 228, 228);


        private Spinner spinnerSubStages;
        private MvxSubscriptionToken _tokenSelectSubStage;
        private ChallengeStageMenuModel _activeSubStage;
        /// <summary>
        /// Setting it moves the spinner to that model's index in the sub-stage list, so it needs
        /// the spinner, which exists only in spinner mode.
        /// </summary>
        public ChallengeStageMenuModel ActiveSubStage { 
            get => _activeSubStage;
            set 
            {
                _activeSubStage = value;
                spinnerSubStages.SetSelection(_subStages.IndexOf(_activeSubStage)); }
        }

        public ChallengeTab(Context context, ChallengePhases phase, INamingService namingService, List<ChallengeStageMenuModel> subStages) : base(context)
        {
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            _namingService = namingService;
            Phase = phase;
            _subStages = subStages;
            // Spinner mode needs at least two sub-stages; for three it yields the labels Vote1,
            // Vote2 and Vote3, one per list index. With null or a single sub-stage the tab stays
            // in label mode.
            if(subStages?.Count > 1)
            {
                for (int i = 0; i < subStages.Count; ++i)
                {
                    var vote = $"Vote{i + 1}";
                    _lRoundDisplayNames.Add(vote);
                }
                _subStagesEnable = subStages?.Count > 1;
            }
            // ConfigureView runs last because it branches on _subStagesEnable and reads Phase and
            // the labels set above.
            ConfigureView();
        }

        /// <summary>
        /// A field initializer runs before the constructor body, so this list already exists when
        /// the loop above fills it.
        /// </summary>
        private List<string> _lRoundDisplayNames = new List<string> { };

        private bool _subStagesEnable { get; set; }

        public ChallengePhases Phase { get; set; }

        private bool _isActive;
        /// <summary>
        /// Only label mode reacts. An active tab gets the bold text style and an inactive one the
        /// regular style, each with its own variant for the default dark theme. In spinner mode the
        /// value is only stored.
        /// </summary>
        public bool IsActive {
            get => _isActive;
            set
            {
                _isActive = value;

                if (!_subStagesEnable)
                {
                    TitleLabel.SetTextAppearance(Context, _isActive ? 
                        ThemesDecorator.Instance().GetCurentTheme() == Themes.DefaultDarkTheme ? Resource.Style.ShortTextBoldStyle :
                        Resource.Style.ShortBoldTextStyle :
                      ThemesDecorator.Instance().GetCurentTheme() == Themes.DefaultDarkTheme ? Resource.Style.ShortTextStyle1 :
                        Resource.Style.ShortTextStyle);
                }
            }
        }

        private bool _isHighlighted;
        /// <summary>
        /// Shows the phase colour on the bottom strip when true and the grey otherwise. The strip
        /// is built during construction, so this works right away, as in an object initializer.
        /// </summary>
        public bool IsHighlighted {
            get => _isHighlighted;
            set
            {
                _isHighlighted = value;
                Indicator.SetBackgroundColor(_isHighlighted ? GetColorForPhase(Phase) : _unhighlightedColor);
            }
        }

        public View Indicator { get; set; }
        public TextView TitleLabel { get; set; }
        public Button SelectorButton { get; set; }

        /// <summary>
        /// Raised with this tab when the user picks it, either through the transparent button or
        /// through a sub-stage position message.
        /// </summary>
        public event Action<ChallengeTab> SelectTab;

        private Context context;

        private bool IsInitioalState = true;

        /// <summary>
        /// Handles the messenger's position message, whose Sender must be a boxed int that indexes
        /// _subStages; each spinner-mode tab receives it. It first raises SelectTab so the bar
        /// marks this tab active, then publishes the chosen sub-stage and moves the spinner there.
        /// For example, position 1 sends the second Vote sub-stage.
        /// </summary>
        private void GetIdeaBySelectedSubStage(VoteSubStageSelectedPositionMessage message)
        {
            var position = message.Sender;
            if (position is int intPosition)
            {
                SelectTab?.Invoke(this);
                _messenger.Publish(new VoteSubStageSelectedMessage(this, _subStages[intPosition]));
                IsInitioalState = false;
                spinnerSubStages.SetSelection(intPosition);

                // Takes the spinner out of this layout and adds it back with the same layout
                // parameters, which makes it the last child added.
                var parentSpinner = (ViewGroup)spinnerSubStages.Parent;
                var layoutParams = spinnerSubStages.LayoutParameters;
                parentSpinner.RemoveView(spinnerSubStages);
                parentSpinner.AddView(spinnerSubStages);
                spinnerSubStages.LayoutParameters = layoutParams;
            }
        }

        private void ConfigureView()
        {
            if (_subStagesEnable)
            {
                spinnerSubStages = new Spinner(Context);
                spinnerSubStages.SetGravity(GravityFlags.Center);
                spinnerSubStages.SetForegroundGravity(GravityFlags.Center);
                spinnerSubStages.TextAlignment = Android.Views.TextAlignment.Center;
                var spinnerArrayAdapter = new SubStagesAdapter(Context, Android.Resource.Layout.SimpleSpinnerItem, _lRoundDisplayNames);
                spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                spinnerSubStages.Adapter = spinnerArrayAdapter;

                // The indicator height, 3 dp converted to pixels (6 px at density 2), is also the
                // spinner's bottom margin, so the spinner does not cover the strip.
                int indicatorHeight = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 3, Resources.DisplayMetrics);
                var leyoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                leyoutParams.SetMargins(5, 0, 5, indicatorHeight);
                AddView(spinnerSubStages, leyoutParams);

                Indicator = new View(Context);
                Indicator.SetBackgroundColor(GetColorForPhase(Phase));
                var indicatorParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, indicatorHeight);
                indicatorParams.AddRule(LayoutRules.AlignParentBottom);
                this.AddView(Indicator, indicatorParams);

                // Dropping any earlier subscription keeps one handler per tab. The token is kept
                // in a field because an MvvmCross messenger subscription by default lasts only
                // while its token is referenced.
                if (_tokenSelectSubStage != null)
                {
                    _messenger.Unsubscribe<VoteSubStageSelectedPositionMessage>(_tokenSelectSubStage);
                }
                _tokenSelectSubStage = _messenger.Subscribe<VoteSubStageSelectedPositionMessage>(GetIdeaBySelectedSubStage);
            }
            else
            {
                TitleLabel = new TextView(Context);
                TitleLabel.SetMaxLines(1);
                TitleLabel.Ellipsize = Android.Text.TextUtils.TruncateAt.End;

                // The dark theme uses its own text style; IsActive later swaps between this pair
                // and their bold variants.
                if (ThemesDecorator.Instance().GetCurentTheme() == Themes.DefaultDarkTheme)
                {
                    TitleLabel.SetTextAppearance(Context, Resource.Style.ShortTextStyle1);
                }
                else { TitleLabel.SetTextAppearance(Context, Resource.Style.ShortTextStyle); }
                TitleLabel.Text = _namingService.GetChallengePhaseName(Phase);

                RelativeLayout.LayoutParams titleParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                titleParams.AddRule(LayoutRules.CenterInParent);
                titleParams.SetMargins(5, 0, 5, 0);
                AddView(TitleLabel, titleParams);

                Indicator = new View(Context);
                Indicator.SetBackgroundColor(GetColorForPhase(Phase));
                // In label mode the strip is 2 dp high.
                int indicatorHeight = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 2, Resources.DisplayMetrics);
                RelativeLayout.LayoutParams indicatorParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, indicatorHeight);
                indicatorParams.AddRule(LayoutRules.AlignParentBottom);
                this.AddView(Indicator, indicatorParams);

                // A transparent button over the whole tab takes the clicks and turns them into
                // SelectTab.
                SelectorButton = new Button(Context);
                SelectorButton.SetBackgroundColor(Color.Transparent);
                SelectorButton.Click += new EventHandler(TabSelected);
                RelativeLayout.LayoutParams buttonLayout = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                this.AddView(SelectorButton, buttonLayout);
            }
        }

        private void SpinnerSubStages_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var position = e.Position;
            if (!IsInitioalState)
            {
                SelectTab?.Invoke(this);
                _messenger.Publish(new VoteSubStageSelectedMessage(this, _subStages[position]));
            }
            IsInitioalState = false;
        }

        /// <summary>
        /// Maps each of the four known phases to a fixed colour. Any other phase gets transparent,
        /// which leaves no visible strip.
        /// </summary>
        private Color GetColorForPhase(ChallengePhases phase)
        {
            switch (phase)
            {
                case ChallengePhases.Challenge:
                    return Color.Rgb(137, 189, 77);
                case ChallengePhases.Spark:
                    return Color.Rgb(255, 192, 64);
                case ChallengePhases.Vote:
                    return Color.Rgb(204, 77, 174);
                case ChallengePhases.AddIdeas:
                    return Color.Rgb(40, 147, 216);
                default:
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// Forwards the button click as SelectTab.
        /// </summary>
        private void TabSelected(object sender, EventArgs e)
        {
            SelectTab.Invoke(this);
        }
    }
}
