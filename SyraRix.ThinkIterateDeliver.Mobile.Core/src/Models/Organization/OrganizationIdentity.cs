/*
 * One identity setup of an organisation: allowed domains, string key-value configuration, identity
 * type and an active flag.
 */
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization
{
    public class OrganizationIdentity
    {
        public IEnumerable<string> AllowedDomains { get; set; }
        /// <summary>
        /// Settings are stored as untyped string pairs.
        /// </summary>
        public Dictionary<string, string> Configuration { get; set; }
        public IdentityType IdentityType { get; set; }
        public bool IsActive { get; set; }
    }
}
