/*
 * Memberless marker attribute restricted to properties by its usage.
 */
using System;

namespace Reach.ElvoVia.Annotations
{
    [AttributeUsage(System.AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }
}
