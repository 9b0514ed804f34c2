/*
 * Basic challenge search filter on top of SearchModel.
 */
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think
{
    public class ChallengeBasicFilterModel : SearchModel
    {
        public ChallengeProgressFilter ChallengeProgress { get; set; }
        public ChallengePhases ChallengePhase { get; set; }
        public List<ChallengeRelatedFilter> RelatedToMe { get; set; }

        /// <summary>
        /// Non-null only when SearchQuery starts with "#"; it then removes every "#", so "#ai#ml"
        /// gives "aiml" and "ai" gives null.
        /// </summary>
        public string SearchTagQuery => !string.IsNullOrEmpty(SearchQuery) && SearchQuery.StartsWith("#") ? SearchQuery.Replace("#", "") : null;
    }
}
