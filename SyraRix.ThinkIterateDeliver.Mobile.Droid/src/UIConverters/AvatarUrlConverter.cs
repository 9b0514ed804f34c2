using System;
using System.Globalization;
using MvvmCross;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Extensions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    /// <summary>
    /// Avatar image URL: an absolute URL is kept, a path relative to the tenant ("/files/a.png") is put
    /// under the tenant's web address, and an empty value gives null, so the avatar shows the initials.
    /// </summary>
    public class AvatarUrlConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            if (Uri.IsWellFormedUriString(value, UriKind.Absolute))
            {
                return value;
            }
            var tenantUrl = Mvx.IoCProvider.Resolve<IUserContext>().GetTenantUrl(Mvx.IoCProvider.Resolve<IConfigurationManager>());
            return string.IsNullOrEmpty(tenantUrl) ? null : tenantUrl.TrimEnd('/') + "/" + value.TrimStart('/');
        }
    }
}
