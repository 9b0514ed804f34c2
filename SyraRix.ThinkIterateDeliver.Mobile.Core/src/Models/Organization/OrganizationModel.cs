/*
 * Organisation record with identity, environment and sign-in option settings.
 */
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization
{
    public class OrganizationModel
    {
        /// <summary>
        /// One static value shared by every instance. It is built from a DateTime of unspecified
        /// kind, so the offset it gets is the local time-zone offset when the class is first used.
        /// </summary>
        private static DateTimeOffset _default = new DateTimeOffset(new DateTime(2017, 1, 2));
        public OrganizationModel()
        {
            // CreatedDate starts at the shared default until it is set.
            CreatedDate = _default;
        }

        public long Id { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Key { get; set; }
        public string Email { get; set; }
        public string LogoUrl { get; set; }
        public bool IsActiveOrganizationIdentity { get; set; }
        public IEnumerable<OrganizationIdentity> OrganizationIdentities { get; set; }
        public EnvironmentModel Environment { get; set; }
        public bool IsSignUpEnabled { get; set; }
        public bool IsFacebookOpenIdEnabled { get; set; }
        public bool IsGoogleOpenIdEnabled { get; set; }
        public bool IsAppleIdEnabled { get; set; }
        /// <summary>
        /// Organisation type held as a single char.
        /// </summary>
        public char Type { get; set; }
    }
}
