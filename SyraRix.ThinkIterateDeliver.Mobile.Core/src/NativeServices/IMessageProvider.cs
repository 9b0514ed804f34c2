/*
 * Arranges chat messages into DailyMessage entries: one call fills the prepared collection from a
 * full list, the other adds a single new message.
 */
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.CustomTypes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Think;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
    public interface IMessageProvider
    {
        void PrepareMessages(List<ChatMessageDetails> allMessages, ExtendedObservableCollection<DailyMessage> preparedMessages);

        /// <summary>
        /// Works on the same preparedMessages collection that PrepareMessages fills.
        /// </summary>
        void ProcessedNewMessage(ChatMessageDetails messageModel, ChatItemCellViewModel message,
            ExtendedObservableCollection<DailyMessage> preparedMessages);
    }
}
