/*
 * Messenger message reporting whether the unread-chats badge should show. The flag is fixed at
 * construction.
 */
using MvvmCross.Plugin.Messenger;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Messages
{
    public class AllChatsIsAnyUnreadInfoMessage : MvxMessage
    {
        public bool IsUnreadMessageBadgeVisible { get; private set; }

        public AllChatsIsAnyUnreadInfoMessage(object sender, bool isUnreadMessageBadgeVisible) : base(sender)
        {
            IsUnreadMessageBadgeVisible = isUnreadMessageBadgeVisible;
        }
    }
}
