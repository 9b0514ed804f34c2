/*
 * Holds a time-unit constant: the number of seconds in a minute.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Helpers
{
    public static class TimeConstants
    {
        public const int SECONDS_IN_MINUTE = 60;
    }
}
