/*
 * Holds the ServerConfiguration the app reads its server URLs from, built with the Release
 * strategy, so Production is the default and all five environments can be chosen.
 */
using MvvmCross;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Config
{
    public interface IConfigurationManager
    {
        ServerConfiguration ServerContext { get; }
    }

    public class ConfigurationManager : IConfigurationManager
    {
        public ServerConfiguration ServerContext { get; }

        public ConfigurationManager()
        {
            // Resolved from the MvvmCross container during construction, so ISecureStorageService
            // must be registered before this manager is created.
            var secureStorageService = Mvx.IoCProvider.Resolve<ISecureStorageService>();

            //set strategy here
            ServerContext = new ServerConfiguration(
                new ReleaseConfiguration(),
                secureStorageService);
        }
    }
}
