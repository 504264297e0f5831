/*
 * Static enum helpers. They list all values as int-to-name pairs, read Display attribute names and
 * descriptions by reflection, and parse ints or strings into an enum strictly, case-insensitively
 * with a success flag, or with a default fallback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;

namespace Reach.ElvoVia.Enums
{
    public static class EnumerationHelper
    {
        /// <summary>
        /// This needs an int-backed enum, because each boxed value is unboxed to int. If an enum
        /// has two names for one value, Add throws on the repeated key.
        /// </summary>
        public static IDictionary<int, string> GetAll<TEnum>() where TEnum : struct
        {
            var enumType = typeof(TEnum);
            var valueDictionary = new Dictionary<int, string>();

            foreach (var value in Enum.GetValues(enumType))
            {
                string name = Enum.GetName(enumType, value);
                valueDictionary.Add((int)value, name);
            }
            return valueDictionary;
        }

        [Obsolete("Use GetDisplayDescription() or GetDisplayName() instead and decorate your enum with a Display[] atribute appropriately.")]
        public static string StringValue(this Enum value)
        {
            var displayAttribute = value.GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof(DisplayAttribute), false)
                .SingleOrDefault() as DisplayAttribute;

            return displayAttribute != null ? displayAttribute.Description : value.ToString();
        }

        /// <summary>
        /// The field is found by the value's name, so the value must be a single declared member.
        /// If the attribute is present but has no Name, the result is null rather than the member
        /// name.
        /// </summary>
        public static string GetDisplayName(this Enum value)
        {
            var displayAttribute = value.GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof(DisplayAttribute), false)
                .SingleOrDefault() as DisplayAttribute;

            return displayAttribute != null ? displayAttribute.Name : value.ToString();
        }

        public static string GetDisplayDescription(this Enum value)
        {
            var displayAttribute = value.GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof(DisplayAttribute), false)
                .SingleOrDefault() as DisplayAttribute;

            return displayAttribute != null ? displayAttribute.Description : value.ToString();
        }
        /// <summary>
        /// This goes through the string overload, which also accepts numbers. For example, 7 parses
        /// to the value 7 of T even when no member has that value, and names must match case
        /// exactly.
        /// </summary>
        public static T Parse<T>(int value) where T : struct
        {
            return Parse<T>(value.ToString());
        }

        public static T Parse<T>(string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value, false);
        }

        public static bool TryParse<T>(int value, out T obj) where T : struct
        {
            return TryParse(value.ToString(), out obj);
        }

        /// <summary>
        /// Matching ignores case. An ArgumentException, which includes a null value, becomes false
        /// with obj set to default(T).
        /// </summary>
        public static bool TryParse<T>(string value, out T obj) where T : struct
        {
            try
            {
                obj = (T)Enum.Parse(typeof(T), value, true);
            }
            catch (ArgumentException)
            {
                obj = default(T);
                return false;
            }
            return true;
        }

        public static T ParseOrDefault<T>(int value) where T : struct
        {
            return Enum.IsDefined(typeof(T), value) ? Parse<T>(value) : default(T);
        }

        /// <summary>
        /// IsDefined with a string checks member names with exact case, so a numeric string such as
        /// "2" returns default(T), the zero value.
        /// </summary>
        public static T ParseOrDefault<T>(string value) where T : struct
        {
            return Enum.IsDefined(typeof(T), value) ? Parse<T>(value) : default(T);
        }

        public static bool IsDefined<T>(int value) where T : struct
        {
            return Enum.IsDefined(typeof(T), value);
        }

        /// <summary>
        /// Each member's name is compared exactly and case-sensitively; the matching boxed member
        /// is returned, or null if none matches.
        /// </summary>
        public static object EnumValue(string value, Type enumType)
        {
            foreach (var item in Enum.GetValues(enumType))
            {
                if (item.ToString() == value)
                {
                    return item;
                }
            }
            return null;
         }
    }
}
