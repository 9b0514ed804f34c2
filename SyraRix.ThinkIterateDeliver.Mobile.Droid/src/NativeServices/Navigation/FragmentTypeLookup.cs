/*
 * Finds the fragment that shows a view model: every concrete MvxFragment<TViewModel> of this app,
 * keyed by its TViewModel (the first one found wins when two fragments show the same view model).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.NativeServices.Navigation
{
    public class FragmentTypeLookup : IFragmentTypeLookup
    {
        private readonly Dictionary<Type, Type> _fragmentTypes;

        public FragmentTypeLookup()
        {
            _fragmentTypes = typeof(FragmentTypeLookup).Assembly.GetTypes()
                .Where(type => type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters)
                .Select(type => (Fragment: type, ViewModel: ViewModelTypeOf(type)))
                .Where(pair => pair.ViewModel != null)
                .GroupBy(pair => pair.ViewModel)
                .ToDictionary(group => group.Key, group => group.First().Fragment);
        }

        public bool TryGetFragmentType(Type viewModelType, out Type fragmentType)
        {
            return _fragmentTypes.TryGetValue(viewModelType, out fragmentType);
        }

        private static Type ViewModelTypeOf(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(MvxFragment<>))
                {
                    return type.GetGenericArguments()[0];
                }
            }
            return null;
        }
    }
}
