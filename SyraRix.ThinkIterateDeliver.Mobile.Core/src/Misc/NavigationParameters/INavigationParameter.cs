/*
 * Lets a navigation parameter expose its contents as string key–value pairs for logging.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.NavigationParameters
{
    public interface INavigationParameter
    {
        IDictionary<string, string> GetNavigationParameterLog();
    }
}
