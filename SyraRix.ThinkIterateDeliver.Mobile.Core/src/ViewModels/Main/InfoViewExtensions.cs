/*
 * Maps each InfoViewType to its banner text. The generic error wording depends on the device OS,
 * and the device service is resolved from the IoC container on every call.
 */
using MvvmCross;
using MvvmCross.ViewModels;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Main
{
    public static class InfoViewExtensions
    {
        public static string GetMessage(this InfoViewType type)
        {
            var deviceService = Mvx.IoCProvider.Resolve<IDevice>();

            switch (type)
            {
                case InfoViewType.NoConnection:
                    return "No Internet Connection";

                case InfoViewType.SomethingWentWrong:
                    return deviceService.OS == OS.iOS ? "Sorry, something went wrong." : "Something went wrong";

                case InfoViewType.Connecting:
                    return "Connecting ...";

                case InfoViewType.LostConnection:
                    return "Lost connection";

                case InfoViewType.NoConnectionButYouCanStillPost:
                    return "No Internet connection but you can still post while offline.";
            }

            // Any value not listed above, None included, falls through to the same OS-dependent
            // text as SomethingWentWrong.
            return deviceService.OS == OS.iOS ? "Sorry, something went wrong." : "Something went wrong";
        }
    }
}
