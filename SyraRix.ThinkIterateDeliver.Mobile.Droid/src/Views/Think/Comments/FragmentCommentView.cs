/*
 * Shows one comment with its replies, like and dislike counts, and an editor for either posting a
 * new reply or editing an existing one, all bound to a CommentViewModel through MvvmCross.
 * OnCreateView inflates the layout, finds the views, sets up the mention search panels and the
 * replies list, and builds one binding set that takes effect when it is applied near the end. The
 * view model talks back through events: the fragment subscribes to five of them across
 * OnCreateView and OnViewCreated, and removes all five in OnDestroyView. One OnPostCompleted
 * delegate is the command parameter for Post, Update and CloseUpdate. It hides the keyboard and
 * scrolls the replies to the bottom.
 */
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Com.Borjabravo.Readmoretextview;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.CustomControls;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.TargetBindings;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Utils;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Think.Comments
{
  /// <summary>
  /// Hosted in the content_frame of the MainViewModel screen and added to the back stack, so Back
  /// returns to the previous fragment; it slides in from the bottom.
  /// </summary>
  [MvxFragmentPresentation(
    typeof(MainViewModel),
    Resource.Id.content_frame,
    AddToBackStack = true,
    EnterAnimation = Resource.Animation.slide_in_bottom_to_top)]
  [Register("FragmentCommentView")]
  public class FragmentCommentView : MvxFragment<CommentViewModel>, IMentionsView
  {
    /// <summary>
    /// Part of IMentionsView: true while either mention panel is visible. CloseSearchMentions sets
    /// both to Gone, which makes it false.
    /// </summary>
    public bool IsSearchMentionsActive => vMentions.Visibility == ViewStates.Visible || vMentionsEdit.Visibility == ViewStates.Visible;

    FragmentInfoView infoView;
    /// <summary>
    /// Must be assigned before the bindings are created, because CommandParameter takes the
    /// delegate's value when the binding is built.
    /// </summary>
    Action OnPostCompleted;

    #region View

    ScrollView svReplyes;
    RichTextEditor etMessage;
    RichTextEditor etUpdateComment;
    /// <summary>
    /// The adapter and layout manager are kept as fields so UpdateReply can detach and reattach the
    /// same instances.
    /// </summary>
    MvxCommentsAdapter subCommentsAdapter;
    AndroidX.RecyclerView.Widget.LinearLayoutManager layoutManager;
    MvxRecyclerView rvReplyes;
    MentionsView vMentions;
    MentionsView vMentionsEdit;

    #endregion

    FragmentUserProfileWidget vUserInfo;

    public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      base.OnCreateView(inflater, container, savedInstanceState);
      // Inflated through the binding context with no root, so the returned view is not attached
      // here; the fragment manager attaches it.
      View view = this.BindingInflate(Resource.Layout.fragment_commentview, null);
      // Set before any Bind call; if it were assigned later, the three commands would get a null
      // parameter.
      this.OnPostCompleted = CompletePost;

      Button btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
      TextView tvReplyesCount = view.FindViewById<TextView>(Resource.Id.tvReplyesCount);
      AvatarView ivProfileImage = view.FindViewById<AvatarView>(Resource.Id.ivProfileImage);
      ExtendedPopupTextView tvFullNameMessage = view.FindViewById<ExtendedPopupTextView>(Resource.Id.tvFullNameMessage);
      TextView tvFullName = view.FindViewById<TextView>(Resource.Id.tvFullName);
      ReadMoreTextView tvComment = view.FindViewById<ReadMoreTextView>(Resource.Id.tvComment);
      ImageView imLike = view.FindViewById<ImageView>(Resource.Id.imLike);
      ImageView imDislike = view.FindViewById<ImageView>(Resource.Id.imDislike);
      TextView tvLikes = view.FindViewById<TextView>(Resource.Id.tvLikes);
      TextView tvDislikes = view.FindViewById<TextView>(Resource.Id.tvDislikes);
      Button btnLike = view.FindViewById<Button>(Resource.Id.btnLike);
      Button btnDislike = view.FindViewById<Button>(Resource.Id.btnDislike);
      Button btnViewMore = view.FindViewById<Button>(Resource.Id.btnViewMore);

      this.rvReplyes = view.FindViewById<MvxRecyclerView>(Resource.Id.rvReplyes);
      this.etMessage = view.FindViewById<RichTextEditor>(Resource.Id.etMessage);
      Button btnPost = view.FindViewById<Button>(Resource.Id.btnPost);
      ProgressBar loadingBar = view.FindViewById<ProgressBar>(Resource.Id.loadingBar);
      ImageView ivPost = view.FindViewById<ImageView>(Resource.Id.ivPost);
      this.svReplyes = view.FindViewById<ScrollView>(Resource.Id.svReplyes);
      ImageButton btnCancelUpdate = view.FindViewById<ImageButton>(Resource.Id.btnCancelUpdate);
      this.etUpdateComment = view.FindViewById<RichTextEditor>(Resource.Id.etUpdateComment);
      Button btnUpdate = view.FindViewById<Button>(Resource.Id.btnUpdate);
      ImageView ivUpdate = view.FindViewById<ImageView>(Resource.Id.ivUpdate);
      TableLayout tlContainer = view.FindViewById<TableLayout>(Resource.Id.tlContainer);
      TableLayout tlContainerUpdate = view.FindViewById<TableLayout>(Resource.Id.tlContainerUpdate);
      RelativeLayout likeContainer = view.FindViewById<RelativeLayout>(Resource.Id.likeContainer);

      vMentions = view.FindViewById<MentionsView>(Resource.Id.vMentions);
      vMentionsEdit = view.FindViewById<MentionsView>(Resource.Id.vMentionsEdit);
      
      layoutManager = new CustomLinearLayoutManager(this.Activity, AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false);
      
      // The mention panels are configured first, and then each gets its own MentionsAdapter on the
      // fragment's binding context.
      vMentions.ConfigureViews();
      vMentionsEdit.ConfigureViews();

      vMentions.TableViewResults.Adapter = new MentionsAdapter((IMvxAndroidBindingContext)this.BindingContext, vMentions);
      vMentionsEdit.TableViewResults.Adapter = new MentionsAdapter((IMvxAndroidBindingContext)this.BindingContext, vMentionsEdit);

      RelativeLayout disableOtherPosts = view.FindViewById<RelativeLayout>(Resource.Id.disableOtherPosts);
      // One profile widget instance is shared by the avatar, the name label and the reply adapter.
      // It is placed in the disableOtherPosts layout.
      vUserInfo = this.AddUserProfileWidget(disableOtherPosts, this);
      vUserInfo.IsRow = true;

      ivProfileImage.UserProfileWidget = vUserInfo;
      tvFullNameMessage.UserProfileWidget = vUserInfo;

      subCommentsAdapter = new MvxCommentsAdapter((IMvxAndroidBindingContext)this.BindingContext);
      subCommentsAdapter.vInfoUser = vUserInfo;

      this.rvReplyes.SetLayoutManager(layoutManager);
      this.rvReplyes.Adapter = subCommentsAdapter;      

      // Nothing in this set takes effect until Apply is called further down.
      var set = this.CreateBindingSet<FragmentCommentView, CommentViewModel>();

      set.Bind(ivProfileImage).For(v => v.ImagePath).To(vm => vm.Comment.CreatorDetails.ProfileImageUrl);
      set.Bind(ivProfileImage).For(v => v.UserId).To(vm => vm.CommentCreatorId);
      set.Bind(ivProfileImage).For(v => v.FullName).To(vm => vm.Comment.CreatorDetails.FullName);

      set.Bind(tvFullNameMessage).For(v => v.Text).To(m => m.Comment.CreatorDetails.FullName);
      set.Bind(tvFullNameMessage).For(v => v.UserId).To(vm => vm.CommentCreatorId);

      set.Bind(tvFullName).For(v => v.Text).To(m => m.Comment.CreatedAtRelativeInfo);
      set.Bind(tvComment).For(TextViewFormattedTextTargetBinding.PropertyName).To(m => m.Comment.Message).OneWay();

      set.Bind(rvReplyes).For(rv => rv.ItemsSource).To(vm => vm.Subcomments);

      set.Bind(etMessage).For("HTMLAttributedText").To(vm => vm.Message);
      set.Bind(etMessage).For(v => v.Hint).To(vm => vm.Placeholder);

      set.Bind(btnPost).To(vm => vm.Post).CommandParameter(OnPostCompleted);
      set.Bind(btnPost).For(v => v.Enabled).To(vm => vm.IsPostEnabled).OneWay();
      set.Bind(btnCancel).To(vm => vm.Close);
      set.Bind(btnViewMore).To(vm => vm.ViewPrevious);
      // Hidden takes the inverse of ShouldShowViewMore. For example, true becomes Hidden = false,
      // so the button is shown.
      set.Bind(btnViewMore).For("Hidden").To(vm => vm.ShouldShowViewMore).WithConversion<InverseValueBooleanConverter>();

      // Cancel is disabled while a reply is being edited.
      set.Bind(btnCancel).For(v => v.Enabled).To(vm => vm.IsEdit).WithConversion<InverseValueBooleanConverter>();
      set.Bind(loadingBar).For("Hidden").To(vm => vm.IsLoadingData).WithConversion<InverseValueBooleanConverter>();
      // The replies list hides on IsLoading, while the loading bar follows a different flag,
      // IsLoadingData.
      set.Bind(rvReplyes).For("Hidden").To(vm => vm.IsLoading);

      // The icon tint and the count colour both come from the same liked state through one
      // converter, so they always match.
      set.Bind(imLike).For(TargetBindings.MvxImageViewDrawableTintColorBinding.PropertyName).To(m => m.IsCommentLiked).WithConversion<OpinionStateToBackgroundColorConverter>();
      set.Bind(tvLikes).For(v => v.Text).To(m => m.LikesCount).WithConversion<CountToStringConverter>();
      set.Bind(tvLikes).For("TextColor").To(m => m.IsCommentLiked).WithConversion<OpinionStateToBackgroundColorConverter>();
      set.Bind(btnLike).To(vm => vm.SendLike);
      // Like and dislike are disabled whenever their container is hidden, which uses the same flag
      // as the likeContainer binding below.
      set.Bind(btnLike).For(v => v.Enabled).To(vm => vm.LikeDislikeCommentIdeaContainerHidden).WithConversion<InverseValueBooleanConverter>();

      set.Bind(imDislike).For(TargetBindings.MvxImageViewDrawableTintColorBinding.PropertyName).To(m => m.IsCommentDisliked).WithConversion<OpinionStateToBackgroundColorConverter>();
      set.Bind(tvDislikes).For(v => v.Text).To(m => m.DislikesCount).WithConversion<CountToStringConverter>();
      set.Bind(tvDislikes).For("TextColor").To(m => m.IsCommentDisliked).WithConversion<OpinionStateToBackgroundColorConverter>();
      set.Bind(ivPost).For("DrawableId").To(m => m.IsPostEnabled).WithConversion<EnabledToPostImageResourceConvetrer>();
      set.Bind(btnDislike).To(vm => vm.SendDislike);
      set.Bind(btnDislike).For(v => v.Enabled).To(vm => vm.LikeDislikeCommentIdeaContainerHidden).WithConversion<InverseValueBooleanConverter>();
      // IsEdit drives the two editors in opposite ways, so exactly one of them shows. When IsEdit
      // is true, tlContainer is hidden and tlContainerUpdate gets Hidden = false.
      set.Bind(tlContainer).For("Hidden").To(vm => vm.IsEdit);
      set.Bind(tlContainerUpdate).For("Hidden").To(vm => vm.IsEdit).WithConversion<InverseValueBooleanConverter>();
      set.Bind(etUpdateComment).For("HTMLAttributedText").To(vm => vm.SubcommentForEdit);
      // Bound to the Click event by name rather than the default command target.
      set.Bind(btnCancelUpdate).For("Click").To(vm => vm.CloseUpdate).CommandParameter(OnPostCompleted);
      set.Bind(btnUpdate).To(vm => vm.Update).CommandParameter(OnPostCompleted);
      set.Bind(btnUpdate).For(v => v.Enabled).To(vm => vm.IsUpdateEnabled);
      set.Bind(ivUpdate).For("DrawableId").To(m => m.IsUpdateEnabled).WithConversion<EnabledToPostImageResourceConvetrer>();
      set.Bind(likeContainer).For("Hidden").To(vm => vm.LikeDislikeCommentIdeaContainerHidden);

      // Both panels share SearchKey and SearchUsers, so typing in either one runs the same search
      // and shows the same results.
      set.Bind(vMentions.SearchField).For(v => v.Text).To(vm => vm.SearchKey);
      set.Bind(vMentions.TableViewResults).For(rv => rv.ItemsSource).To(vm => vm.SearchUsers);
      set.Bind(vMentionsEdit.SearchField).For(v => v.Text).To(vm => vm.SearchKey);
      set.Bind(vMentionsEdit.TableViewResults).For(rv => rv.ItemsSource).To(vm => vm.SearchUsers);

      // Subscribed here, before Apply, and removed in OnDestroyView together with the handlers
      // added in OnViewCreated.
      this.ViewModel.OnCommentSet += ViewModel_OnCommentSet;
      this.ViewModel.OnEditCommentSet += ViewModel_OnEditCommentSet;
      vMentions.BackgroundView = view.FindViewById<RelativeLayout>(Resource.Id.seachMentionBackground);
      etMessage.MentionsView = vMentions;
      vMentionsEdit.BackgroundView = view.FindViewById<RelativeLayout>(Resource.Id.seachMentionBackgroundEdit);
      etUpdateComment.MentionsView = vMentionsEdit;

      set.Apply();
      // Makes links in the formatted comment text respond to taps.
      tvComment.MovementMethod = LinkMovementMethod.Instance;

      this.infoView = this.AddInfoView();
      // The snackbar action reruns the reply loading.
      this.infoView.OnSnackbarAction += () => this.ViewModel.ReloadSubComments.Execute();

      return view;
    }

    public override void OnViewCreated(View view, Bundle savedInstanceState)
    {
      base.OnViewCreated(view, savedInstanceState);
      // These three handlers are removed in OnDestroyView, so repeated view creation does not
      // stack subscriptions.
      this.ViewModel.OnShouldOpenKeyboard += ShowKeyboardForAdding;
      this.ViewModel.OnEditComment += ViewModel_OnEditComment;
      this.ViewModel.OnEditCompleted += UpdateReply;
    }

    public override void OnDestroyView()
    {
      this.ViewModel.OnShouldOpenKeyboard -= ShowKeyboardForAdding;
      this.ViewModel.OnEditComment -= ViewModel_OnEditComment;
      this.ViewModel.OnEditCompleted -= UpdateReply;
      this.ViewModel.OnCommentSet -= ViewModel_OnCommentSet;
      this.ViewModel.OnEditCommentSet -= ViewModel_OnEditCommentSet;
      // Runs before base.OnDestroyView, while this.View still exists for FindFocus.
      HideSoftwareKeyboard();
      base.OnDestroyView();
    }

    private void CompletePost()
    {
      HideSoftwareKeyboard();
      // Scrolls to the bottom of the reply area after a post or update.
      this.svReplyes.FullScroll(FocusSearchDirection.Down);
    }

    private void HideSoftwareKeyboard()
    {
      // With no focused view there is no window token, so nothing is hidden.
      View focusedView = this.View.FindFocus();
      if (focusedView != null)
      {
        InputMethodManager imm = (InputMethodManager)this.Activity.GetSystemService(Android.Content.Context.InputMethodService);
        imm.HideSoftInputFromWindow(focusedView.WindowToken, HideSoftInputFlags.None);
      }
    }

    private void ShowKeyboardForAdding()
    {
      ShowSoftwareKeyboard(this.etMessage);
    }

    /// <summary>
    /// Declared async void because it is an event handler. Exceptions from the awaited task are not
    /// returned to the caller.
    /// </summary>
    private async void ViewModel_OnEditComment()
    {
      await ShowKeyboardForEditing();
    }

    private async Task ShowKeyboardForEditing()
    {
      // Waits 100 ms so focus is requested after the current handler has returned, not during it.
      await Task.Delay(100);
      ShowSoftwareKeyboard(this.etUpdateComment);
    }

    private void ShowSoftwareKeyboard(View view)
    {
      view?.RequestFocus();
      view?.RequestFocusFromTouch();
      // The Activity may already be gone, so the service lookup and ShowSoftInput are
      // null-guarded.
      InputMethodManager imm = (InputMethodManager)this.Activity?.GetSystemService(Android.Content.Context.InputMethodService);
      var result = imm?.ShowSoftInput(view, ShowFlags.Implicit);

      // FullScroll also moves focus to the bottom-most focusable view, so the target is refocused
      // right after it.
      svReplyes.FullScroll(FocusSearchDirection.Down);
      view?.RequestFocus();
      // Moves the caret to the end of existing text. For example, a length of 12 gives
      // SetSelection(12), after the last character; empty text skips it.
      int length = ((view as EditText)?.Text)?.Length ?? 0;
      
      if (length > 0)
      {
        (view as EditText)?.SetSelection(length);
      }
    }

    /// <summary>
    /// Detaches the adapter and layout manager and clears the recycled view pool, then reattaches
    /// both, so every reply row is rebuilt rather than reusing cached views.
    /// </summary>
    private void UpdateReply()
    {
      this.rvReplyes.SetAdapter(null);
      this.rvReplyes.SetLayoutManager(null);
      this.rvReplyes.GetRecycledViewPool().Clear();
      // The adapter slot is already null at this point, so the swap only installs the same adapter
      // again.
      this.rvReplyes.SwapAdapter(subCommentsAdapter, false);
      this.rvReplyes.SetLayoutManager(layoutManager);
      this.subCommentsAdapter.NotifyDataSetChanged();
    }

    /// <summary>
    /// Puts the HTML from the view model straight into the new-reply editor.
    /// </summary>
    private void ViewModel_OnCommentSet(string comment)
    {
      this.etMessage.SetHTML(comment);
    }

    /// <summary>
    /// Loads the HTML of the reply being edited into the edit field.
    /// </summary>
    private void ViewModel_OnEditCommentSet(string comment)
    {
      this.etUpdateComment.SetHTML(comment);
    }

    /// <summary>
    /// Hides both panels together, whichever of them was open.
    /// </summary>
    public void CloseSearchMentions()
    {
      vMentions.Visibility = ViewStates.Gone;
      vMentionsEdit.Visibility = ViewStates.Gone;
    }
  }
}
