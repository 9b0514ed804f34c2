/*
 * Maps a view model type to its fragment type, using the try-get pattern.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid
{
    public interface IFragmentTypeLookup
    {
        bool TryGetFragmentType(Type viewModelType, out Type fragmentType);
    }
}
