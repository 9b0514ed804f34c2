/*
 * Asks the user to rate the app or give feedback.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
    public interface IRateProvider
    {
        void RequesForRate();

        void RateOrGiveFeedbackApp();
    }
}
