/*
 * Carries an email address and the organizations found for it as one navigation parameter; both
 * are fixed at construction and the sequence reference is stored as given.
 */
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels.Login
{
    public sealed class OrganizationsNavigationModel
    {
        public string Email { get; private set; }

        public IEnumerable<OrganizationModel> Organizations { get; private set; }

        public OrganizationsNavigationModel(string email, IEnumerable<OrganizationModel> organizations)
        {
            Email = email;
            Organizations = organizations;
        }
    }
}
