/*
 * Maps each EnvironmentType to a single ServiceUrl created once when the class is initialized, so
 * every caller asking for the same environment receives the same mutable object.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment
{
    public static class InfrastructureSetup
    {
        private static Dictionary<EnvironmentType, ServiceUrl> environments =
            new Dictionary<EnvironmentType, ServiceUrl>
            {
                { EnvironmentType.Dev, new ServiceUrl(EnvironmentType.Dev) },
                { EnvironmentType.QA, new ServiceUrl(EnvironmentType.QA) },
                { EnvironmentType.Demo, new ServiceUrl(EnvironmentType.Demo) },
                { EnvironmentType.Stage, new ServiceUrl(EnvironmentType.Stage) },
                { EnvironmentType.Production, new ServiceUrl(EnvironmentType.Production) },
            };

        public static ServiceUrl GetServers(EnvironmentType environment)
        {
            ServiceUrl serverConfig;

            // All five enum values are present, so a miss only happens for a value cast from
            // outside the enum; it is logged and null is returned, which callers must handle.
            if (!environments.TryGetValue(environment, out serverConfig))
            {
                Logger.Log($"ERR: No servers found for {environment.ToString()}");
            }

            return serverConfig;
        }
    }
}
