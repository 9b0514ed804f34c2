/*
 * Build strategy offering Dev, QA, Demo and Production, leaving out Stage, and starting on Dev;
 * the entries are the shared ServiceUrl instances from InfrastructureSetup.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Config
{
    public class DebugConfiguration : IBuildConfiguration
    {
        public List<ServiceUrl> AwailableEnvironments() => new List<ServiceUrl>
        {
                InfrastructureSetup.GetServers(EnvironmentType.Dev),
                InfrastructureSetup.GetServers(EnvironmentType.QA),
                InfrastructureSetup.GetServers(EnvironmentType.Demo),
                InfrastructureSetup.GetServers(EnvironmentType.Production),
        };

        public ServiceUrl DefaultEnvironment() => InfrastructureSetup.GetServers(EnvironmentType.Dev);
    }
}
