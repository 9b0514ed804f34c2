/*
 * Declares recording a page view. Entity id, phase and page type are all optional, and page type
 * defaults to Activity.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces
{
    public interface IPageViewsRecorder
    {
        Task RecordPageView(string entityId = null, short? phase = null, PageType pageType = PageType.Activity);
    }
}
