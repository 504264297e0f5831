/*
 * Configures MvvmCross JSON localisation with "ElvoVia" and "Text", and lists one text resource
 * per view model type in this assembly plus a shared one.
 */
using System.Linq;
using System.Reflection;
using Cirrious.MvvmCross.Plugins.JsonLocalisation;

namespace Reach.ElvoVia.Services
{
    public class TextProviderBuilder : MvxTextProviderBuilder
    {
        public TextProviderBuilder() : base("ElvoVia", "Text")
        { }

        protected override System.Collections.Generic.IDictionary<string, string> ResourceFiles
        {
            get
            {
                // Types named like XViewModel map to themselves, and names starting with Base are
                // skipped. ToDictionary throws if two such types share a simple name.
                var dictionary = this.GetType().GetTypeInfo().Assembly.DefinedTypes
                    .Where(t => t.Name.EndsWith("ViewModel"))
                    .Where(t => !t.Name.StartsWith("Base"))
                    .ToDictionary(
                        t => t.Name,
                        t => t.Name);

                // Add "Shared" (Files within the Resource/Text/Shared folder)
                dictionary["Shared"] = "Shared";

                return dictionary;
            }
        }
    }
}
