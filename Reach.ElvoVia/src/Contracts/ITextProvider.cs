/*
 * Looks up localised strings by key, from a named resource file or shared.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface ITextProvider
    {
        string GetLocalisedString(string key, string resourceFileName);
        string GetSharedLocalisedString(string key);
    }
}
