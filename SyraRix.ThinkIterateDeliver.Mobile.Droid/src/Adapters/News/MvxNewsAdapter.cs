/*
 * Supplies MvvmCross RecyclerView cells for a news list of activity notifications. GetItemViewType
 * turns each item's NotificationType into an Android layout resource id. RecyclerView then passes
 * that id back as viewType to OnCreateViewHolder, which inflates the layout and wraps it in an
 * ActivityCommonCellHolder with its own binding context. The profile widget held in vInfoUser is
 * handed to each holder when it is created.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.News;
using SyraRix.ThinkIterateDeliver.Mobile.Droid.Views.Main;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.Adapters.News
{
	public class MvxNewsAdapter : MvxRecyclerAdapter
	{
		/// <summary>
		/// The binding context goes to the MvvmCross base adapter; the news view model is only
		/// stored in a field.
		/// </summary>
		public MvxNewsAdapter(IMvxAndroidBindingContext bindingContext, NewsViewModel viewModel)
			: base(bindingContext)
		{
			_viewModel = viewModel;
		}

		/// <summary>
		/// Overwritten on every GetItemViewType call, so it holds only the item whose type was
		/// asked for last, not any per-position state.
		/// </summary>
		private ActivityItemCellViewModel _newsItemCellViewModel;
		private NewsViewModel _viewModel;
		/// <summary>
		/// Read on each OnCreateViewHolder call, so it should be set before the list creates cells;
		/// a value assigned later reaches only holders created afterwards.
		/// </summary>
		public FragmentUserProfileWidget vInfoUser { get; set; }
		
		/// <summary>
		/// The returned value is a layout resource id, not a small index, and OnCreateViewHolder
		/// inflates it directly.
		/// </summary>
		public override int GetItemViewType(int position)
		{
			// The as cast yields null for any item that is not an ActivityItemCellViewModel, and
			// reading NotificationType on it then throws a NullReferenceException.
			_newsItemCellViewModel = GetItem(position) as ActivityItemCellViewModel;
			// All four return statements give CommonNotificationCellView, so RecyclerView sees one
			// view type and may reuse any recycled cell for any item. A group that needs a
			// different cell must return its own layout id here, and ActivityCommonCellHolder must
			// be able to bind that layout.
			switch (_newsItemCellViewModel.NotificationType)
			{
				case NotificationType.GoalCreated:
				case NotificationType.GoalUpdated:
				case NotificationType.GoalArchived:
				case NotificationType.GoalChecked:
				case NotificationType.GoalUnchecked:
				case NotificationType.GoalCompleted:
				case NotificationType.GoalDeleted:
				case NotificationType.GoalSkipped:
				case NotificationType.GoalUnskipped:
				case NotificationType.GoalSubscribed:
				case NotificationType.GoalDelegated:
				case NotificationType.AchievementAssigned:
				case NotificationType.AchievementAccepted:
				case NotificationType.AchievementUnaccepted:
				case NotificationType.AchievementRejected:
				case NotificationType.AchievementVerified:
				case NotificationType.AchievementUnverified:
				case NotificationType.AchievementUpdated:
				case NotificationType.AchievementDeleted:
				case NotificationType.AchievementReported:
				case NotificationType.AchievementUnreported:
				case NotificationType.ProofCreated:
				case NotificationType.ProofUpdated:
				case NotificationType.ProofDeleted:
				case NotificationType.ProofAccepted:
				case NotificationType.ProofRejected:
				case NotificationType.UserAchievementCreated:
				case NotificationType.UserAchievementUpdated:
				case NotificationType.UserAchievementDeleted:
				case NotificationType.UserAchievementAccepted:
				case NotificationType.UserAchievementRejected: 
				case NotificationType.Commented:
				case NotificationType.CommentUpdated:
				case NotificationType.CommentDeleted:
				case NotificationType.UpdateReceived:
				case NotificationType.UpdateDeleted:
				case NotificationType.UpdateRead:
					return Resource.Layout.CommonNotificationCellView;
				case NotificationType.ReportReceived:
				case NotificationType.BlueprintCreated:
				case NotificationType.BlueprintIsDraft:
				case NotificationType.BlueprintUpdated:
				case NotificationType.BlueprintDeleted:
				case NotificationType.BlueprintSubscribed:
				case NotificationType.BlueprintAccessRequested:
				case NotificationType.BlueprintAccessRejected:
				case NotificationType.BlueprintAccessCanceled:
				case NotificationType.BlueprintAccessReceived:
				case NotificationType.BlueprintInvitationSent:
				case NotificationType.BlueprintInvitationCanceled:
				case NotificationType.BlueprintInvitationRejected:
				case NotificationType.BlueprintInvitationAccepted:
				case NotificationType.BlueprintInvitationDeclined:
				case NotificationType.TeamConnected:
				case NotificationType.TeamDisconnected:
				case NotificationType.CourseCreated:
				case NotificationType.CourseUpdated:
				case NotificationType.CourseDeleted:
				case NotificationType.CourseAssigned:
				case NotificationType.CourseStarted:
				case NotificationType.CourseCompleted:
				case NotificationType.LectureAdded:
				case NotificationType.LectureUpdated:
				case NotificationType.LectureDeleted:
				case NotificationType.LectureLikesViewerOpened:
				case NotificationType.CommentLikesViewerOpened:
				case NotificationType.UpdateLikesViewerOpened:
				case NotificationType.GoalLikesViewerOpened:
				case NotificationType.ProofLikesViewerOpened:
				case NotificationType.AchievementLikesViewerOpened:
				case NotificationType.UserAchievementLikesViewerOpened:
				case NotificationType.BlueprintLikesViewerOpened:
				case NotificationType.UserLikeChatMessage:
				case NotificationType.UserReplyChatMessage:
					return Resource.Layout.CommonNotificationCellView;
				case NotificationType.PublicLinkActivity:
				case NotificationType.DateTime:
				case NotificationType.ToDoList:
				case NotificationType.Group:
				case NotificationType.Attachments:
				case NotificationType.Summary:
					return Resource.Layout.CommonNotificationCellView;

				// Notification types not listed above get the same layout as the listed ones.
				default:
					return Resource.Layout.CommonNotificationCellView;
			}
		}
		
		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// Each holder gets a fresh binding context built from the parent's Context and the
			// adapter's LayoutInflaterHolder, so bindings in one cell stay separate from bindings
			// in another.
			var bindingContext = new MvxAndroidBindingContext(
							parent.Context,
							BindingContext.LayoutInflaterHolder);

			// attachToRoot is false because RecyclerView adds the view to the parent itself;
			// parent is still passed so the layout's parameters are resolved against it.
			var view = LayoutInflater.From(parent.Context).Inflate(viewType, parent, false);
			return new ActivityCommonCellHolder(parent.Context, view, bindingContext, vInfoUser);
		}
	}
}
