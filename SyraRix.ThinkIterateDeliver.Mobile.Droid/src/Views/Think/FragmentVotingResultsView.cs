/*
 * Shows voting results in an Android fragment that MvvmCross places in the main content frame and
 * adds to the back stack. OnCreateView inflates the layout through the binding inflater and passes
 * the new view to SetupBinding. SetupBinding finds the controls in that view, attaches a
 * voting-details adapter to the list, sends Cancel taps to the view model's close command, and
 * binds the average, criteria text and list rows to view model properties.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.Voting;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.frameLayoutMainContent, AddToBackStack = true, EnterAnimation = Resource.Animation.anim_slide_in_from_right)]
    [Register(nameof(FragmentVotingResultsView))]
    public class FragmentVotingResultsView : MvxFragment<VotingResultsViewModel>
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The root is null, so the tree is not attached here; Android adds the returned view
            // to the container.
            var view = this.BindingInflate(Resource.Layout.fragment_voting_results, null);

            SetupBinding(view);
            return view;
        }

        private void SetupBinding(View view)
        {
            var textviewAvarage = view.FindViewById<TextView>(Resource.Id.textviewAvarage);
            var textviewCriteria = view.FindViewById<TextView>(Resource.Id.textviewCriteria);
            var mvxrecyclerview = view.FindViewById<MvxRecyclerView>(Resource.Id.mvxrecyclerview);
            var btnVoteResultsDetailsCancel = view.FindViewById<Button>(Resource.Id.btnVoteResultsDetailsCancel);

            // The adapter and layout manager are set only when the layout contains the list
            // control.
            if (mvxrecyclerview != null)
            {
                var layoutManager = new LinearLayoutManager(Activity);
                // With `as`, the adapter gets null if the binding context is not an Android
                // binding context.
                var adapter = new MvxVotingDetailsAdapter(BindingContext as IMvxAndroidBindingContext);
                mvxrecyclerview.SetLayoutManager(layoutManager);
                mvxrecyclerview.Adapter = adapter;
            }

            // The null-conditional makes a tap do nothing while no view model is set.
            btnVoteResultsDetailsCancel.Click += (sender, e) => ViewModel?.CloseViewCommand.Execute();

            var set = this.CreateBindingSet<FragmentVotingResultsView, VotingResultsViewModel>();
            set.Bind(textviewAvarage).To(m => m.Avarage);
            set.Bind(textviewCriteria).To(m => m.VoteResultsWithTotal);
            // With no For, this targets the list control's default binding property, which for
            // MvxRecyclerView is its item source.
            set.Bind(mvxrecyclerview).To(m => m.Criterias);
            // None of the bindings declared above take effect until Apply runs.
            set.Apply();
        }
    }
}
