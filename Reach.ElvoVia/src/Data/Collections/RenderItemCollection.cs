/*
 * A BaseList of RenderItem name/value pairs with lookups by name or by value, plus an Add overload
 * that builds the item from a name and a value.
 */
using System.Xml.Serialization;

namespace Reach.ElvoVia.Data.Collections
{
    public class RenderItemCollection : BaseList<RenderItem>
    {
        /// <summary>
        /// Gets the Value of the item that Find matches on Name; when no item matches, the result
        /// is string.Empty rather than null.
        /// </summary>
        public string this[string name]
        {
            get
            {
                var match = Find(itemBeingChecked => itemBeingChecked.Name == name);
                if (match != null)
                {
                    return match.Value;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the RenderItem that Find matches on Value.
        /// </summary>
        public RenderItem FindByValue(string value)
        {
            return Find(itemBeingChecked => itemBeingChecked.Value == value);
        }

        public void Add(string name, string value)
        {
            Add(new RenderItem(name, value));
        }
    }
}
