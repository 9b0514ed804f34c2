/*
 * Turns a challenge phase into upper-cased display text for bindings. The static ConvertTo lets
 * other code get the same text without going through the binding converter.
 */
using MvvmCross;
using MvvmCross.Converters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Converters
{
    public class ChallengePhasesToStringConverter: MvxValueConverter<ChallengePhases, string>
    {
        protected override string Convert(ChallengePhases value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertTo(value, targetType, parameter, culture);
        }

        public static string ConvertTo(ChallengePhases value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unknown yields an empty string without asking the naming service.
            if (value == ChallengePhases.Unknown)
            {
                return string.Empty;
            }

            // The naming service is resolved from the IoC container on every call. A null name
            // becomes empty before ToUpper, so a blank name gives an empty string.
            return (Mvx.IoCProvider.Resolve<INamingService>().GetChallengePhaseName(value) ?? "").ToUpper();
        }
    }
}
