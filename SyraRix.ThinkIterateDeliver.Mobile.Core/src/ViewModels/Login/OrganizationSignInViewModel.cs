/*
 * Wraps an OrganizationModel for the sign-in list. The constructor copies the organization's
 * fields onto this instance. A caller then sets SignInCommand and EnvType, which decide the tenant
 * label shown for it.
 */
using MvvmCross.Commands;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Login
{
    public class OrganizationSignInViewModel : OrganizationModel
    {
        public OrganizationSignInViewModel(OrganizationModel organization)
        {
            LogoUrl = organization.LogoUrl;
            Name = organization.Name;
            IsActiveOrganizationIdentity = organization.IsActiveOrganizationIdentity;
            OrganizationIdentities = organization.OrganizationIdentities;
            Key = organization.Key;
            Description = organization.Description;
            Email = organization.Email;
            Environment = organization.Environment;
            IsSignUpEnabled = organization.IsSignUpEnabled;
            IsFacebookOpenIdEnabled = organization.IsFacebookOpenIdEnabled;
            IsGoogleOpenIdEnabled = organization.IsGoogleOpenIdEnabled;
            IsAppleIdEnabled = organization.IsAppleIdEnabled;
        }

        public IMvxCommand SignInCommand { get; set; }

        public EnvironmentType EnvType { get; set; }

        public bool IsHiddenLogo => string.IsNullOrEmpty(LogoUrl);

        /// <summary>
        /// Outside production the environment name is appended, so Name "Alpha" with an environment
        /// named "Dev" gives "Alpha@Dev". EnvType must be set before this is read, otherwise the
        /// enum's default value decides.
        /// </summary>
        public string TenantName_Env => EnvType == EnvironmentType.Production ? Name : $"{Name}@{Environment.Name}";
    }
}
