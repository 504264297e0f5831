namespace Reach.ElvoVia
{
    public static class Constants
    {
        // the partial path to the text file containing a localised string.
        public const string RootFolderForResources = "Text";
        /// <summary>
        /// These are const, so assemblies that use them compile the values in and must be rebuilt
        /// after a change.
        /// </summary>
        public const string GeneralNamespace = "ElvoVia";
        public const string Shared = "Shared";
    }
}
