/*
 * Builds the tenant's web address from the user's OrgType and the current environment key. For 'B'
 * the tenant key goes in the URL path, and for 'S' it becomes part of the host name. Stage uses
 * the apptest domain without a prefix, Production uses the app domain, and Dev, QA and Demo add
 * the lower-cased environment key as a prefix.
 */
using System;


namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions
{
    public static class TenantExtentions
    {
        public static string GetTenantUrl(this Security.IUserContext _userContext, Config.IConfigurationManager _configurationManager)
        {
            switch (_userContext.OrgType)
            {
                // For example, QA with tenant key t1 gives host qa-open under the apptest domain,
                // with path t1.
                case 'B':
                switch (_configurationManager.ServerContext.Current.EnvironmentKey)
                {
                        // The key match is case-sensitive, so a value such as "dev" reaches the
                        // default branch and throws.
                        case "Dev":
                        case "QA":
                            return "https://" + _configurationManager.ServerContext.Current.EnvironmentKey.ToLower() + "-open.apptest.example/" + _userContext.TenantKey;
                        case "Demo":
                            return "https://" + _configurationManager.ServerContext.Current.EnvironmentKey.ToLower() + "-open.apptest.example/" + _userContext.TenantKey;
                        case "Stage":
                            return "https://open.apptest.example/" + _userContext.TenantKey;
                    case "Production":
                            return "https://open.app.example/" + _userContext.TenantKey;
                        default:
                            // Any environment key not listed throws, so callers cannot get a
                            // partial address.
                            throw new ArgumentException("EnvironmentType");
                }
                // For example, Dev with tenant key t1 gives host dev-t1 under the apptest domain,
                // while Production gives t1 under the app domain.
                case 'S':
                switch (_configurationManager.ServerContext.Current.EnvironmentKey)
                {
                    case "Dev":
                    case "QA":
                            return "https://" + _configurationManager.ServerContext.Current.EnvironmentKey.ToLower() + "-" + _userContext.TenantKey + ".apptest.example";
                    case "Demo":
                            return "https://" + _configurationManager.ServerContext.Current.EnvironmentKey.ToLower() + "-" + _userContext.TenantKey + ".apptest.example";
                    case "Stage":
                            return "https://" + _userContext.TenantKey + ".apptest.example";
                        case "Production":
                            return "https://" + _userContext.TenantKey + ".app.example";
                    default:
                            throw new ArgumentException("EnvironmentType");
                }
            default:
                    // Any other OrgType returns an empty string instead of throwing, so callers
                    // must check for that.
                    return string.Empty;
            }
        }
    }
}
