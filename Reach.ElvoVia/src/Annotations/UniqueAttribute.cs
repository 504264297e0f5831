/*
 * Property index attribute whose Unique flag always reads true; setting it has no effect.
 */
using SQLite;
using System;

namespace Reach.ElvoVia.Annotations
{
    [AttributeUsage(System.AttributeTargets.Property)]
    public class UniqueAttribute : IndexedAttribute
    {
        public override bool Unique
        {
            get { return true; }
            set { }
        }
    }
}
