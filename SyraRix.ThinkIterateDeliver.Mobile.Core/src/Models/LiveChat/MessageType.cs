/*
 * Direction of a chat message, with Incoming as the zero default.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public enum MessageType
    {
        Incoming,
        Outgoing
    }
}
