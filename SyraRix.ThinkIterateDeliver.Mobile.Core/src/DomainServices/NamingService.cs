/*
 * Resolves tenant-specific display names for challenge phases and platform stages from the
 * tenant's naming configuration. When there is no configuration or no matching entry, it falls
 * back to the built-in enum names. The constructor blocks until Init has run, and Init fills the
 * seven name properties, so callers can read them synchronously. Both lookup methods share
 * GetNamingConfig, which fetches the configuration list once and keeps it in _cache for later
 * calls.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class NamingService : INamingService
    {
        /// <summary>
        /// Letter-case pattern of a caller's key, used to give the configured phase name the same
        /// casing as the key.
        /// </summary>
        private enum KeyAttributes : byte
        {
            None,
            CamelCased,
            UperCased
        }

        private readonly ITenantConfigurationReceiver _tenantConfigurationReceiver;

        /// <summary>
        /// Naming entries from the tenant configuration; stays null until a fetch returns a
        /// non-null list, after which that list is reused without refetching.
        /// </summary>
        private System.Collections.Generic.List<NamingConfig> _cache;

        public string LearnPhaseName { get; private set; }

        public string IdeatePhaseName { get; private set; }

        public string VotePhaseName { get; private set; }

        public string ExperimentPhaseName { get; private set; }

        public string IdeateStageName { get; private set; }

        public string IterateStageName { get; private set; }

        public string DeliverStageName { get; private set; }

        public NamingService(ITenantConfigurationReceiver tenantConfigurationReceiver)
        {
            _tenantConfigurationReceiver = tenantConfigurationReceiver;

            // Runs Init on the thread pool and waits for it, so the name properties are populated,
            // or left null after a logged failure, before the constructor returns.
            Task.Run(() => Init()).GetAwaiter().GetResult();
        }

        public async Task Init()
        {
            try
            {
                // Phases are resolved before stages inside one try block, so an exception during
                // the phase lookups also skips the stage lookups.
                await GetChallengePhasePerTenant();
                await GetPlatformStagePerTenant();
            }
            catch(Exception ex)
            {
                Logger.Log($"{ex.Message}");
            }
        }

        public async Task<string> GetPlatformStageName(PlatformStage platformStage)
        {
            var namingConfig = await GetNamingConfig();

            if (namingConfig == null)
            {
                return platformStage.ToString();
            }

            // Only top-level entries count here, because an entry with a ParentPlatformStage
            // describes something nested under a stage, not the stage itself.
            var platformStageConfig = namingConfig.FirstOrDefault(x => x.PlatformStage == platformStage && !x.ParentPlatformStage.HasValue);
            return platformStageConfig != null ? platformStageConfig.Name : platformStage.ToString();
        }

        public async Task<string> GetChallengePhaseName(string key)
        {
            var result = key;

            // key must not be null; it is compared case-insensitively with each ChallengePhases
            // name, so "vote", "Vote" and "VOTE" all select the same phase.
            var keyToCompare = key.ToLowerInvariant();

            ChallengePhases correspondingChallengePhase = ChallengePhases.None;
            foreach (ChallengePhases enumValue in Enum.GetValues(typeof(ChallengePhases)))
            {
                if (keyToCompare == Enum.GetName(typeof(ChallengePhases), enumValue).ToLowerInvariant())
                {
                    correspondingChallengePhase = enumValue;
                    break;
                }
            }

            // Keys that match no phase, and the key "none", come back unchanged without the
            // configuration being read.
            if (correspondingChallengePhase == ChallengePhases.None)
            {
                return key;
            }

            var namingConfig = await GetNamingConfig();
            if (namingConfig == null)
            {
                return key;
            }

            var keyAttributes = GetKeyAttributes(key);
            // Phase entries sit under the Ideate stage and are matched by OrderNumber against the
            // enum's numeric value, so the enum values must line up with the configured order
            // numbers.
            var phaseNamingConfig = namingConfig.FirstOrDefault(x => x.ParentPlatformStage == PlatformStage.Ideate && x.OrderNumber == (short)correspondingChallengePhase);
            if (phaseNamingConfig == null || string.IsNullOrEmpty(phaseNamingConfig.Name))
            {
                return key;
            }

            // The configured name is lowercased and then recased after the key: with a configured
            // name of "Review", the key "VOTE" gives "REVIEW", "Vote" gives "Review" and "vote"
            // gives "review".
            var phaseName = phaseNamingConfig.Name.ToLowerInvariant();
            result = phaseName;
            if (keyAttributes == KeyAttributes.UperCased)
            {
                result = phaseName.ToUpperInvariant();
            }
            else if (keyAttributes == KeyAttributes.CamelCased)
            {
                result = string.Concat(char.ToUpperInvariant(phaseName[0]), phaseName.Substring(1));
            }

            return result;
        }

        public string GetChallengePhaseName(ChallengePhases phase)
        {
            // Returns the names stored by Init instead of reading the configuration; a phase
            // without a case here yields an empty string.
            switch (phase)
            {
                case ChallengePhases.Learn:
                    return LearnPhaseName;

                case ChallengePhases.Ideate:
                    return IdeatePhaseName;

                case ChallengePhases.Vote:
                    return VotePhaseName;

                case ChallengePhases.Experiment:
                    return ExperimentPhaseName;

                default:
                    return string.Empty;
            }
        }

        private async Task GetChallengePhasePerTenant()
        {
            LearnPhaseName = await GetChallengePhaseName("Learn");
            IdeatePhaseName = await GetChallengePhaseName("Ideate");
            VotePhaseName = await GetChallengePhaseName("Vote");
            ExperimentPhaseName = await GetChallengePhaseName("Experiment");
        }

        private async Task GetPlatformStagePerTenant()
        {
            IterateStageName = await GetPlatformStageName(PlatformStage.Iterate);
            IdeateStageName = await GetPlatformStageName(PlatformStage.Ideate);
            DeliverStageName = await GetPlatformStageName(PlatformStage.Deliver);
        }

        private KeyAttributes GetKeyAttributes(string key)
        {
            var result = KeyAttributes.None;
            // A key with no lowercase letters counts as upper-cased; otherwise only the first
            // character decides, so "Learn" is CamelCased and "learn" is None. The key is
            // non-empty here because it already matched an enum name.
            if (key.ToUpperInvariant() == key)
            {
                result = KeyAttributes.UperCased;
            }
            else if (key[0].ToString().ToUpperInvariant()[0] == key[0])
            {
                result = KeyAttributes.CamelCased;
            }

            return result;
        }

        private async Task<System.Collections.Generic.List<NamingConfig>> GetNamingConfig()
        {
            if (_cache != null)
            {
                return _cache;
            }

            if (_tenantConfigurationReceiver == null)
            {
                return null;
            }

            var tenantConfiguration = await _tenantConfigurationReceiver.GetConfiguration(true);
            // A missing configuration leaves _cache null, so the next call asks the receiver
            // again.
            _cache = tenantConfiguration?.NamingConfig;
            return _cache;
        }
    }
}
