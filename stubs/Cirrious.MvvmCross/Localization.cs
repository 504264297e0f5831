// Stand-in for MvvmCross 3 localisation and the JsonLocalisation, Json, ResourceLoader and Visibility plugins:
// small replacement of the text provider read from the core's embedded Text/*.json, and the plugin loaders.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Localization;

namespace Cirrious.MvvmCross.Localization
{
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
    }

    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);
    }

    /// <summary>Looks texts of one namespace/type up in the registered IMvxTextProvider.</summary>
    public class MvxLanguageBinder : IMvxLanguageBinder
    {
        readonly string _namespaceName;
        readonly string _typeName;

        public MvxLanguageBinder(string namespaceName, string typeName)
        {
            _namespaceName = namespaceName;
            _typeName = typeName;
        }

        public string GetText(string entryKey) => Mvx.Resolve<IMvxTextProvider>().GetText(_namespaceName, _typeName, entryKey);
    }

    public class MvxDictionaryTextProvider : IMvxTextProvider
    {
        readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        static string Key(string namespaceKey, string typeKey, string name) => namespaceKey + "|" + typeKey + "|" + name;

        public void Add(string namespaceKey, string typeKey, string name, string text) => _texts[Key(namespaceKey, typeKey, name)] = text;

        // A missing entry gives null, so callers can fall back (BaseViewModel: `?? propertyName`).
        public string GetText(string namespaceKey, string typeKey, string name)
            => _texts.TryGetValue(Key(namespaceKey, typeKey, name), out var text) ? text : null;
    }
}

namespace Cirrious.MvvmCross.Plugins.JsonLocalisation
{
    /// <summary>Reads each resource file (a JSON object of string to string) embedded in the assembly of the
    /// concrete builder as "AssemblyName.rootFolder.fileName.json"; absent files are skipped.</summary>
    public abstract class MvxTextProviderBuilder
    {
        readonly string _generalNamespaceKey;
        readonly string _rootFolderForResources;
        IMvxTextProvider _textProvider;

        protected MvxTextProviderBuilder(string generalNamespaceKey, string rootFolderForResources)
        {
            _generalNamespaceKey = generalNamespaceKey;
            _rootFolderForResources = rootFolderForResources;
        }

        protected abstract IDictionary<string, string> ResourceFiles { get; }

        public IMvxTextProvider TextProvider => _textProvider ??= Build();

        MvxDictionaryTextProvider Build()
        {
            var provider = new MvxDictionaryTextProvider();
            var assembly = GetType().Assembly;
            foreach (var file in ResourceFiles)
                using (var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + "." + _rootFolderForResources + "." + file.Value + ".json"))
                    if (stream != null)
                        foreach (var entry in JsonSerializer.Deserialize<Dictionary<string, string>>(stream))
                            provider.Add(_generalNamespaceKey, file.Key, entry.Key, entry.Value);
            return provider;
        }
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded() { }
    }
}

namespace Cirrious.MvvmCross.Plugins.Json
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        /// <summary>
        /// This stub registers nothing. The MvvmCross Json plugin's loader registers an
        /// IMvxJsonConverter, so resolving one here fails unless something else registers it.
        /// </summary>
        public void EnsureLoaded() { }
    }
}

namespace Cirrious.MvvmCross.Plugins.ResourceLoader
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        /// <summary>
        /// This stub registers nothing. The MvvmCross ResourceLoader plugin registers an
        /// IMvxResourceLoader, while texts here come from the embedded resources that
        /// MvxTextProviderBuilder reads.
        /// </summary>
        public void EnsureLoaded() { }
    }
}

namespace Cirrious.MvvmCross.Plugins.Visibility
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded() { }
    }
}
