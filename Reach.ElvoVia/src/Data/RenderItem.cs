/*
 * Pairs a display name with a value, a selected flag and a nested collection of attribute items;
 * ToString returns the name.
 */
using Reach.ElvoVia.Data.Collections;

namespace Reach.ElvoVia.Data
{
    public class RenderItem
    {
        public RenderItem(string name, string value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// These strings equal the names of the Name and Value properties, so renaming either
        /// property means updating them too.
        /// </summary>
        public const string DisplayMember = "Name";
        public const string ValueMember = "Value";

        #region Props

        public string Name { get; set; }

        public string Value { get; set; }

        public bool Selected { get; set; }

        /// <summary>
        /// Starts as an empty collection, but the setter accepts null, which Attributes would then
        /// return.
        /// </summary>
        private RenderItemCollection _attributes = new RenderItemCollection();

        public RenderItemCollection Attributes
        {
            get { return _attributes; }
            set
            {
                _attributes = value;
            }
        }

        #endregion
    
        #region Overrides

        public override string ToString()
        {
            return Name;
        }

        #endregion

    }
}
