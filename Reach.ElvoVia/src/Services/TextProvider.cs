/*
 * Resolves localised strings by key through the MvvmCross text provider. Shared strings come from
 * the "Shared" resource, and all other strings come from a resource file that the caller names.
 */
using Reach.ElvoVia.Contracts;
using Cirrious.MvvmCross.Localization;

namespace Reach.ElvoVia.Services
{
    public class TextProvider : ITextProvider
    {
        /// <summary>
        /// All lookups use the fixed namespace "ElvoVia"; only the type name changes.
        /// </summary>
        public TextProvider(IMvxTextProvider mvxTextProvider)
        {
            MvxTextProvider = mvxTextProvider;
        }

        /// <summary>
        /// Works like GetLocalisedString with "Shared" as the resource file name.
        /// </summary>
        public string GetSharedLocalisedString(string key)
        {
            return MvxTextProvider.GetText("ElvoVia", "Shared", key);
        }

        /// <summary>
        /// The public setter lets the underlying provider be replaced after construction.
        /// </summary>
        public IMvxTextProvider MvxTextProvider { get; set; }

        public string GetLocalisedString(string key, string resourceFileName)
        {
            return MvxTextProvider.GetText("ElvoVia", resourceFileName, key);
        }
    }
}
