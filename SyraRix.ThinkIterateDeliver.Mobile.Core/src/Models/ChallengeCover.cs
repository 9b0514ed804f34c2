/*
 * Challenge cover payload; adds nothing to the shared cover fields.
 */
using Newtonsoft.Json;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class ChallengeCover : BaseChallengeCover
    {
    }
}
