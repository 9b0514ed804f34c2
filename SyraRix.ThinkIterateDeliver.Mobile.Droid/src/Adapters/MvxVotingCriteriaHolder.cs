/*
 * Binds one voting-criteria row to a VotingCriteriaViewModel and draws its five vote icons plus
 * two five-icon legend rows for the good and bad descriptions. The constructor finds the views and
 * wires clicks. Once a data context arrives, the delayed binding set pushes IsRequired and
 * CriteriaType into this holder, and their setters toggle the required-option container and redraw
 * every icon for that type. A tap rates the view model with a 1-based value and repaints locally.
 * A ClearVotingMessage repaints the icons to the unvoted look.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using MvvmCross.Binding.BindingContext;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters
{
    /// <summary>
    /// Keeps no vote count of its own: icons are redrawn from the view model's Votes when the type
    /// is bound, from the tapped index on click, and from index -1 on clear.
    /// </summary>
    public class MvxVotingCriteriaHolder : MvxRecyclerViewHolder
    {
        private readonly Context and_Context;
        /// <summary>
        /// Vote icons in display order; a view's position here is its 0-based vote index, so this
        /// order fixes the rating sent to RateCriteria.
        /// </summary>
        private List<ImageView> _votes;
        /// <summary>
        /// Legend icons for the good description; SetImageForGoodBadOptions paints all five with
        /// the active image.
        /// </summary>
        private List<ImageView> _goodOptions;
        /// <summary>
        /// Legend icons for the bad description; only the first gets the active image, the other
        /// four the inactive one.
        /// </summary>
        private List<ImageView> _badOptions;
        /// <summary>
        /// Visible only while IsRequired is true, and Gone otherwise so it takes no space.
        /// </summary>
        private LinearLayout llRequairedOptionContainer;
        private IMvxMessenger _messenger;
        /// <summary>
        /// Held in a field because an MvvmCross messenger subscription ends once its token is
        /// disposed or collected; without this reference, clear messages would stop reaching the
        /// row.
        /// </summary>
        private MvxSubscriptionToken _tokenClearVoting;

        private readonly TextView tvBadDescription;
        private readonly ImageView ivBadDescription1;
        private readonly ImageView ivBadDescription2;
        private readonly ImageView ivBadDescription3;
        private readonly ImageView ivBadDescription4;
        private readonly ImageView ivBadDescription5;
        private readonly TextView tvGoodDescription;
        private readonly ImageView ivGoodDescription1;
        private readonly ImageView ivGoodDescription2;
        private readonly ImageView ivGoodDescription3;
        private readonly ImageView ivGoodDescription4;
        private readonly ImageView ivGoodDescription5;
        private readonly ImageView ivVote1;
        private readonly ImageView ivVote2;
        private readonly ImageView ivVote3;
        private readonly ImageView ivVote4;
        private readonly ImageView ivVote5;
        
        private bool _isRequired;
        /// <summary>
        /// UpdateVoteImages reads this field rather than the view model, so it must hold the row's
        /// current type before any repaint, including one triggered by a clear message.
        /// </summary>
        private VotingCriteriaTypes _criteriaTypes;

        /// <summary>
        /// Binding target; every assignment re-applies the container visibility.
        /// </summary>
        public bool IsRequired
        {
            get { return _isRequired; }
            set
            {
                _isRequired = value;
                UpdateBindings(_isRequired);
            }
        }
        /// <summary>
        /// Binding target for the view model's CriteriaType; every assignment redraws both legend
        /// rows and the vote icons.
        /// </summary>
        public VotingCriteriaTypes CriteriaTypes
        {
            get { return _criteriaTypes; }
            set
            {
                // Stored before UpdateLayout runs, because UpdateLayout's repaint goes through
                // UpdateVoteImages, which switches on the field and not on the argument.
                _criteriaTypes = value;
                UpdateLayout(_criteriaTypes);
            }
        }

        /// <summary>
        /// All views are looked up once here. Bindings wait for DelayBind because the data context
        /// is not known when the holder is created.
        /// </summary>
        public MvxVotingCriteriaHolder(Context nativeContext, View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            and_Context = nativeContext;

            // Only bound and never touched again, so these stay local and are captured by the
            // binding closure.
            var tvCriteriaName = itemView.FindViewById<TextView>(Resource.Id.tvCriteriaName);
            var tvWeightValue = itemView.FindViewById<TextView>(Resource.Id.tvWeightValue);

            llRequairedOptionContainer = itemView.FindViewById<LinearLayout>(Resource.Id.llRequairedOptionContainer);

            ivVote1 = itemView.FindViewById<ImageView>(Resource.Id.ivVote1);
            ivVote2 = itemView.FindViewById<ImageView>(Resource.Id.ivVote2);
            ivVote3 = itemView.FindViewById<ImageView>(Resource.Id.ivVote3);
            ivVote4 = itemView.FindViewById<ImageView>(Resource.Id.ivVote4);
            ivVote5 = itemView.FindViewById<ImageView>(Resource.Id.ivVote5);
            
            tvBadDescription = itemView.FindViewById<TextView>(Resource.Id.tvBadDescription);
            ivBadDescription1 = itemView.FindViewById<ImageView>(Resource.Id.ivBadDescription1);
            ivBadDescription2 = itemView.FindViewById<ImageView>(Resource.Id.ivBadDescription2);
            ivBadDescription3 = itemView.FindViewById<ImageView>(Resource.Id.ivBadDescription3);
            ivBadDescription4 = itemView.FindViewById<ImageView>(Resource.Id.ivBadDescription4);
            ivBadDescription5 = itemView.FindViewById<ImageView>(Resource.Id.ivBadDescription5);

            tvGoodDescription = itemView.FindViewById<TextView>(Resource.Id.tvGoodDescription);
            ivGoodDescription1 = itemView.FindViewById<ImageView>(Resource.Id.ivGoodDescription1);
            ivGoodDescription2 = itemView.FindViewById<ImageView>(Resource.Id.ivGoodDescription2);
            ivGoodDescription3 = itemView.FindViewById<ImageView>(Resource.Id.ivGoodDescription3);
            ivGoodDescription4 = itemView.FindViewById<ImageView>(Resource.Id.ivGoodDescription4);
            ivGoodDescription5 = itemView.FindViewById<ImageView>(Resource.Id.ivGoodDescription5);

            _votes = new List<ImageView>(new List<ImageView> {ivVote1, ivVote2, ivVote3, ivVote4, ivVote5});

            _badOptions = new List<ImageView>(new List<ImageView> {ivBadDescription1, ivBadDescription2, ivBadDescription3, ivBadDescription4, ivBadDescription5});
            _goodOptions = new List<ImageView>(new List<ImageView> {ivGoodDescription1, ivGoodDescription2, ivGoodDescription3, ivGoodDescription4, ivGoodDescription5});

            // One handler serves all five icons; VoteStarClick tells them apart by their position
            // in _votes.
            foreach (var vote in _votes)
            {
                vote.Click += VoteStarClick;
            }
            
            // DelayBind defers this closure until a data context is set, so UpdateLayout can read
            // the view model when the bindings first apply.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<MvxVotingCriteriaHolder, VotingCriteriaViewModel>();

                set.Bind(tvCriteriaName).To(vm => vm.Name);
                set.Bind(this).For(v => v.IsRequired).To(vm => vm.IsRequired);
                set.Bind(tvWeightValue).To(vm => vm.WeightRounded);
                set.Bind(tvGoodDescription).To(vm => vm.GoodDescription);
                set.Bind(tvBadDescription).To(vm => vm.BadDescription);
                // Applying these bindings calls the property setters, which is how the visibility
                // and all images get their first paint.
                set.Bind(this).For(v => v.CriteriaTypes).To(vm => vm.CriteriaType);
                
                // Subscribing here means clear messages are received only after a data context has
                // been set.
                _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
                _tokenClearVoting = _messenger.Subscribe<ClearVotingMessage>(ClearVotingResults);

                set.Apply();
            });

            var layout = new LinearLayout(and_Context);
        }

        /// <summary>
        /// Passing -1 gives the unvoted look: VoteSelectionAction paints every icon inactive, since
        /// no i satisfies i &lt;= -1, and SmileSelector's -1 case restores the default faces. The
        /// view model's Votes is left unchanged.
        /// </summary>
        private void ClearVotingResults(ClearVotingMessage message)
        {
            UpdateVoteImages(-1);
        }
        /// <summary>
        /// Fills both legend rows, then draws the vote icons either in the unvoted default (Votes
        /// == 0) or as if icon Votes - 1 had been tapped. For example, Votes 3 on ProblemRelevance
        /// calls UpdateVoteImages(2), which puts radar on the first three icons and torch on the
        /// last two.
        /// </summary>
        private void UpdateLayout(VotingCriteriaTypes _criteriaTypes)
        {
            // Relies on the data context being a VotingCriteriaViewModel, which holds when the
            // setter runs from the binding set.
            var vm = DataContext as VotingCriteriaViewModel;
            var vote = vm.Votes;

            switch (_criteriaTypes)
            {
                case VotingCriteriaTypes.TeamDynamics:
                    SetImageForGoodBadOptions(false, Resource.Mipmap.inspired, Resource.Mipmap.energized);
                    SetImageForGoodBadOptions(true, Resource.Mipmap.inspired, Resource.Mipmap.energized);
                    // Zero means no vote yet, so all five icons get one unvoted image; any other
                    // value becomes a 0-based index for the same painter a tap uses.
                    if (vote == 0)
                    {
                        SetImageForVoteButtons(Resource.Mipmap.energizedVote);
                    }
                    else
                        UpdateVoteImages((int)vote - 1);
                    break;
                case VotingCriteriaTypes.ProblemRelevance:
                    SetImageForGoodBadOptions(false, Resource.Mipmap.radar, Resource.Mipmap.torch);
                    SetImageForGoodBadOptions(true, Resource.Mipmap.radar, Resource.Mipmap.torch);
                    if (vote == 0)
                    {
                        SetImageForVoteButtons(Resource.Mipmap.torch);
                    }
                    else
                        UpdateVoteImages((int)vote - 1);
                    break;
                case VotingCriteriaTypes.CorporateContribution:
                    SetImageForGoodBadOptions(false, Resource.Mipmap.brain, Resource.Mipmap.arrow);
                    SetImageForGoodBadOptions(true, Resource.Mipmap.brain, Resource.Mipmap.arrow);
                    if (vote == 0)
                    {
                        SetImageForVoteButtons(Resource.Mipmap.arrow);
                    }
                    else
                        UpdateVoteImages((int)vote - 1);
                    break;
                case VotingCriteriaTypes.CrazyIdea:
                    SetImageForGoodBadOptions(false, Resource.Mipmap.chart, Resource.Mipmap.loop);
                    SetImageForGoodBadOptions(true, Resource.Mipmap.chart, Resource.Mipmap.loop);
                    if (vote == 0)
                    {
                        SetImageForVoteButtons(Resource.Mipmap.loopVote);
                    }
                    else
                        UpdateVoteImages((int)vote - 1);
                    break;
                case VotingCriteriaTypes.TeamCollaboration:
                    SetImageForGoodBadOptions(false, Resource.Mipmap.hearts, Resource.Mipmap.flexed);
                    SetImageForGoodBadOptions(true, Resource.Mipmap.hearts, Resource.Mipmap.flexed);
                    if (vote == 0)
                    {
                        SetImageForVoteButtons(Resource.Mipmap.flexedVote);
                    }
                    else
                        UpdateVoteImages((int)vote - 1);
                    break;
                // Faces differ per position, so the legend rows are set icon by icon here. The
                // good row's faces are the ones SmileSelector swaps in as the selection grows.
                case VotingCriteriaTypes.SmileFaces:
                    ivBadDescription1.SetImageResource(Resource.Mipmap.pissed);
                    ivBadDescription2.SetImageResource(Resource.Mipmap.hungry);
                    ivBadDescription3.SetImageResource(Resource.Mipmap.sleepy);
                    ivBadDescription4.SetImageResource(Resource.Mipmap.headache);
                    ivBadDescription5.SetImageResource(Resource.Mipmap.crying);

                    ivGoodDescription1.SetImageResource(Resource.Mipmap.pissed);
                    ivGoodDescription2.SetImageResource(Resource.Mipmap.blushed);
                    ivGoodDescription3.SetImageResource(Resource.Mipmap.shocked);
                    ivGoodDescription4.SetImageResource(Resource.Mipmap.inLove);
                    ivGoodDescription5.SetImageResource(Resource.Mipmap.happy);

                    // These unvoted faces are the same set as SmileSelector's -1 case.
                    if (vote == 0)
                    {
                        ivVote1.SetImageResource(Resource.Mipmap.normal);
                        ivVote2.SetImageResource(Resource.Mipmap.hungry);
                        ivVote3.SetImageResource(Resource.Mipmap.sleepy);
                        ivVote4.SetImageResource(Resource.Mipmap.headache);
                        ivVote5.SetImageResource(Resource.Mipmap.crying);
                    }
                    else
                        SmileSelector((int)vote - 1);
                    break;
            }
        }

        /// <summary>
        /// The good row gets the active image on all five icons. The bad row gets it on icon 0 and
        /// the inactive image on icons 1 to 4. Callers pass the same pair of images for both rows.
        /// </summary>
        private void SetImageForGoodBadOptions(bool isGood, int activeResId, int noActiveResId)
        {
            if (isGood)
            {
                for (int i = 0; i < _goodOptions.Count; i++)
                {
                    var imageView = _goodOptions[i];
                    imageView.SetImageResource(activeResId);
                }

                return;
            }

            for (int i = 0; i < _badOptions.Count; i++)
            {
                var imageView = _badOptions[i];
                imageView.SetImageResource(i == 0 ? activeResId : noActiveResId);
            }
        }

        /// <summary>
        /// Paints all five vote icons with one image; used for the unvoted state of the non-face
        /// types.
        /// </summary>
        private void SetImageForVoteButtons(int resId)
        {
            for (int i = 0; i < _votes.Count; i++)
            {
                var imageView = _votes[i];
                imageView.SetImageResource(resId);
            }
        }


        /// <summary>
        /// Reads the IsRequired property rather than its argument; the two are equal when called
        /// from the setter.
        /// </summary>
        private void UpdateBindings(bool isRequired)
        {
            llRequairedOptionContainer.Visibility = IsRequired ? ViewStates.Visible : ViewStates.Gone;
        }
        /// <summary>
        /// Turns a tap into a 1-based rating. The tapped view's position in _votes gives index 0 to
        /// 4, RateCriteria receives index + 1, and the icons are repainted from the same index. For
        /// example, tapping ivVote4 gives index 3, a rating of 4 and four active icons.
        /// </summary>
        private void VoteStarClick(object sender, EventArgs e)
        {
            // A disabled view model makes the tap a no-op: no rating and no repaint.
            if (!(BindingContext.DataContext as VotingCriteriaViewModel).IsEnabled)
            {
                return;
            }

            var image = sender as ImageView;
            int index = _votes.IndexOf(image);
            (BindingContext.DataContext as VotingCriteriaViewModel).RateCriteria(index + 1);
            // Votes is not bound in this holder, so the icons change only through this local
            // repaint.
            UpdateVoteImages(index);
        }

        /// <summary>
        /// Maps the cached criteria type to an active and inactive image pair, then paints icons 0
        /// through index active. Faces go to SmileSelector instead. Index -1 leaves every icon
        /// inactive and index 4 makes every icon active.
        /// </summary>
        private void UpdateVoteImages(int index)
        {
            // Used only inside a matching case, so a type with no case leaves the icons untouched.
            int activeId = -1;
            int noActiveId = -1;

            switch (_criteriaTypes)
            {
                case VotingCriteriaTypes.TeamDynamics:
                    activeId = Resource.Mipmap.inspiredRed;
                    noActiveId = Resource.Mipmap.energizedVote;
                    VoteSelectionAction(index, activeId, noActiveId);
                    break;
                case VotingCriteriaTypes.ProblemRelevance:
                    activeId = Resource.Mipmap.radar;
                    noActiveId = Resource.Mipmap.torch;
                    VoteSelectionAction(index, activeId, noActiveId);
                    break;
                case VotingCriteriaTypes.CorporateContribution:
                    activeId = Resource.Mipmap.brain;
                    noActiveId = Resource.Mipmap.arrow;
                    VoteSelectionAction(index, activeId, noActiveId);
                    break;
                case VotingCriteriaTypes.CrazyIdea:
                    activeId = Resource.Mipmap.chart;
                    noActiveId = Resource.Mipmap.loop;
                    VoteSelectionAction(index, activeId, noActiveId);
                    break;
                case VotingCriteriaTypes.TeamCollaboration:
                    activeId = Resource.Mipmap.hearts;
                    noActiveId = Resource.Mipmap.flexed;
                    VoteSelectionAction(index, activeId, noActiveId);
                    break;
                case VotingCriteriaTypes.SmileFaces:
                    SmileSelector(index);
                    break;
            }
        }

        /// <summary>
        /// For index k, icons 0 through k show the good-row faces and the rest show the bad-row
        /// faces; -1 also swaps icon 0 to the neutral face. For example, index 2 gives pissed,
        /// blushed, shocked, headache, crying. An index outside -1 to 4 matches no case and changes
        /// nothing.
        /// </summary>
        private void SmileSelector(int index)
        {
            switch (index)
            {
                case 0:
                    ivVote1.SetImageResource(Resource.Mipmap.pissed);
                    ivVote2.SetImageResource(Resource.Mipmap.hungry);
                    ivVote3.SetImageResource(Resource.Mipmap.sleepy);
                    ivVote4.SetImageResource(Resource.Mipmap.headache);
                    ivVote5.SetImageResource(Resource.Mipmap.crying);
                    break;
                case 1:
                    ivVote1.SetImageResource(Resource.Mipmap.pissed);
                    ivVote2.SetImageResource(Resource.Mipmap.blushed);
                    ivVote3.SetImageResource(Resource.Mipmap.sleepy);
                    ivVote4.SetImageResource(Resource.Mipmap.headache);
                    ivVote5.SetImageResource(Resource.Mipmap.crying);
                    break;
                case 2:
                    ivVote1.SetImageResource(Resource.Mipmap.pissed);
                    ivVote2.SetImageResource(Resource.Mipmap.blushed);
                    ivVote3.SetImageResource(Resource.Mipmap.shocked);
                    ivVote4.SetImageResource(Resource.Mipmap.headache);
                    ivVote5.SetImageResource(Resource.Mipmap.crying);
                    break;
                case 3:
                    ivVote1.SetImageResource(Resource.Mipmap.pissed);
                    ivVote2.SetImageResource(Resource.Mipmap.blushed);
                    ivVote3.SetImageResource(Resource.Mipmap.shocked);
                    ivVote4.SetImageResource(Resource.Mipmap.inLove);
                    ivVote5.SetImageResource(Resource.Mipmap.crying);
                    break;
                case 4:
                    ivVote1.SetImageResource(Resource.Mipmap.pissed);
                    ivVote2.SetImageResource(Resource.Mipmap.blushed);
                    ivVote3.SetImageResource(Resource.Mipmap.shocked);
                    ivVote4.SetImageResource(Resource.Mipmap.inLove);
                    ivVote5.SetImageResource(Resource.Mipmap.happy);
                    break;
                case -1:
                    ivVote1.SetImageResource(Resource.Mipmap.normal);
                    ivVote2.SetImageResource(Resource.Mipmap.hungry);
                    ivVote3.SetImageResource(Resource.Mipmap.sleepy);
                    ivVote4.SetImageResource(Resource.Mipmap.headache);
                    ivVote5.SetImageResource(Resource.Mipmap.crying);
                    break;
            }
        }

        /// <summary>
        /// Fills a prefix of the vote row in star-rating style. With index 1, icons 0 and 1 get
        /// actiiveResId and icons 2 to 4 get noActiveResId.
        /// </summary>
        private void VoteSelectionAction(int index, int actiiveResId, int noActiveResId)
        {
            for (int i = 0; i < _votes.Count; i++)
            {
                var image = _votes[i];
                image.SetImageResource(i <= index ? actiiveResId : noActiveResId);
            }
        }
    }
}
