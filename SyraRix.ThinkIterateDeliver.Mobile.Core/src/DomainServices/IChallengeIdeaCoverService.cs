/*
 * Declares one asynchronous operation on idea covers for a challenge given by string id.
 */
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IChallengeIdeaCoverService
    {
        Task GetUnprocessedIdeasCoversForChallenge(string challengeId);
    }
}
