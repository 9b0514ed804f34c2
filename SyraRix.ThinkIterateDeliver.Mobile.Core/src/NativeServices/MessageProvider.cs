/*
 * Turns pages of chat messages into day groups of view models and marks which bubbles start
 * (IsHead) or end (IsTail) a run from one sender. PrepareMessages moves unread messages into a
 * "New messages" group and merges the rest into day groups cached in _dailyMessages through
 * GroupMessagesPerDay. It then builds view models only for messages not yet shown, runs
 * CheckIsHead and CheckIsTail on each, and reorders the groups with Sort. ProcessedNewMessage
 * appends one live message. Both _dailyMessages and isNextMessageShouldBeTail persist, so results
 * depend on earlier calls on the same instance.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Helpers;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
	public class MessageProvider : IMessageProvider
	{
		/// <summary>
		/// A batch smaller than this means there is no older page, which clears isNeedShowLoadMore
		/// and makes CheckIsHead mark the last message of each group as a head.
		/// </summary>
		private const int PAGE_SIZE = 25;

		private readonly IUserContext _userContext;
		private readonly IUserProfileService _userProfileService;

		/// <summary>
		/// Day groups cached across calls; the same DailyMessage objects go into the caller's
		/// collection, so edits to their DailyMessages lists show in both.
		/// </summary>
		private List<DailyMessage> _dailyMessages { get; set; }

		/// <summary>
		/// Set when CheckIsTail passes the tail role on to the next message it processes; only
		/// CheckIsTail clears it, so a pending value carries into later calls.
		/// </summary>
		private bool isNextMessageShouldBeTail = false;

		public MessageProvider(
			IUserContext userContext,
			IUserProfileService userProfileService)
		{
			_userContext = userContext;
			_userProfileService = userProfileService;
		}

		public void PrepareMessages(
			List<ChatMessageDetails> allMessages,
			ExtendedObservableCollection<DailyMessage> preparedMessages)
		{
			// GroupMessagesPerDay returns this same list, so an earlier call's "New messages"
			// group sits in the cache and is dropped here before regrouping; only the first such
			// group is removed.
			if (_dailyMessages != null && _dailyMessages.Where(x => x.DailyTitle == "New messages").Any())
			{
				var message = _dailyMessages.Where(x => x.DailyTitle == "New messages").FirstOrDefault();
				_dailyMessages.Remove(message);
			}

			ChatItemCellViewModel previousChatItemCellViewModel = null;
			var isNeedShowLoadMore = true;
			var isLastPreviousMessageHead = false;

			if (allMessages.Count < PAGE_SIZE)
			{
				isNeedShowLoadMore = false;
			}

			if (!allMessages.Any())
			{
				return;
			}

			var unreadMessage = allMessages.Where(i => i.IsUnread).ToList();
			if (unreadMessage != null && unreadMessage.Count > 0)
			{
				// Removes the last N entries by position, not by the IsUnread flag, so it relies
				// on unread messages being at the end; with 30 messages and 3 unread, indexes 27
				// to 29 go.
				allMessages.RemoveRange(allMessages.Count - unreadMessage.Count, unreadMessage.Count);
			}

			var dailyMessages = GroupMessagesPerDay(allMessages, preparedMessages);
			if (unreadMessage != null && unreadMessage.Count > 0)
			{
				dailyMessages.Add(new DailyMessage
				{
					DailyTitle = "New messages",
					DailyMessages = unreadMessage
				});
			}

			foreach (var messageGroup in dailyMessages)
			{
				DailyMessage dailyMessage = null;

				if (preparedMessages.Count == 0)
				{
					dailyMessage = messageGroup;
				}
				else
				{
					// A group equal to the last one already shown is reused, so its existing view
					// models count as already displayed.
					dailyMessage = messageGroup.Equals(preparedMessages.LastOrDefault()) ? preparedMessages.LastOrDefault() : messageGroup;
				}

				if (!preparedMessages.Contains(dailyMessage))
				{
					preparedMessages.Insert(0, dailyMessage);
					dailyMessage.DailyMessagesViewModels = new ExtendedObservableCollection<ChatItemCellViewModel>();
				}
				var countOfAlreadyShowedMessages = dailyMessage.DailyMessagesViewModels.Count;
				var countOfMessagesForAdding = dailyMessage.DailyMessages.Count - dailyMessage.DailyMessagesViewModels.Count;

				// GroupMessagesPerDay prepends merged messages, so the first entries are exactly
				// those without view models; with 8 messages and 5 shown, the first 3 are taken.
				List<ChatMessageDetails> messageModels = dailyMessage.DailyMessages.Skip(0).Take(countOfMessagesForAdding).ToList();

				if (countOfAlreadyShowedMessages != 0)
				{
					// When items are already shown, each new one is inserted at index 0; after
					// reversing [x, y], inserting y then x leaves x, y ahead of the older items.
					messageModels.Reverse();
				}

				foreach (var messageModel in messageModels)
				{
					previousChatItemCellViewModel = new ChatItemCellViewModel(
						messageModel,
						_userContext.UID);

					if (countOfAlreadyShowedMessages == 0)
					{
						dailyMessage.DailyMessagesViewModels.Add(previousChatItemCellViewModel);
					}
					else
					{
						dailyMessage.DailyMessagesViewModels.Insert(0, previousChatItemCellViewModel);
					}

					ChatItemCellViewModel prevMessage = null;
					var curIndex = dailyMessage.DailyMessagesViewModels.IndexOf(previousChatItemCellViewModel);

					// In a fresh group the neighbour is the item added just before; when
					// prepending it is the item right after index 0, and the one after that gives
					// isLastPreviousMessageHead, true when absent.
					if (curIndex >= 1 && countOfAlreadyShowedMessages == 0)
					{
						prevMessage = dailyMessage.DailyMessagesViewModels[curIndex - 1];
					}
					else if (curIndex == 0 && countOfAlreadyShowedMessages > 0)
					{
						prevMessage = dailyMessage.DailyMessagesViewModels[curIndex + 1];
						isLastPreviousMessageHead = dailyMessage.DailyMessagesViewModels.Count > curIndex + 2
							? dailyMessage.DailyMessagesViewModels[curIndex + 2].IsHead
							: true;
					}
					var isLastMessage = messageModels.LastOrDefault() == null ? true : messageModels.LastOrDefault().Equals(messageModel);

					var indexOfCurrentMessageInCurrentCalendarDayBlock = messageModels.IndexOf(messageModel) + 1;
					ChatMessageDetails nextMessageModel = null;
					if(indexOfCurrentMessageInCurrentCalendarDayBlock <= messageModels.Count - 1)
					{
						nextMessageModel = messageModels[indexOfCurrentMessageInCurrentCalendarDayBlock];
					}

					previousChatItemCellViewModel.IsHead = CheckIsHead(previousChatItemCellViewModel,
						nextMessageModel,
						prevMessage,
						countOfAlreadyShowedMessages,
						isNeedShowLoadMore,
						isLastMessage,
						isLastPreviousMessageHead);

					previousChatItemCellViewModel.IsTail = CheckIsTail(previousChatItemCellViewModel,
						prevMessage,
						isLastMessage,
						nextMessageModel,
						countOfAlreadyShowedMessages);
				}
			}

			Sort(preparedMessages);
		}

		/// <summary>
		/// Orders groups by descending date using Move instead of a reset, so the observable
		/// collection reports moves; after step i, positions 0 to i hold their final groups.
		/// </summary>
		public void Sort(ExtendedObservableCollection<DailyMessage> preparedMessages)
		{
			var sortedCollection = preparedMessages.OrderByDescending(x => x.DateRange.Date).ToList();

			for (var curIndex = 0; curIndex < sortedCollection.Count; curIndex++)
			{
				int oldIndex = preparedMessages.IndexOf(sortedCollection[curIndex]);
				if (oldIndex != curIndex)
				{
					preparedMessages.Move(oldIndex, curIndex);
				}
			}
		}

		private bool CheckIsHead(
			ChatItemCellViewModel curMessage,
			ChatMessageDetails nextMessage,
			ChatItemCellViewModel prevMessage,
			int start,
			bool haveMoreOldMessages,
			bool isLastMessage,
			bool isPrew2MessageAreHead)
		{
			bool isNeedToBeHead = false;

			// With no older page, the last message of the batch is a head, and its neighbour is
			// left unchanged.
			if (isLastMessage && haveMoreOldMessages == false)
			{
				return true;
			}

			// A message starts a run when it has no neighbour, a different sender, or a time gap
			// of at least SECONDS_IN_MINUTE seconds in either direction.
			if (prevMessage == null ||
				!prevMessage.MessageDetailsItem.CreatorDetails.Id.Equals(curMessage.MessageDetailsItem.CreatorDetails.Id) ||
				(Math.Abs(prevMessage.CreatedDate.Subtract(curMessage.CreatedDate).TotalSeconds) >= TimeConstants.SECONDS_IN_MINUTE))
			{
				isNeedToBeHead = true;
			}

			if (isNeedToBeHead && prevMessage != null)
			{
				prevMessage.IsTail = true;
				if (isPrew2MessageAreHead == false && start > 0)
				{
					prevMessage.IsTail = false;
				}
			}

			if (start > 0 && prevMessage != null)
			{
				prevMessage.IsHead = !prevMessage.MessageDetailsItem.CreatorDetails.Id.Equals(curMessage.MessageDetailsItem.CreatorDetails.Id) ||
					(Math.Abs(prevMessage.CreatedDate.Subtract(curMessage.CreatedDate).TotalSeconds) >= TimeConstants.SECONDS_IN_MINUTE);
			}
			return isNeedToBeHead;
		}

		/// <summary>
		/// A pending isNextMessageShouldBeTail makes this return true and clears the field,
		/// skipping every other check.
		/// </summary>
		private bool CheckIsTail(
			ChatItemCellViewModel curMessage,
			ChatItemCellViewModel prevMessage,
			bool isLastMessage,
			ChatMessageDetails nextMessage,
			int start)
		{
			if (isNextMessageShouldBeTail == false)
			{
				// In a fresh group a non-last message is a tail only if it shares the neighbour's
				// sender and is at least SECONDS_IN_MINUTE seconds from both its view model date
				// and its CreatedAt; the last message is always a tail.
				if (start == 0)
				{
					if (isLastMessage == false)
					{
						if (prevMessage != null)
						{
							var creatorId = prevMessage.MessageDetailsItem.CreatorDetails.Id;
							return creatorId.Equals(curMessage.MessageDetailsItem.CreatorDetails.Id) &&
								(Math.Abs(prevMessage.CreatedDate.Subtract(curMessage.CreatedDate).TotalSeconds) >= TimeConstants.SECONDS_IN_MINUTE &&
								Math.Abs(curMessage.CreatedDate.Subtract(prevMessage.MessageDetailsItem.CreatedAt).TotalSeconds) >= TimeConstants.SECONDS_IN_MINUTE);
						}
						else
						{
							return false;
						}
					}
					else
					{
						return true;
					}
				}

				var isNeedBeTail = false;

				if (isLastMessage == false)
				{
					if (nextMessage != null)
					{
						var creatorId = nextMessage.CreatorDetails.Id;
						isNeedBeTail = (creatorId.Equals(curMessage.MessageDetailsItem.CreatorDetails.Id) &&
								(Math.Abs(nextMessage.CreatedAt.Subtract(curMessage.CreatedDate).TotalSeconds) >= TimeConstants.SECONDS_IN_MINUTE &&
								Math.Abs(curMessage.CreatedDate.Subtract(nextMessage.CreatedAt).TotalSeconds) >= TimeConstants.SECONDS_IN_MINUTE));
					}
					else
					{
						isNeedBeTail = false;
					}
				}
				else
				{
					isNeedBeTail = true;
				}

				// When prepending, a match with the next message hands the tail to it through the
				// field and returns false.
				if (isNeedBeTail && isLastMessage == false)
				{
					isNextMessageShouldBeTail = true;
					isNeedBeTail = false;
				}
				else if (isNeedBeTail && isLastMessage)
				{
					isNeedBeTail = false;
				}
				else
				{
					// Relies on prevMessage being set, which PrepareMessages ensures when start is
					// above zero because the item sits at index 0 ahead of shown items.
					var creatorId = prevMessage.MessageDetailsItem.CreatorDetails.Id;
					isNeedBeTail = !creatorId.Equals(curMessage.MessageDetailsItem.CreatorDetails.Id);
				}

				return isNeedBeTail;
			}

			isNextMessageShouldBeTail = false;
			return true;
		}

		public void ProcessedNewMessage(
			ChatMessageDetails messageModel,
			ChatItemCellViewModel newMessage,
			ExtendedObservableCollection<DailyMessage> preparedMessages)
		{
			var dailyMessage = preparedMessages.LastOrDefault();
			// Appends to the last group only when its date has the message's calendar day;
			// otherwise a new one-message group is added at the end.
			if (dailyMessage != null && dailyMessage.DateRange.Date.Equals(newMessage.CreatedDate.Date))
			{
				var lastItemFormCurrentDay = dailyMessage.DailyMessagesViewModels.LastOrDefault();
				if (lastItemFormCurrentDay != null)
				{
					var sameSenter = lastItemFormCurrentDay.MessageDetailsItem.CreatorDetails.Id.Equals(newMessage.MessageDetailsItem.CreatorDetails.Id);
					var moreThenMinuteFromLastMessage = Math.Abs(newMessage.CreatedDate.Subtract(lastItemFormCurrentDay.CreatedDate).TotalSeconds) >= TimeConstants.SECONDS_IN_MINUTE;
					// The same sender within SECONDS_IN_MINUTE seconds gives IsHead false and
					// IsTail true and takes the tail from the previous item; otherwise the message
					// is both head and tail.
					newMessage.IsHead = !sameSenter || moreThenMinuteFromLastMessage;
					newMessage.IsTail = newMessage.IsHead;

					if(!moreThenMinuteFromLastMessage && sameSenter)
					{
						lastItemFormCurrentDay.IsTail = false;
						newMessage.IsTail = true;
					}
				}
				dailyMessage.DailyMessages.Add(messageModel);
				dailyMessage.DailyMessagesViewModels.Add(newMessage);
			}
			else
			{
				DailyMessage newDailyMessage = new DailyMessage();
				newMessage.IsHead = true;
				newMessage.IsTail = true;
				newDailyMessage.DailyMessages = new List<ChatMessageDetails>();
				newDailyMessage.DailyMessages.Add(messageModel);

				newDailyMessage.DailyMessagesViewModels = new ExtendedObservableCollection<ChatItemCellViewModel>
				{ newMessage };

				preparedMessages.Add(newDailyMessage);
			}
		}

		private List<DailyMessage> GroupMessagesPerDay(
			List<ChatMessageDetails> allMessages,
			ExtendedObservableCollection<DailyMessage> preparedMessages)
		{
			var messageByDates = allMessages.GroupBy(dm => dm.CreatedDate.Date).ToList();

			DailyMessage curDailyMessage = null;

			if (_dailyMessages == null)
			{
				_dailyMessages = new List<DailyMessage>();
			}

			curDailyMessage = _dailyMessages.FirstOrDefault();

			if (curDailyMessage == null)
			{
				// On first load the groups are reversed and added, then the cache is reversed
				// after the last one, so D1, D2, D3 end as D1, D2, D3.
				messageByDates.Reverse();
			}

			foreach (var messageByDate in messageByDates)
			{
				if (curDailyMessage != null && curDailyMessage.DateRange.Date.Equals(messageByDate.FirstOrDefault().CreatedDate.Date))
				{
					// Reversing, appending the reversed group and reversing again prepends the new
					// messages in their own order: [a, b, c] plus [x, y] gives [x, y, a, b, c].
					curDailyMessage.DailyMessages.Reverse();
					curDailyMessage.DailyMessages.AddRange(messageByDate.Reverse().ToList());
					curDailyMessage.DailyMessages.Reverse();
					continue;
				}

				if (curDailyMessage != null)
				{
					// Only the group that was first before this call is compared by date; other
					// dates are inserted at the front one by one, so the later of two ends up
					// first.
					_dailyMessages.Insert(0, new DailyMessage
					{
						DailyMessages = messageByDate.ToList()
					});
				}
				else
				{
					_dailyMessages.Add(new DailyMessage
					{
						DailyMessages = messageByDate.ToList()
					});
					if (messageByDates.IndexOf(messageByDate) == messageByDates.Count - 1)
					{
						_dailyMessages.Reverse();
					}
				}
			}

			return _dailyMessages;
		}
	}
}
