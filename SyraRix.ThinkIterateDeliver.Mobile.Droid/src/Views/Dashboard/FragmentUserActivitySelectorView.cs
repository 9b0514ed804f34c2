/*
 * An MvvmCross fragment that shows a searchable, scrolling list of user activities bound to
 * UserActivitySelectorViewModel, placed in MainViewModel's content frame with back-stack support.
 * OnCreateView inflates the layout and sets up the recycler view with a load-more scroll listener
 * and an adapter. It then binds the search field, title, close button and list visibility, and
 * opens the keyboard on the search field. The bound list count sets the recycler's background
 * colour. The keyboard is hidden on the Done action, on the listener's scrolled-down event and in
 * OnDestroyView, which also detaches both handlers added in OnCreateView.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Theme;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using System.Threading.Tasks;
using static Android.Views.InputMethods.InputMethodManager;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Dashboard
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, addToBackStack: true,
    enterAnimation: Resource.Animation.activity_open_translate)]
    [Register("FragmentUserActivitySelectorView")]
    public class FragmentUserActivitySelectorView : MvxFragment<UserActivitySelectorViewModel>
    {
        FragmentInfoView infoView;

        MvxRecyclerView recyclerView;
        EditText etSearchKey;

        LoadMoreOnScrollListener onScrollListener;

        int _userActivitiesCountToBackground;
        /// <summary>
        /// Bound to UserActivities.Count, so the setter runs each time the binding pushes a new
        /// count, including the first value pushed when the binding set is applied, and recolours
        /// the list through UpdateBindings.
        /// </summary>
        public int UserActivitiesCountToBackground
        {
            get => _userActivitiesCountToBackground;
            set
            {
                _userActivitiesCountToBackground = value;
                UpdateBindings(_userActivitiesCountToBackground);
            }
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            ThemesDecorator.Instance().SetAppTheme(Activity);
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_user_activity_selector, null);

            var outerTextInputLayout = view.FindViewById<CustomControls.ValidatableTextInputLayout>(Resource.Id.searchKeyUserActiv);

            var closeButton = view.FindViewById<Button>(Resource.Id.close_UserActivitySelectionView_btn);
            etSearchKey = view.FindViewById<EditText>(Resource.Id.etSearchKey);
            var titileTextView = view.FindViewById<TextView>(Resource.Id.title_UserActivitySelectionView_tv);
            var activitiesSelectionInfo = view.FindViewById<TextView>(Resource.Id.no_report_user_activity_tv);

            recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.ProfilesRecyclerView);
            // The list is only configured when the layout contains it; the bindings below still
            // target this field either way.
            if (recyclerView != null)
            {
                recyclerView.HasFixedSize = true;
                var layoutManager = new LinearLayoutManager(Activity);

                // The listener and the recycler share one layout manager, so the listener reads
                // scroll positions from the manager that actually lays out the list before it runs
                // the view model's LoadMoreCommand.
                onScrollListener = new LoadMoreOnScrollListener(layoutManager)
                {
                    LoadMoreCommand = ViewModel.LoadMoreCommand,
                };
                onScrollListener.OnScrolledDownHideKeyboard += OnScrollListener_OnScrolledDownHideKeyboard;

                this.recyclerView.AddOnScrollListener(onScrollListener);

                // The adapter gets the fragment's binding context so that each item view can be
                // inflated with bindings.
                var source = new Adapters.UserActivitySelectionView.UserActivityUnitsAdapter((IMvxAndroidBindingContext)BindingContext);
                recyclerView.Adapter = source;
                recyclerView.SetLayoutManager(layoutManager);
            }

            var set = this.CreateBindingSet<FragmentUserActivitySelectorView, UserActivitySelectorViewModel>();

            set.Bind(etSearchKey).For(v => v.Hint).To(vm => vm.SearchFieldPlaceholder);
            set.Bind(etSearchKey).For(v => v.Text).To(vm => vm.SearchKey);

            set.Bind(titileTextView).For(v => v.Text).To(vm => vm.Title);
            set.Bind(closeButton).For("Click").To(vm => vm.CloseCommand);
            set.Bind(recyclerView).For(v => v.ItemsSource).To(vm => vm.UserActivities);
            // The list and the info text are driven by the same flag, the text through an
            // inverting converter: when IsActivitiesTableHidden is true the list is hidden and the
            // text is shown, and the other way round.
            set.Bind(recyclerView).For("Hidden").To(vm => vm.IsActivitiesTableHidden);

            set.Bind(this).For(v => v.UserActivitiesCountToBackground).To(vm => vm.UserActivities.Count);

            set.Bind(activitiesSelectionInfo).For("Hidden").To(vm => vm.IsActivitiesTableHidden).WithConversion<Core.Converters.InverseValueBooleanConverter>();

            // None of the bindings declared above take effect until Apply runs.
            set.Apply();

            // This call is not awaited. OnCreateView returns at once, and the focus and keyboard
            // request runs after the 100 ms delay.
            ShowSoftwareKeyboard(etSearchKey);

            etSearchKey.EditorAction += EtSearchKey_EditorAction;

            infoView = Utils.UIExtensions.AddInfoView(this);

            return view;
        }

        /// <summary>
        /// A count of 0 clears the background. Any other count picks a theme colour, so 3 items
        /// under the Ministry theme give the fixed hex colour and any other theme gives white.
        /// </summary>
        void UpdateBindings(int count)
        {
            if (count == 0)
            {
                recyclerView.SetBackgroundColor(Color.Transparent);
                return;
            }

            var color = ThemesDecorator.Instance().GetCurentTheme() == Themes.Ministry ? Color.ParseColor("#1d2733") : Color.White;

            recyclerView.SetBackgroundColor(color);
        }

        void EtSearchKey_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the Done action closes the keyboard; other editor actions are ignored here.
            if (e.ActionId == ImeAction.Done)
            {
                HideSoftwareKeyboard();
            }
        }

        void OnScrollListener_OnScrolledDownHideKeyboard()
        {
            HideSoftwareKeyboard();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Removes the handlers attached in OnCreateView so that the listener and the edit text
            // no longer call into this fragment.
            onScrollListener.OnScrolledDownHideKeyboard -= OnScrollListener_OnScrolledDownHideKeyboard;
            etSearchKey.EditorAction -= EtSearchKey_EditorAction;

            HideSoftwareKeyboard();
        }

        void HideSoftwareKeyboard()
        {
            // The window token comes from the fragment's view, so nothing is done when the view is
            // absent.
            if (View != null)
            {
                var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(View.WindowToken, 0);
            }
        }

        /// <summary>
        /// The null-conditional calls cover the fragment losing its view or activity during the
        /// delay. Focus is requested from touch before the keyboard is force-shown and requested
        /// again afterwards.
        /// </summary>
        async Task ShowSoftwareKeyboard(View view)
        {
            await Task.Delay(100);
            view?.RequestFocusFromTouch();
            var inputMethodManager = (InputMethodManager)Activity?.GetSystemService(Context.InputMethodService);
            inputMethodManager?.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
            view?.RequestFocus();
        }
    }
}
