/*
 * Declares persisted app settings as read-write properties. They cover tutorial and login state,
 * the previous environment, update times per data key, notification and badge flags, tenant and
 * trial details, the billing contact and the theme.
 */
using System;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface ISettings
    {
        // New user ino screen
        bool IsAlreadyViewTutorial { get; set; }

        // Saved credentials
        string LastLogginedUser { get; set; }

        ServiceUrl PrevEnvinronment { get; set; }

        // Local data update time
        Dictionary<string, DateTime> DataUpdateState { get; set; }

        bool NeedToShowNotification { get; set; }

        string CurrentUsername { get; set; }

        /// <summary>
        /// LastOpenAppTime is stored as a string rather than a DateTime.
        /// </summary>
        string LastOpenAppTime { get; set; }

        string NotificationProviderToken { get; set; }

        bool ShouldShowBadge { get; set; }

        bool ShouldShowUnreadMessageBadge { get; set; }

        string OrganzationLogoUrl { get; set; }

        /// <summary>
        /// TenantCreationDate and EndTrialPeriod are DateTime values, unlike LastOpenAppTime.
        /// </summary>
        DateTime TenantCreationDate { get; set; }

        bool HideLastLogginedUserInEnrollmentScreen { get; set; }

        int CountTrialDays { get; set; }

        DateTime EndTrialPeriod { get; set; }

        bool IsTrial { get; set; }

        string ContactBillingEmail { get; set; }

        int CurentTheme { get; set; }
    }
}
