/*
 * Fixed set of role name strings, with a case-insensitive check of whether a given string is one
 * of them.
 */
using System;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Security
{
    public static class RoleNames
    {
        public const string VPOfInnovations = "VPofInnovations";
        public const string InnovationsDirector = "InnovationsDirector";
        public const string Contributor = "Contributor";
        public const string ITAdmin = "ITAdmin";
        public const string Designer = "Designer";
        public const string TechSME = "TechSME";
        public const string CoPilot = "CoPilot";
        public const string AccountManager = "AccountManager";
        public const string SaaSAdmin = "SaaSAdmin";

        /// <summary>
        /// Lists all nine role constants that IsRoleValid accepts.
        /// </summary>
        private static readonly string[] AllRoles = { VPOfInnovations, InnovationsDirector, Contributor, ITAdmin,
            Designer, TechSME, CoPilot, AccountManager, SaaSAdmin };

        public static bool IsRoleValid(string role)
        {
            // Comparison ignores case, so "contributor" is valid. Role must not be null, since
            // Equals is called on it.
            return AllRoles.Any(r => role.Equals(r, StringComparison.OrdinalIgnoreCase));
        }
    }
}
