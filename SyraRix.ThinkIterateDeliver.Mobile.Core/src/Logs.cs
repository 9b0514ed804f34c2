/*
 * Shared MvvmCross log, resolved at type initialization, so the log provider must be registered
 * first.
 */
using MvvmCross;
using MvvmCross.Logging;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core
{
    public static class Logs
    {
        public static IMvxLog Instance { get; } = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor("SyraRix.ThinkIterateDeliver.Mobile");
    }
}
