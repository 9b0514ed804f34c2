/*
 * Lets the user vote in an Android fragment that MvvmCross shows in the main content frame and
 * adds to the back stack. OnCreateView inflates the layout, gets the messenger from the IoC
 * container, stores the list and the two buttons in fields, attaches a voting adapter and adds an
 * info view. It then binds the filter label text and the enabled state of both buttons to the view
 * model. Done runs the submit command, and Clear publishes a ClearVotingMessage before it runs the
 * clear command. OnDestroyView removes the click handlers from the buttons stored in OnCreateView,
 * so it must run after OnCreateView.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.frameLayoutMainContent, AddToBackStack = true, EnterAnimation = Resource.Animation.anim_slide_in_from_right)]
    [Register(nameof(FragmentVotingView))]
	public class FragmentVotingView : MvxFragment<VotingViewModel>
    {
        /// <summary>
        /// These are fields, not locals, so the click handlers and OnDestroyView can reach the
        /// controls found in OnCreateView.
        /// </summary>
        FragmentInfoView infoView;
        MvxRecyclerView recyclerView;
        Button btnDoneVotes;
        Button btnClearVotes;
        private IMvxMessenger _messenger;


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_voting, null);
            // The messenger is resolved again each time the view is created. The clear handler
            // uses it.
            _messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();
            recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.mvxrecyclerview);

            btnDoneVotes = view.FindViewById<Button>(Resource.Id.btnDoneVotes);
            btnClearVotes = view.FindViewById<Button>(Resource.Id.btnClearVotes);
            btnDoneVotes.Click += BtnDoneVotes_Click;
            btnClearVotes.Click += BtnClearVotes_Click;

            // A TextView is used here; it shows the view model's title description.
            var btnFilter = view.FindViewById<TextView>(Resource.Id.btnFilter);

            if (recyclerView != null)
            {
                var layoutManager = new LinearLayoutManager(Activity);
                var adapter = new MvxVotingAdapter((IMvxAndroidBindingContext)BindingContext);
                recyclerView.SetLayoutManager(layoutManager);
                recyclerView.Adapter = adapter;
            }

            infoView = this.AddInfoView();

            var set = this.CreateBindingSet<FragmentVotingView, VotingViewModel>();
            set.Bind(btnFilter).For(v => v.Text).To(vm => vm.TitleDescription);
            // Enabled and Clickable follow the same flag. For Done it is IsDoneEnable, and for
            // Clear it is IsClearEnable.
            set.Bind(btnDoneVotes).For(v => v.Enabled).To(vm => vm.IsDoneEnable);
            set.Bind(btnDoneVotes).For(v => v.Clickable).To(vm => vm.IsDoneEnable);
            set.Bind(btnClearVotes).For(v => v.Enabled).To(vm => vm.IsClearEnable);
            set.Bind(btnClearVotes).For(v => v.Clickable).To(vm => vm.IsClearEnable);
            set.Apply();

            return view;
        }

        void BtnDoneVotes_Click(object sender, EventArgs e)
        {
            ViewModel.SubmitVotesCommand.Execute();
        }

        void BtnClearVotes_Click(object sender, EventArgs e)
        {
            // The clear message is published first, then the view model's clear command runs.
            _messenger.Publish(new ClearVotingMessage(true));
            ViewModel.ClearVoteCommand.Execute();
        }

        /// <summary>
        /// Handlers are removed by the same method groups that were added, so each button drops
        /// exactly the handler OnCreateView attached.
        /// </summary>
        public override void OnDestroyView ()
		{
			base.OnDestroyView ();
            btnClearVotes.Click -= BtnClearVotes_Click;
            btnDoneVotes.Click -= BtnDoneVotes_Click;
		}
	}
}
