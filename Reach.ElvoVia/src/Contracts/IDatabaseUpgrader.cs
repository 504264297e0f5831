/*
 * Tries to upgrade a database file, optionally using scripts embedded in an assembly.
 */
using System.Reflection;

namespace Reach.ElvoVia.Contracts
{
    public interface IDatabaseUpgrader
    {
        bool TryUpgrade(string dbPath);
        bool TryUpgrade(string dbPath, Assembly assemblyContainingEmbeddedScripts);
    }
}
