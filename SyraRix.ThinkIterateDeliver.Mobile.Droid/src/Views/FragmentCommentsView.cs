/*
 * Shows the comments for a challenge item in an Android fragment, with one box for posting a new
 * comment and another for editing an existing one, and each box has its own mention search panel.
 * OnCreateView inflates the layout, wires up the adapters and mention panels, and declares every
 * binding to CommentsViewModel in one set that it applies once. OnViewCreated subscribes to the
 * view model's keyboard, edit, refresh and scroll events, and OnDestroyView removes those and the
 * two text events added in OnCreateView. The Post, Update and CloseUpdate commands each receive
 * the CompletePost delegate as their parameter.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views
{
    /// <summary>
    /// Presented inside the main view model's content frame and added to the back stack, so Back
    /// returns to the screen underneath.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true, EnterAnimation = 2130837532)]
    [Register("FragmentCommentsView")]
    public class FragmentCommentsView : TIDGenericBaseMvxFragment<CommentsViewModel, Tuple<Core.Models.v2.Think.Challenge.GenericChallengeItem,
        bool, Core.Models.ChallengePhases, string, string, bool>>, IMentionsView
    {
        /// <summary>
        /// Holds one delegate instance that is handed to the Post, Update and CloseUpdate commands
        /// as their command parameter.
        /// </summary>
        private Action OnPostCompleted;
        ScrollView svReplyes;
        FragmentInfoView infoView;
        /// <summary>
        /// Kept as a field, but it is only filled and applied inside OnCreateView.
        /// </summary>
        MvxFluentBindingDescriptionSet<FragmentCommentsView, CommentsViewModel> set;
        RichTextEditor etMessage;
        RichTextEditor etUpdateComment;
        MvxCommentsAdapter commentsAdapter;
        LinearLayoutManager layoutManager;
        MvxRecyclerView rvComments;
        MentionsView vMentions;
        MentionsView vMentionsEdit;
        FragmentUserProfileWidget vUserProfile;

        /// <summary>
        /// True while either the add panel or the edit panel of mention search is showing.
        /// </summary>
        public bool IsSearchMentionsActive
            => vMentions.Visibility == ViewStates.Visible || vMentionsEdit.Visibility == ViewStates.Visible;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Must be assigned before the bindings below, because CommandParameter reads the
            // field's value when the binding is declared; assigning it later would pass null.
            OnPostCompleted = CompletePost;

            // Inflated through the binding context with no parent, so the layout's own bindings
            // attach to this fragment's view model.
            var view = this.BindingInflate(Resource.Layout.fragment_viewcomments, null);

            rvComments = view.FindViewById<MvxRecyclerView>(Resource.Id.rvComments);
            var btnPost = view.FindViewById<Button>(Resource.Id.btnPost);
            var imageView = view.FindViewById<ImageView>(Resource.Id.imageView);
            var bottomContainerDivider = view.FindViewById(Resource.Id.post_comment_bottom_divider);
            etMessage = view.FindViewById<RichTextEditor>(Resource.Id.etMessage);
            var btnViewPrevious = view.FindViewById<Button>(Resource.Id.btnViewPrevious);
            var pbViewPrevios = view.FindViewById<ProgressBar>(Resource.Id.pbViewPrevios);
            svReplyes = view.FindViewById<ScrollView>(Resource.Id.svReplyes);
            var btnUpdateCancel = view.FindViewById<ImageButton>(Resource.Id.btnCancelCommentUpdate);
            etUpdateComment = view.FindViewById<RichTextEditor>(Resource.Id.commentEditText);
            var btnUpdate = view.FindViewById<Button>(Resource.Id.btnUpdateCommentText);
            var btnEditImg = view.FindViewById<ImageView>(Resource.Id.btnUpdateCommentImg);
            var createCommentContainer = view.FindViewById<TableLayout>(Resource.Id.create_post_container);
            var editCommentContainer = view.FindViewById<TableLayout>(Resource.Id.edit_post_container);
            var svContainer = view.FindViewById<RelativeLayout>(Resource.Id.post_comments_layout_container);
            RelativeLayout commentsListContainer = view.FindViewById<RelativeLayout>(Resource.Id.comments_list_container_layout);
            TextView loadingErrorTextView = view.FindViewById<TextView>(Resource.Id.loading_error_text_view);
            LinearLayout parentCommentContainer = view.FindViewById<LinearLayout>(Resource.Id.RToppanel);
            ImageView parentCommentSupportingImage = view.FindViewById<ImageView>(Resource.Id.comment_icon_like);
            vMentions = view.FindViewById<MentionsView>(Resource.Id.mentionsView);
            var editCommentLayout = view.FindViewById<RelativeLayout>(Resource.Id.edit_comment_layout);
            vMentionsEdit = view.FindViewById<MentionsView>(Resource.Id.mentionsViewEdit);
            var btnSearchCommentUpdateUser = view.FindViewById<Button>(Resource.Id.btn_search_comment_update_user);

            // Kept in a field so UpdateComment can reattach the same layout manager after
            // detaching it.
            layoutManager = new CustomLinearLayoutManager(Activity, (int)Orientation.Vertical, false);

            // Both mention panels are configured before their result lists are given adapters
            // below.
            vMentions.ConfigureViews();
            vMentionsEdit.ConfigureViews();

            vMentions.TableViewResults.Adapter = new MentionsAdapter(BindingContext, vMentions);
            vMentionsEdit.TableViewResults.Adapter = new MentionsAdapter(BindingContext, vMentionsEdit);

            var vProfile = view.FindViewById<RelativeLayout>(Resource.Id.v_profile);
            // The profile widget is shared with the comments adapter through vInfoUser.
            vUserProfile = this.AddUserProfileWidget(vProfile, this);

            commentsAdapter = new MvxCommentsAdapter(BindingContext);
            commentsAdapter.vInfoUser = vUserProfile;
            rvComments.SetLayoutManager(layoutManager);
            rvComments.Adapter = commentsAdapter;

            set = this.CreateBindingSet<FragmentCommentsView, CommentsViewModel>();
            set.Bind(btnSearchCommentUpdateUser).For("Click").To(vm => vm.BackCommand);
            set.Bind(rvComments).For(x => x.ItemsSource).To(vm => vm.Comments);
            // Post gets CompletePost as its parameter, so it can hide the keyboard and scroll to
            // the bottom once posting is done.
            set.Bind(btnPost).For("Click").To(vm => vm.Post).CommandParameter(OnPostCompleted);
            set.Bind(btnPost).For(v => v.Enabled).To(vm => vm.IsPostEnabled);
            set.Bind(imageView).For("DrawableId").To(vm => vm.IsPostEnabled).WithConversion<EnabledToPostImageResourceConvetrer>();
            set.Bind(bottomContainerDivider).For(v => v.Visibility).To(vm => vm.NeedShowMessageAboutDontLoadedComments).WithConversion<BoolToGoneVisibilityConverter>();

            // Inverting IsLoadingData means the progress bar is visible only while data is
            // loading.
            set.Bind(pbViewPrevios).For("Hidden").To(vm => vm.IsLoadingData)
                .WithConversion<Core.Converters.InverseValueBooleanConverter>();

            set.Bind(etMessage).For(nameof(etMessage.HTMLAttributedText)).To(vm => vm.Comment);
            set.Bind(etMessage).For("Hint").To(vm => vm.Placeholder);

            set.Bind(btnViewPrevious).For("Click").To(vm => vm.ViewPrevious);
            set.Bind(btnViewPrevious).For(v => v.Visibility).To(vm => vm.ShouldShowViewMore).WithConversion<BoolToGoneVisibilityConverter>();
            // Loading earlier comments is disabled while a comment is being edited.
            set.Bind(btnViewPrevious).For(v => v.Enabled).To(vm => vm.IsEdit).WithConversion<Core.Converters.InverseValueBooleanConverter>();

            // These two bindings use opposite values of IsEdit, so only one of the create and edit
            // containers is shown at a time.
            set.Bind(createCommentContainer).For("Hidden").To(vm => vm.IsEdit);
            set.Bind(editCommentContainer).For("Hidden").To(vm => vm.IsEdit).WithConversion<Core.Converters.InverseValueBooleanConverter>();

            set.Bind(etUpdateComment).For(nameof(etUpdateComment.HTMLAttributedText)).To(vm => vm.CommentForEdit);

            set.Bind(btnUpdateCancel).For("Click").To(vm => vm.CloseUpdate).CommandParameter(OnPostCompleted);
            set.Bind(btnUpdate).For("Click").To(vm => vm.Update).CommandParameter(OnPostCompleted);
            set.Bind(btnUpdate).For(v => v.Enabled).To(vm => vm.IsUpdateEnabled);
            set.Bind(btnEditImg).For("DrawableId").To(vm => vm.IsUpdateEnabled).WithConversion<EnabledToPostImageResourceConvetrer>();

            // Both panels bind to the same SearchKey and SearchUsers, so the add and edit boxes
            // share a single search state.
            set.Bind(vMentions.SearchField).For(x => x.Text).To(x => x.SearchKey);
            set.Bind(vMentions.TableViewResults).For(x => x.ItemsSource).To(x => x.SearchUsers);

            set.Bind(vMentionsEdit.SearchField).For(x => x.Text).To(x => x.SearchKey);
            set.Bind(vMentionsEdit.TableViewResults).For(x => x.ItemsSource).To(x => x.SearchUsers);


            // Subscribed here rather than in OnViewCreated. OnDestroyView removes both
            // subscriptions.
            ViewModel.OnCommentSet += ViewModel_OnCommentSet;
            ViewModel.OnEditCommentSet += ViewModel_OnEditCommentSet;

            // Links each editor to its mention panel, and each panel to the layout it sits over.
            vMentions.BackgroundView = commentsListContainer;
            etMessage.MentionsView = vMentions;
            vMentionsEdit.BackgroundView = editCommentLayout;
            etUpdateComment.MentionsView = vMentionsEdit;

            set.Bind(svContainer).For("Hidden").To(vm => vm.LikeDislikeCommentIdeaContainerHidden);

            // Applied once, after every binding has been declared.
            set.Apply();

            infoView = this.AddInfoView();
            // The snackbar action reloads the comments and passes an empty completion callback.
            infoView.OnSnackbarAction += () => ViewModel.RefreshCommentsAsync(() => { });

            return view;
        }

        void ViewModel_OnItemFound(int itemPosition)
        {
            //LayoutManager can fail if it does not have enough time to sent all views. There could be 2 cases when this is happening. 
            //First one if it tries to scroll when all views are cleared. Second is that it does not have time to load all views to Itemsource.
            //Re: Retry with smooth scroll
            Activity.RunOnUiThread(() => rvComments.SmoothScrollToPosition(itemPosition));
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Each of these four subscriptions is removed in OnDestroyView.
            ViewModel.OnShouldOpenKeyboard += ShowKeyboardForAdding;
            ViewModel.OnEditComment += ViewModel_OnEditComment;
            ViewModel.OnEditCompleted += UpdateComment;
            ViewModel.OnItemFound += ViewModel_OnItemFound;
        }

        public override void OnDestroyView()
        {
            // Removes all six handlers, so view model events no longer reach this fragment's views
            // once the view is destroyed.
            ViewModel.OnShouldOpenKeyboard -= ShowKeyboardForAdding;
            ViewModel.OnEditComment -= ViewModel_OnEditComment;
            ViewModel.OnEditCompleted -= UpdateComment;
            ViewModel.OnItemFound -= ViewModel_OnItemFound;
            ViewModel.OnCommentSet -= ViewModel_OnCommentSet;
            ViewModel.OnEditCommentSet -= ViewModel_OnEditCommentSet;

            // Hides the keyboard while the view still exists, before the base class tears it down.
            HideSoftwareKeyboard();

            base.OnDestroyView();
        }

        /// <summary>
        /// Runs after a post, an update or a cancelled edit: it closes the keyboard and scrolls the
        /// reply area to its end.
        /// </summary>
        void CompletePost()
        {
            HideSoftwareKeyboard();
            svReplyes.FullScroll(FocusSearchDirection.Down);
        }

        void HideSoftwareKeyboard()
        {
            // Skipped when the fragment has no view, because a window token is needed to hide the
            // keyboard.
            if (View != null)
            {
                var im = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                im.HideSoftInputFromWindow(View.WindowToken, HideSoftInputFlags.None);
            }
        }

        void ShowKeyboardForAdding() => ShowSoftwareKeyboard(etMessage);
        /// <summary>
        /// The handler is async void because it is attached as an event handler. It awaits the
        /// delayed focus so the delay does not block the UI thread.
        /// </summary>
        async void ViewModel_OnEditComment() => await ShowKeyboardForEditing();
        async Task ShowKeyboardForEditing()
        {
            // Waits 100 ms before focusing the edit box, instead of focusing it at once.
            await Task.Delay(100);
            ShowSoftwareKeyboard(etUpdateComment);
        }

        /// <summary>
        /// Focuses the view, forces the soft keyboard open, scrolls the reply area down and then
        /// moves the caret to the end of the text. For example, text of length 12 gets
        /// SetSelection(12), which puts the caret after the last character.
        /// </summary>
        void ShowSoftwareKeyboard(View view)
        {
            view?.RequestFocus();
            view?.RequestFocusFromTouch();

            var im = (InputMethodManager)Activity?.GetSystemService(Android.Content.Context.InputMethodService);
            var shown = im?.ShowSoftInput(view, ShowFlags.Forced);

            svReplyes.FullScroll(FocusSearchDirection.Down);
            view?.RequestFocus();

            var textLength = (view as EditText).Text.Length;
            // Empty text skips SetSelection, so the caret stays where the focus request put it.
            if (textLength > 0)
            {
                (view as EditText).SetSelection(textLength);
            }
        }

        /// <summary>
        /// Detaches the adapter and layout manager, clears the recycled view pool so no stale item
        /// views get reused, then reattaches the same adapter and manager and reports a full data
        /// change, which makes every row rebind.
        /// </summary>
        void UpdateComment()
        {
            rvComments.SetAdapter(null);
            rvComments.SetLayoutManager(null);
            rvComments.GetRecycledViewPool().Clear();
            rvComments.SwapAdapter(commentsAdapter, false);
            rvComments.SetLayoutManager(layoutManager);
            commentsAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// The view model pushes HTML text straight into the editors through these two events,
        /// alongside the HTMLAttributedText bindings.
        /// </summary>
        void ViewModel_OnCommentSet(string comment) => etMessage.SetHTML(comment);
        void ViewModel_OnEditCommentSet(string comment) => etUpdateComment.SetHTML(comment);

        /// <summary>
        /// Hides both mention panels, so IsSearchMentionsActive becomes false.
        /// </summary>
        public void CloseSearchMentions()
        {
            vMentions.Visibility = ViewStates.Gone;
            vMentionsEdit.Visibility = ViewStates.Gone;
        }
    }
}
