/*
 * An observable list of validation indicators that can also be read and written by property name.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;

namespace Reach.ElvoVia.ViewModels.Validation
{
    public class ValidationCollection : ObservableCollection<ValidationIndicator>
    {
        public ValidationIndicator this[string propertyName]
        {
            // Returns null when no indicator has this name. If several share the name, the first
            // one wins.
            get { return this.Items.FirstOrDefault(v => v.PropertyName == propertyName); }
            set
            {
                // When an indicator for the name exists, it is replaced in place. Otherwise the
                // value is appended.
                var exists = this.Items.FirstOrDefault(a => a.PropertyName == propertyName);

                if (exists == null)
                {
                    // Writing to Items directly skips the collection's own insert and replace
                    // handling, so no CollectionChanged event fires. Only the "Item[]" property
                    // change is raised.
                    this.Items.Add(value);
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                }
                else
                {
                    var index = this.Items.IndexOf(exists);
                    this.Items[index] = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                }
            }
        }
        
    }
}
