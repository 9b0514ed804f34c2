/*
 * Bit flags for project access: Internal, External and Private are 2, 4 and 8, so All, Default and
 * the appended alias each equal 2|4|8 = 14.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    [Flags]
    public enum ProjectAccessTypes : short
    {
        None = 0,
        Internal = 2,
        External = 4,
        Private = 8,
        All = Internal | External | Private,
        Default = All,
        // names 003 uses
        ProjectAccessType_ThoroughOutSyrarix = All
    }
}
