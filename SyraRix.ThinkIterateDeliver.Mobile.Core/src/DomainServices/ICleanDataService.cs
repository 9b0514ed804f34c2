/*
 * Declares a single asynchronous CleanData operation that takes no arguments.
 */
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface ICleanDataService
    {
        Task CleanData();
    }
}
