/*
 * One chat in the list of the user's chats: the challenge, its last message and its unread count.
 * Tapping it asks the list to open the challenge chat.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.AllChats
{
    public class AllChatsItemCellViewModel : MvxViewModel
    {
        /// <summary>
        /// Callback from the owning list, run with this cell's Chat when the cell is tapped; the
        /// cell does no navigation of its own.
        /// </summary>
        private readonly Func<ProjectChatInfo, Task> _open;

        /// <summary>
        /// chat must not be null, because every property below reads it without a check.
        /// </summary>
        public AllChatsItemCellViewModel(ProjectChatInfo chat, Func<ProjectChatInfo, Task> open)
        {
            Chat = chat;
            _open = open;
        }

        public ProjectChatInfo Chat { get; }

        public string AvatarUrl => Chat.ImgUrl;
        public string AvatarOreolImage => "avatar_ellipse.svg";
        public string ChallengeTitle => Chat.Name;

        public string LastMessage
        {
            get
            {
                var message = Chat.LastMessage;
                if (message == null)
                {
                    return "No messages yet";
                }

                // The non-greedy pattern removes each tag separately, so "<b>Hi</b> all" becomes
                // "Hi all". A null body becomes an empty string.
                var text = Regex.Replace(message.Message ?? string.Empty, "<.*?>", string.Empty);
                var author = message.CreatorDetails?.FirstName;
                // The author's first name is prefixed only when it is present, e.g. "Ann: Hi all".
                return string.IsNullOrEmpty(author) ? text : $"{author}: {text}";
            }
        }

        public bool IsLastMessageTimeHidden => Chat.LastMessage == null;

        public string CreatedTime
        {
            get
            {
                if (Chat.LastMessage == null)
                {
                    return string.Empty;
                }

                var created = Chat.LastMessage.CreatedDate.ToLocalTime();
                // Messages from today show a 24-hour hour:minute time, and older ones show a
                // day.month.year date, both in local time.
                return created.Date == DateTime.Today ? created.ToString("HH:mm") : created.ToString("dd.MM.yyyy");
            }
        }

        public bool IsAnyUnread => Chat.UnreadMessageCount > 0;
        public string UnreadMessagesCount => Chat.UnreadMessageCount.ToString();

        /// <summary>
        /// A new command is built on each read of the property.
        /// </summary>
        public ICommand OpenChallengeChat => new MvxCommand(async () => await _open(Chat));

        // A message arrived live: it becomes the last one, and counts as unread unless it is the user's own.
        public void Update(ChatMessageDetails message, bool isOwn)
        {
            Chat.LastMessage = message;
            Chat.ModifiedDate = DateTimeOffset.Now;
            if (!isOwn)
            {
                Chat.UnreadMessageCount++;
            }

            // Update mutates the shared ProjectChatInfo. All properties are re-raised because the
            // message text, its time, the time's visibility and the unread count all derive from
            // it.
            RaiseAllPropertiesChanged();
        }
    }
}
