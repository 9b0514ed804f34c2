// Stand-in for MvvmCross's value converters: converter base classes, the name registry, and the visibility plugin's platform-neutral converter.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Binding;

namespace MvvmCross.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>Pass-through converter: subclasses override what they convert.</summary>
    public abstract class MvxValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value;
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }

    public abstract class MvxValueConverter<TFrom> : IMvxValueConverter
    {
        /// <summary>
        /// Only a failed TryCoerce gives MvxBindingConstant.UnsetValue, here and in the two-type
        /// class below. An exception thrown by a subclass's Convert or ConvertBack propagates.
        /// MvvmCross instead catches any exception from the cast or the conversion and returns
        /// UnsetValue.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => MvxValueCoercion.TryCoerce(value, typeof(TFrom), out var from) ? Convert((TFrom)from, targetType, parameter, culture) : MvxBindingConstant.UnsetValue;

        protected virtual object Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => MvxValueCoercion.TryCoerce(value, typeof(TFrom), out var from) ? Convert((TFrom)from, targetType, parameter, culture) : MvxBindingConstant.UnsetValue;

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => MvxValueCoercion.TryCoerce(value, typeof(TTo), out var to) ? ConvertBack((TTo)to, targetType, parameter, culture) : MvxBindingConstant.UnsetValue;

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public interface IMvxValueConverterRegistry
    {
        void AddOrOverwrite(string name, IMvxValueConverter converter);
        void AddOrOverwriteFrom(Assembly assembly);
    }

    public interface IMvxValueConverterLookup
    {
        IMvxValueConverter Find(string converterName);
    }

    /// <summary>Converters by name. Scanning an assembly registers each public converter with a parameterless constructor under its
    /// class name, and also under that name minus a "ValueConverter" or "Converter" suffix.</summary>
    public class MvxValueConverterRegistry : IMvxValueConverterRegistry, IMvxValueConverterLookup
    {
        private readonly ConcurrentDictionary<string, IMvxValueConverter> _converters = new ConcurrentDictionary<string, IMvxValueConverter>();

        public void AddOrOverwrite(string name, IMvxValueConverter converter) => _converters[name] = converter;

        public void AddOrOverwriteFrom(Assembly assembly)
        {
            var types = assembly.GetTypes().Where(t => t.IsPublic && !t.IsAbstract && !t.IsGenericTypeDefinition
                && typeof(IMvxValueConverter).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
            foreach (var type in types)
            {
                IMvxValueConverter converter;
                try { converter = (IMvxValueConverter)Activator.CreateInstance(type); }
                catch (Exception e) { Console.Error.WriteLine($"[mvx] converter {type.Name} not registered: {e.GetBaseException().Message}"); continue; }
                foreach (var name in NamesFor(type))
                    AddOrOverwrite(name, converter);
            }
        }

        public static IEnumerable<string> NamesFor(Type type)
        {
            yield return type.Name;
            foreach (var suffix in new[] { "ValueConverter", "Converter" })
                if (type.Name.EndsWith(suffix) && type.Name.Length > suffix.Length)
                {
                    yield return type.Name.Substring(0, type.Name.Length - suffix.Length);
                    yield break;
                }
        }

        public IMvxValueConverter Find(string converterName)
            => converterName != null && _converters.TryGetValue(converterName, out var converter) ? converter : null;
    }
}

namespace MvvmCross.UI
{
    public enum MvxVisibility { Visible, Hidden, Collapsed }
}

namespace MvvmCross.Plugin.Visibility
{
    using MvvmCross.Converters;
    using MvvmCross.UI;

    /// <summary>Truthy values (true, non-zero, non-empty, non-null) are Visible, others Collapsed; parameter "inverted" flips it.
    /// A platform turns MvxVisibility into its own view state.</summary>
    public class MvxVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visible = IsTruthy(value);
            if (parameter is string s && s.Equals("inverted", StringComparison.OrdinalIgnoreCase))
                visible = !visible;
            return visible ? MvxVisibility.Visible : MvxVisibility.Collapsed;
        }

        public static bool IsTruthy(object value) => value switch
        {
            null => false,
            bool b => b,
            string s => s.Length > 0,
            int i => i != 0,
            long l => l != 0,
            double d => d != 0,
            float f => f != 0,
            decimal m => m != 0,
            _ => true,
        };
    }

    public class MvxInvertedVisibilityValueConverter : MvxVisibilityValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => (MvxVisibility)base.Convert(value, targetType, parameter, culture) == MvxVisibility.Visible ? MvxVisibility.Collapsed : MvxVisibility.Visible;
    }
}

namespace MvvmCross.Plugin.Color
{
    using MvvmCross.Converters;

    /// <summary>Parses "#RGB", "#RRGGBB" or "#AARRGGBB" strings into an ARGB int; a platform converts that into its color type.</summary>
    public class MvxRGBValueConverter : MvxValueConverter<string, int>
    {
        protected override int Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            var hex = (value ?? "").TrimStart('#');
            if (hex.Length == 3)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6)
                hex = "FF" + hex;
            return int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb) ? argb : 0;
        }
    }
}
