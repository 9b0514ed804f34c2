/*
 * States a SignalR hub connection can report, with Connected as 0.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{

    public enum SignalRHubConnectionStates
    {
        Connected,
        Disconnected,
        Faulted,
        LostConnection
    }
}
