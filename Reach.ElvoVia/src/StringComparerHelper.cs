/*
 * Supplies a case-insensitive string comparer, preferring the invariant-culture one when the
 * running framework exposes it.
 */
using System;
using System.Reflection;

using Cirrious.CrossCore;

namespace Reach.ElvoVia
{
    internal static class StringComparerHelper
    {
        /// <summary>
        /// Only available in .NET 4.0 +, PCL 4-
        /// </summary>
        private static readonly PropertyInfo ComparerPropertyInfo;
        static StringComparerHelper()
        {
            // Looked up by reflection once, in the static constructor. It is null when the
            // property doesn't exist, which DefaultStringComparer treats as absent.
            ComparerPropertyInfo = typeof (StringComparer).GetProperty("InvariantCultureIgnoreCase",
                                                                       BindingFlags.Public | BindingFlags.Static);
        }
        public static StringComparer DefaultStringComparer
        {
            get
            {
                // Otherwise ordinal ignore-case comparison is used.
                return ComparerPropertyInfo == null
                           ? StringComparer.OrdinalIgnoreCase
                           : (StringComparer) ComparerPropertyInfo.GetValue(null, null);
            }
        }
    }
}
