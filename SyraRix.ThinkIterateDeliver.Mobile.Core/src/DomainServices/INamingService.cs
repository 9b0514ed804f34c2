/*
 * Declares display names for challenge phases and platform stages, both as properties and as
 * lookups by phase, string key or PlatformStage, along with an asynchronous Init.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface INamingService
    {
        string LearnPhaseName { get; }
        string IdeatePhaseName { get; }
        string VotePhaseName { get; }
        string ExperimentPhaseName { get; }
        /// <summary>
        /// There are two GetChallengePhaseName overloads: the ChallengePhases one is synchronous,
        /// and the string-key one returns a Task.
        /// </summary>
        string GetChallengePhaseName(ChallengePhases phase);

        string IdeateStageName { get; }
        string IterateStageName { get; }
        string DeliverStageName { get; }

        Task<string> GetChallengePhaseName(string key);

        Task<string> GetPlatformStageName(PlatformStage platformStage);

        Task Init();
    }
}
