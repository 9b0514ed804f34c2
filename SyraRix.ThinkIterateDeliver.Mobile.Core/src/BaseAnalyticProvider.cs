/*
 * Base class for analytics providers. Subclasses implement Log and LogError. GetUserInfo adds the
 * current user's UID and tenant key to a property dictionary, resolving the user context from the
 * MvvmCross IoC container on first use.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System.Collections.Generic;
using MvvmCross;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core
{
    public abstract class BaseAnalyticProvider
    {
        private IUserContext _userContext;

        protected BaseAnalyticProvider()
        {
        }

        public void SetUserInfo()
        {
            _userContext = Mvx.IoCProvider.Resolve<IUserContext>();
        }

        protected IDictionary<string, string> GetUserInfo(IDictionary<string, string> args)
        {
            // A null argument gets a new dictionary. A non-null one is modified in place and
            // returned.
            if (args == null)
            {
                args = new Dictionary<string, string>();
            }

            if (_userContext == null)
            {
                SetUserInfo();
            }

            if (_userContext != null)
            {
                // Add throws if the caller's dictionary already holds either key.
                args.Add("UserId", _userContext.UID);
                args.Add("TenantKey", _userContext.TenantKey);
            }
            return args;
        }

        public abstract void Log(string name, IDictionary<string, string> properties = null);

        public abstract void LogError(System.Exception exception, IDictionary<string, string> properties = null);
    }
}
