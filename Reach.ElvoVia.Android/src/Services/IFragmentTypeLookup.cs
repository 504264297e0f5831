/*
 * Looks up the fragment type for a given view model type, in Try-pattern style.
 */
using System;

namespace Reach.ElvoVia.Android.Services
{
    public interface IFragmentTypeLookup
    {
        bool TryGetFragmentType(Type viewModelType, out Type fragmentType);
    }
}
