using MvvmCross.Converters;
using System;
using System.Globalization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.ValueConverters
{
    public class AtachmentsSizeToStringConverter : MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return SizeSuffix(value);
        }

        public string SizeSuffix(int value, int decimalPlaces = 1)
        {
            string[] SizeSuffixes = { "bytes", "Kb", "Mb", "Gb", "Tb", "Pb", "Eb", "Zb", "Yb" };
            if (decimalPlaces < 0) { throw new ArgumentOutOfRangeException("decimalPlaces"); }
            if (value < 0) { return "-" + SizeSuffix(-value, 1); }
            if (value == 0) { return string.Format("{0:n"+ decimalPlaces.ToString() +"} bytes", 0); }

            // mag is 0 for bytes, 1 for KB, 2, for MB, etc.
            int mag = (int)Math.Log(value, 1024);

            // 1L << (mag * 10) == 2 ^ (10 * mag) 
            // [i.e. the number of bytes in the unit corresponding to mag]
            decimal adjustedSize = (decimal)value / (1L << (mag * 10));

            // make adjustment when the value is large enough that
            // it would round up to 1000 or more
            if (Math.Round(adjustedSize, decimalPlaces) >= 1000)
            {
                mag += 1;
                adjustedSize /= 1024;
            }

            return string.Format("({0} {1})", Math.Round(adjustedSize, decimalPlaces), SizeSuffixes[mag]);
        }
    }
}
