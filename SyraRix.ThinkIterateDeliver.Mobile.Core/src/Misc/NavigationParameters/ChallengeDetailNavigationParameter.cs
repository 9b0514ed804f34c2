/*
 * Carries the Guid of the challenge to open plus an optional published idea, and reports the id
 * for logging.
 */
using System;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters
{
    public class ChallengeDetailNavigationParameter : INavigationParameter
    {
        public Guid ChallengeID;
        public IdeaExtendedDetails PublishedIdea { get; set; }

        public ChallengeDetailNavigationParameter(Guid challengeId)
        {
            ChallengeID = challengeId;
        }

        public IDictionary<string, string> GetNavigationParameterLog()
        {
            Dictionary<string, string> logData = new Dictionary<string, string>();
            // Guid is a value type whose ToString always returns text, so this entry is added on
            // every call.
            if (!string.IsNullOrEmpty(ChallengeID.ToString()))
            {
                logData.Add("Challenge Id", ChallengeID.ToString());
            }
            return logData;
        }
    }
}
