/*
 * Declares asynchronous challenge operations: analytics counts, a paged challenge list from a
 * search specification, header and about details by id, joining a challenge, its idea templates,
 * and challenge lists for analytics from a search model.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Dashboard;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IChallengeService
    {
        /// <summary>
        /// allChallenges is optional and defaults to false.
        /// </summary>
        Task<ChallengeAnalyticsCounts> GetAnalyticsInformation(bool allChallenges = false);
        Task<VirtualizationResult<ChallengeListItemModel>> LoadChallengeIdentifiers(ProjectsSearchSpecification projectsSearchSpecification);
        Task<ChallengeHeaderDetailsModel> GetChallngeHeaderById(Guid id);
        Task<ChallengeAboutModel> GetChallengeAboutInfo(Guid challengeId);
        Task JoinChallenge(Guid challengeId);
        Task<List<IdeaTemplateBasicModel>> GetIdeaTemplates(Guid challengeId);
        Task<List<ChallengesForAnalytics>> GetChallengeDataListAsync(SearchModel model);
    }
}
