/*
 * Declares draft idea operations for a user: paged search, add, update, load by id, delete and
 * publish.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces
{
    public interface IDraftIdeaService
    {
        /// <summary>
        /// take is required and comes before skip, which defaults to 0; pullFromServer defaults to
        /// true.
        /// </summary>
        Task<VirtualizationResult<DraftIdeaListItemModel>> GetDraftIdeas(string userId, int take, int skip = 0, bool pullFromServer = true, string searchKey = "");

        Task<DraftIdeaListItemModel> UpdateItemAsync(DraftIdeaListItemModel idea);

        /// <summary>
        /// Add takes a DraftIdeaModel and returns the DraftIdeaListItemModel form.
        /// </summary>
        Task<DraftIdeaListItemModel> AddNewItemAsync(DraftIdeaModel idea);

        Task<DraftIdeaModel> GetItemAsync(Guid id);

        Task DeleteItemAsync(Guid id);

        Task PublishItemAsync(DraftIdeaListItemModel idea);
    }
}
