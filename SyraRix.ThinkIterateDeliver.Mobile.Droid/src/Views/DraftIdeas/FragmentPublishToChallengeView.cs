/*
 * Shows a searchable, paged list of challenges to which a draft idea can be published, bound to
 * PublishToChallengeViewModel through MvvmCross. OnCreateView inflates the layout and wires the
 * recycler view with a load-more scroll listener and an adapter. It binds the search text, the
 * buttons and the list visibility, then subscribes to two messenger messages: one fills and opens
 * a challenge info overlay, the other sets the view model's chosen challenge. The list background
 * follows the challenge count through ChallengesCountToBackground. OnDestroyView detaches the
 * messenger subscriptions and event handlers that OnCreateView and SetupPopup attached, and hides
 * the keyboard.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Messenger;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Messages;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using static Android.Views.View;
using View = Android.Views.View;
using AView = Android.Views.View;
using static MvvmCross.Mvx;
using IMvxMessenger = MvvmCross.Plugin.Messenger.IMvxMessenger;
using static Android.Graphics.Color;
using AColor = Android.Graphics.Color;
using static SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme.ThemesDecorator;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using AndroidX.Fragment.App;
using Object = Java.Lang.Object;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.DraftIdeas
{
    /// <summary>
    /// The fragment is placed into the main content area of the MainViewModel host and added to the
    /// back stack, so Back returns to the previous screen.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.main_content, AddToBackStack = true, EnterAnimation = 2130837532)]
    [Register("FragmentPublishToChallengeView")]
    public class FragmentPublishToChallengeView : TIDGenericBaseMvxFragment<PublishToChallengeViewModel,
        Tuple<DraftIdeaCellViewModel, ObservableCollection<DraftIdeaCellViewModel>, ObservableCollection<ChallengeItemCellViewModel>>>
    {
        FragmentInfoView infoView;
        MvxRecyclerView recyclerView;
        EditText etSearchKey;
        /// <summary>
        /// Kept as a field so OnDestroyView can detach the keyboard-hiding handler from the same
        /// listener instance.
        /// </summary>
        LoadMoreOnScrollListener onScrollListener;
        private IMvxMessenger _messenger { get; set; }
        /// <summary>
        /// The tokens must stay referenced for the subscriptions to stay alive, and Unsubscribe in
        /// OnDestroyView needs them.
        /// </summary>
        private MvxSubscriptionToken _tokenOpenChallengeInfo;
        private MvxSubscriptionToken _tokenPublishDraftIdeaToSelectedChallenge;

        /// <summary>
        /// These views make up the challenge info overlay, which SetupPopup fills and shows and
        /// HidePopupInfo hides.
        /// </summary>
        RelativeLayout rlPopupContainer;
        RelativeLayout rlStage;
        TextView tvStage;
        ImageButton ibClose;
        TextView tvChallengeName;
        RichTextEditor tvChallengeDescription;

        private int _challengesCountToBackground;
        /// <summary>
        /// Binding target for the number of challenges; each time the count changes, the setter
        /// repaints the list background.
        /// </summary>
        public int ChallengesCountToBackground
        {
            get
            {
                return _challengesCountToBackground;
            }

            set
            {
                _challengesCountToBackground = value;
                UpdateBindings(_challengesCountToBackground);
            }
        }

        /// <summary>
        /// Chooses the list background from the count and the current theme. A count of 0 gives
        /// transparent; for example, 5 challenges under ThemeRedActive give white, and 5 under any
        /// other theme give the fixed dark colour. recyclerView must already be assigned before the
        /// binding first sets the count.
        /// </summary>
        private void UpdateBindings(int count)
        {
            if (count == 0)
            {
                recyclerView.SetBackgroundColor(Color.Transparent);
                return;
            }
            if (ThemesDecorator.Instance().GetCurentTheme() == Themes.ThemeRedActive)
            {
                recyclerView.SetBackgroundColor(Color.White);
                return;
            }
            recyclerView.SetBackgroundColor(Color.ParseColor("#1d2733"));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ThemesDecorator.Instance().SetAppTheme(Activity);

            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflating with a null root returns a detached view; the fragment framework attaches
            // the returned view to the container.
            View view = this.BindingInflate(Resource.Layout.draftidea_publishtochallenge, null);

            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            ValidatableTextInputLayout _filterName = view.FindViewById<ValidatableTextInputLayout>(Resource.Id.draft_idea_search);

            Button btnFilter = (Button)view.FindViewById(Resource.Id.close);
            etSearchKey = view.FindViewById<EditText>(Resource.Id.search_edittext);
            TextView tsNumberResults = (TextView)view.FindViewById(Resource.Id.number_results);
            TextView tvNoDraftIdeas = (TextView)view.FindViewById(Resource.Id.tvNoDraftIdeas);
            Button btnPublish = view.FindViewById<Button>(Resource.Id.publish);

            rlPopupContainer = view.FindViewById<RelativeLayout>(Resource.Id.rlPopupContainer);
            rlStage = view.FindViewById<RelativeLayout>(Resource.Id.rlStage);
            tvStage = view.FindViewById<TextView>(Resource.Id.tvStage);
            ibClose = view.FindViewById<ImageButton>(Resource.Id.ibClose);
            tvChallengeName = view.FindViewById<TextView>(Resource.Id.tvChallengeName);
            tvChallengeDescription = view.FindViewById<RichTextEditor>(Resource.Id.tvChallengeDescription);

            recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            if (recyclerView is null == false)
            {
                recyclerView.HasFixedSize = true;
                recyclerView.AddItemDecoration(new RecycleViewItemOffsetDecoration(1, 8, false));

                // The same layout manager is handed to the scroll listener and set on the recycler
                // view, so the listener reads positions from the manager that actually lays out
                // the list.
                var _layoutManager = new LinearLayoutManager(Activity);

                onScrollListener = new LoadMoreOnScrollListener(_layoutManager, null)
                {
                    LoadMoreCommand = ViewModel.LoadMoreCommand
                };
                onScrollListener.OnScrolledDownHideKeyboard += OnScrollListener_OnScrolledDownHideKeyboard;
                recyclerView.AddOnScrollListener(onScrollListener);

                // The adapter shares the fragment's binding context, so each row can bind to its
                // cell view model.
                var source = new MvxChallengesToPublishDraftIdeaAdapter(BindingContext);
                recyclerView.Adapter = source;
                recyclerView.SetLayoutManager(_layoutManager);
            }

            // None of the bindings below take effect until Apply is called.
            var set = this.CreateBindingSet<FragmentPublishToChallengeView, PublishToChallengeViewModel>();
            set.Bind(etSearchKey).For(v => v.Text).To(vm => vm.SearchKey);
            set.Bind(btnFilter).For("Click").To(vm => vm.CloseCommand);
            set.Bind(btnPublish).For("Click").To(vm => vm.PublishCommand);
            set.Bind(btnPublish).For(v => v.Enabled)
                .To(vm => vm.IsPublishCanExecute);
            set.Bind(recyclerView).For(v => v.ItemsSource)
                .To(vm => vm.ChallengesForPublish);
            set.Bind(recyclerView).For("Hidden")
                .To(vm => vm.IsChallengesTableHidden);
            // Binding to the collection's Count routes every count change into the setter above,
            // which recolours the background.
            set.Bind(this).For(v => v.ChallengesCountToBackground).
                To(vm => vm.ChallengesForPublish.Count);
            // The inverse converter keeps the empty-state label and the list in opposite
            // visibility, so only one of them shows at a time.
            set.Bind(tvNoDraftIdeas).For("Hidden").To(vm => vm.IsChallengesTableHidden)
                .WithConversion<InverseValueBooleanConverter>();
            set.Apply();

            // Not awaited: OnCreateView returns at once, and the keyboard is requested about 100
            // ms later by the running task.
            ShowSoftwareKeyboard(etSearchKey);

            etSearchKey.EditorAction += EtSearchKey_EditorAction;
            _tokenOpenChallengeInfo = _messenger.Subscribe<ShowChallengeInfoMessage>(ShowChellengeInfo);
            _tokenPublishDraftIdeaToSelectedChallenge = _messenger.Subscribe<PublishDraftIdeaMessage>(ExecutePuplishDraftIdea);

            infoView = this.AddInfoView();
            return view;
        }

        private void ShowChellengeInfo(ShowChallengeInfoMessage message)
        {
            // The challenge is read from the message sender; the cast chain yields null when the
            // sender is not a ThinkItemCellViewModel.
            var challenge = ((message as MvxMessage)?.Sender as ThinkItemCellViewModel)?.Challenge;
            SetupPopup(challenge);
        }

        private void ExecutePuplishDraftIdea(PublishDraftIdeaMessage message)
        {
            // Setting ChallengeForPublish hands the chosen challenge to the view model, which owns
            // the publish state.
            ViewModel.ChallengeForPublish = ((message as MvxMessage)?.Sender as ThinkItemCellViewModel).Challenge;
        }

        private void SetupPopup(ChallengeListItemModel challenge)
        {
            // The keyboard is closed first so it does not cover the overlay.
            HideSoftwareKeyboard();
            rlStage.SetBackgroundResource(ChallengePhasesToBackgroundColorConverter.ConvertTo(challenge.Phase, null, null, null));
            // The stage value is shown upper-cased, for example a stage printing as "Open" appears
            // as "OPEN".
            tvStage.Text = challenge.Stage.ToString().ToUpper();
            // Removing before adding keeps exactly one close handler, however many times the
            // overlay is opened.
            ibClose.Click -= HidePopupInfo;
            ibClose.Click += HidePopupInfo;
            tvChallengeName.Text = challenge.Name;
            // Any key listener on the rich text editor is cleared before the description HTML is
            // loaded into it.
            tvChallengeDescription.SetOnKeyListener(null);
            tvChallengeDescription.SetHTML(challenge.Description);
            rlPopupContainer.Visibility = ViewStates.Visible;
        }

        void HidePopupInfo(object sender, EventArgs e)
        {
            // Gone rather than Invisible, so the hidden overlay takes no layout space.
            rlPopupContainer.Visibility = ViewStates.Gone;
        }

        private void EtSearchKey_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the Done action closes the keyboard; other editor actions are ignored.
            if (e.ActionId == ImeAction.Done)
            {
                // Hide keyboard
                HideSoftwareKeyboard();
            }
        }

        /// <summary>
        /// Raised by the scroll listener when the list scrolls down, so the keyboard gets out of
        /// the way while browsing.
        /// </summary>
        private void OnScrollListener_OnScrolledDownHideKeyboard()
        {
            HideSoftwareKeyboard();
        }

        public override void OnDestroyView()
        {
            // Teardown mirrors the setup: once the view is destroyed, messages no longer reach
            // handlers that would touch its widgets.
            base.OnDestroyView();
            _messenger.Unsubscribe<ShowChallengeInfoMessage>(_tokenOpenChallengeInfo);
            _messenger.Unsubscribe<PublishDraftIdeaMessage>(_tokenPublishDraftIdeaToSelectedChallenge);
            onScrollListener.OnScrolledDownHideKeyboard -= OnScrollListener_OnScrolledDownHideKeyboard;
            etSearchKey.EditorAction -= EtSearchKey_EditorAction;
            ibClose.Click -= HidePopupInfo;
            HideSoftwareKeyboard();
        }

        void HideSoftwareKeyboard()
        {
            // Without a view there is no window token to hide the keyboard from, so nothing is
            // done.
            if (View != null)
            {
                InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                imm.HideSoftInputFromWindow(View.WindowToken, 0);
            }
        }

        /// <summary>
        /// The short delay gives the freshly created view time to attach before focus is requested.
        /// The null-conditional calls cover the fragment losing its activity while the delay runs;
        /// the forced toggle then shows the keyboard for the focused field.
        /// </summary>
        async Task ShowSoftwareKeyboard(AView view)
        {
            await Task.Delay(100);
            view?.RequestFocusFromTouch();
            InputMethodManager imm = (InputMethodManager)this.Activity?.GetSystemService(Android.Content.Context.InputMethodService);
            imm?.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
            view?.RequestFocus();
        }
    }
}
