/*
 * Exposes typed app preferences on top of a Plugin.Settings store. Each property reads its value
 * with a fixed default and writes it with add-or-update under its key. Most keys come from nameof,
 * so renaming one of those properties means values saved under the old name are no longer read.
 * Structured values (ServiceUrl, a dictionary) are stored as JSON strings. Three notification
 * values go to the separate "notification" file, and everything else uses the default store.
 * Nothing is cached here, so every get and set goes straight to the store.
 */
using Plugin.Settings.Abstractions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment;
using Newtonsoft.Json;

using System;

using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class Settings : ISettings
    {
        /// <summary>
        /// The wrapped store that every property reads from and writes to.
        /// </summary>
        private readonly Plugin.Settings.Abstractions.ISettings _inner;

        /// <summary>
        /// Passed as the file argument only by NeedToShowNotification, CurrentUsername and
        /// LastOpenAppTime, which keeps those three apart from the default store.
        /// </summary>
        private const string localNotificationFileName = "notification";
        /// <summary>
        /// Fixed string keys, unlike the nameof keys, do not change if a property is renamed.
        /// </summary>
        private const string keyToNeedToShowNotificationProperty = "needToShowNotification";
        private const string keyToCurrentUserNameNotificationProperty = "currentUsername";
        private const string keyToCurrentUserLastAppOpenTimeProperty = "lastAppOpenTime";
        private const string keyNotificationProvidedToken = "token";
        private const string keyShouldShownBadge = "shouldShownBadge";
        private const string keyShouldShownUnreadMessageBadge = "shouldShownUnreadMessageBadge";

        public Settings(Plugin.Settings.Abstractions.ISettings inner)
        {
            _inner = inner;
        }

        public string LastLogginedUser
        {
            get => _inner.GetValueOrDefault(nameof(LastLogginedUser), string.Empty);
            set => _inner.AddOrUpdateValue(nameof(LastLogginedUser), value);
        }

        public bool HideLastLogginedUserInEnrollmentScreen
        {
            get => _inner.GetValueOrDefault(nameof(HideLastLogginedUserInEnrollmentScreen), false);
            set => _inner.AddOrUpdateValue(nameof(HideLastLogginedUserInEnrollmentScreen), value);
        }

        public DateTime TenantCreationDate
        {
            // This date is returned whenever no value has been stored yet.
            get => _inner.GetValueOrDefault(nameof(TenantCreationDate), new DateTime(2017, 01, 02));
            set => _inner.AddOrUpdateValue(nameof(TenantCreationDate), value);
        }

        public ServiceUrl PrevEnvinronment
        {
            // The default is a serialized Dev ServiceUrl, so the deserializer always receives JSON
            // even on first run. Each get returns a new object, so changing its fields saves
            // nothing until it is assigned back.
            get => JsonConvert.DeserializeObject<ServiceUrl>(_inner.GetValueOrDefault(nameof(PrevEnvinronment), JsonConvert.SerializeObject(new ServiceUrl(EnvironmentType.Dev))));
            set
            {
                var json = JsonConvert.SerializeObject(value);
                _inner.AddOrUpdateValue(nameof(PrevEnvinronment), json);
            }
        }

        public Dictionary<string, DateTime> DataUpdateState
        {
            // Each get deserializes a fresh dictionary, so to update one entry read it, change it
            // and assign it back, e.g. var s = DataUpdateState; s["k"] = DateTime.Now;
            // DataUpdateState = s;
            get => JsonConvert.DeserializeObject<Dictionary<string, DateTime>>(_inner.GetValueOrDefault(nameof(DataUpdateState), JsonConvert.SerializeObject(new Dictionary<string, DateTime>())));
            set
            {
                var json = JsonConvert.SerializeObject(value);
                _inner.AddOrUpdateValue(nameof(DataUpdateState), json);
            }   
        }

        public bool NeedToShowNotification
        {
            // Defaults to true, so the notification shows until something stores false.
            get => _inner.GetValueOrDefault(keyToNeedToShowNotificationProperty, true, localNotificationFileName);
            set => _inner.AddOrUpdateValue(keyToNeedToShowNotificationProperty, value, localNotificationFileName);
        }

        public string CurrentUsername
        {
            get => _inner.GetValueOrDefault(keyToCurrentUserNameNotificationProperty, string.Empty, localNotificationFileName);
            set => _inner.AddOrUpdateValue(keyToCurrentUserNameNotificationProperty, value, localNotificationFileName);
        }

        public string LastOpenAppTime
        {
            get => _inner.GetValueOrDefault(keyToCurrentUserLastAppOpenTimeProperty, string.Empty, localNotificationFileName);
            set => _inner.AddOrUpdateValue(keyToCurrentUserLastAppOpenTimeProperty, value, localNotificationFileName);
        }

        public string NotificationProviderToken
        {
            // Unlike the other notification values, the token, badge and unread-badge flags are
            // kept in the default store rather than the "notification" file.
            get => _inner.GetValueOrDefault(keyNotificationProvidedToken, string.Empty);
            set => _inner.AddOrUpdateValue(keyNotificationProvidedToken, value);
        }

        public bool ShouldShowBadge 
        {
            get => _inner.GetValueOrDefault(keyShouldShownBadge, false);
            set => _inner.AddOrUpdateValue(keyShouldShownBadge, value);
        }

        public bool ShouldShowUnreadMessageBadge
        {
            get => _inner.GetValueOrDefault(keyShouldShownUnreadMessageBadge, false);
            set => _inner.AddOrUpdateValue(keyShouldShownUnreadMessageBadge, value);
        }

        public string OrganzationLogoUrl
        {
            get => _inner.GetValueOrDefault(nameof(OrganzationLogoUrl), string.Empty);
            set => _inner.AddOrUpdateValue(nameof(OrganzationLogoUrl), value);
        }

        public bool IsAlreadyViewTutorial
        {
            get => _inner.GetValueOrDefault(nameof(IsAlreadyViewTutorial), false);
            set => _inner.AddOrUpdateValue(nameof(IsAlreadyViewTutorial), value);
        }

        public int CountTrialDays
        {
            get => _inner.GetValueOrDefault(nameof(CountTrialDays), 0);
            set => _inner.AddOrUpdateValue(nameof(CountTrialDays), value);
        }
        public DateTime EndTrialPeriod
        {
            // While nothing is stored, the default is computed from DateTime.Now on every read, so
            // the returned date moves forward: a read today and a read tomorrow differ by one day.
            get => _inner.GetValueOrDefault(nameof(EndTrialPeriod), DateTime.Now.AddDays(30));
            set => _inner.AddOrUpdateValue(nameof(EndTrialPeriod), value);
        }

        public bool IsTrial
        {
            get => _inner.GetValueOrDefault(nameof(IsTrial), false);
            set => _inner.AddOrUpdateValue(nameof(IsTrial), value);
        }

        public string ContactBillingEmail
        {
            get => _inner.GetValueOrDefault(nameof(ContactBillingEmail), string.Empty);
            set => _inner.AddOrUpdateValue(nameof(ContactBillingEmail), value);
        }

        public int CurentTheme
        {
            get => _inner.GetValueOrDefault(nameof(CurentTheme), 8);
            set => _inner.AddOrUpdateValue(nameof(CurentTheme), value);
        }
    }
}
