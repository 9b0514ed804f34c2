/*
 * Declares loading all category groups, with pullFromServer defaulting to false, plus a settable
 * short count of category groups.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Categories;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces
{
    public interface IChallengeCategoryService
    {
        short CountCategotyGroups { get; set; }

        Task<List<CategoryGroup>> GetAllCategoryGroups(bool pullFromServer = false);
    }
}
