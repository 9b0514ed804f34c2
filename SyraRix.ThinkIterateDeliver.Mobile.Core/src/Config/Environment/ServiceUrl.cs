/*
 * Describes one environment's server set: a discovery URL fixed by environment type, plus token,
 * mobile and root service URLs that are assigned later, with equality defined over those four
 * URLs.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment
{
    public class ServiceUrl : IEquatable<ServiceUrl>
    {
        public EnvironmentType DiscoveryEnvironment { get; set; }
        // TID_DISCOVERY_URL, when set, points discovery at another server; it wins over a saved environment.
        public string DiscoveryService
        {
            get => System.Environment.GetEnvironmentVariable("TID_DISCOVERY_URL") is { Length: > 0 } url ? url : _discoveryService;
            set => _discoveryService = value;
        }
        private string _discoveryService;
        public string EnvironmentKey { get; set; }
        public string STSService { get; set; }
        public string MobileService { get; set; }
        public string RootService { get; set; }

        public ServiceUrl(EnvironmentType environmentType)
        {
            DiscoveryEnvironment = environmentType;
            // Only the discovery URL is known at construction; STSService, MobileService and
            // RootService stay null, so IsEmpty is true until all three are assigned.
            DiscoveryService = GetDiscoveryUrl(environmentType);
        }

        private string GetDiscoveryUrl(EnvironmentType environmentType)
        {
            switch (environmentType)
            {
                case EnvironmentType.Dev:
                    return "https://dev-discovery.staging.example";
                case EnvironmentType.QA:
                    return "https://qa-discovery.staging.example";
                case EnvironmentType.Demo:
                    return "https://demo-discovery.staging.example";
                case EnvironmentType.Stage:
                    return "https://discovery.staging.example";
                case EnvironmentType.Production:
                    return "https://discovery.platform.example";
                default:
                    // Reached only by a value outside the five named members, for example
                    // (EnvironmentType)7.
                    throw new ArgumentException("EnvironmentType");
            }
        }

        public bool Equals(ServiceUrl other)
        {
            if (ReferenceEquals(this, other)) return true;
            // Only this instance is checked for emptiness; an empty instance equals nothing but
            // itself, so two freshly built objects for the same environment compare unequal.
            if (IsEmpty()) return false;

            // EnvironmentKey and DiscoveryEnvironment are not compared, so two sets with identical
            // URLs are equal even under different keys.
            return STSService.Equals(other.STSService) &&
                MobileService.Equals(other.MobileService) &&
                RootService.Equals(other.RootService) &&
                DiscoveryService.Equals(other.DiscoveryService);
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(DiscoveryService)
                || string.IsNullOrEmpty(STSService)
                || string.IsNullOrEmpty(MobileService)
                || string.IsNullOrEmpty(RootService);
        }
    }

    public enum EnvironmentType
    {
        Dev,
        QA,
        Demo,
        Stage,
        Production
    }
}
