/*
 * Builds a map once, at construction, from each view model type to the fragment type that shows
 * it, by reflecting over the fragment views of this assembly. TryGetFragmentType then answers from
 * that map alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;

namespace Reach.ElvoVia.Android.Services
{
    /// <summary>
    /// Finds the fragment of this assembly that shows a view model: each MvxFragment&lt;TViewModel&gt;
    /// shows its TViewModel.
    /// </summary>
    public class FragmentTypeLookup : IFragmentTypeLookup
    {
        private readonly Dictionary<Type, Type> _FragmentTypes;

        public FragmentTypeLookup()
        {
            // Abstract types and fragment views that do not derive from MvxFragment<> are left
            // out; two fragments for the same view model make ToDictionary throw.
            _FragmentTypes = GetType().Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(IMvxFragmentView).IsAssignableFrom(t))
                .Select(t => new { Fragment = t, ViewModel = FindViewModelType(t) })
                .Where(p => p.ViewModel != null)
                .ToDictionary(p => p.ViewModel, p => p.Fragment);
        }

        private static Type FindViewModelType(Type fragmentType)
        {
            // Walks up the base types, so a fragment that derives from a subclass of
            // MvxFragment<T> still maps to T.
            for (var type = fragmentType; type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(MvxFragment<>))
                    return type.GetGenericArguments()[0];
            }
            return null;
        }

        public bool TryGetFragmentType(Type viewModelType, out Type fragmentType)
        {
            // Returns false and sets fragmentType to null when no fragment shows the view model.
            return _FragmentTypes.TryGetValue(viewModelType, out fragmentType);
        }
    }
}
