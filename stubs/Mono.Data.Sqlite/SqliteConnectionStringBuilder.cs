// Stand-in for Mono.Data.Sqlite's SqliteConnectionStringBuilder (Xamarin): the properties DatabaseUpgrader sets,
// kept under Mono's keywords; SqliteConnection translates the resulting string for Microsoft.Data.Sqlite.
using System;
using System.Data.Common;

namespace Mono.Data.Sqlite
{
    public class SqliteConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string DataSource
        {
            get { return (string)Value("Data Source"); }
            set { this["Data Source"] = value; }
        }

        public int Version
        {
            get { return Convert.ToInt32(Value("Version") ?? 3); }
            set { this["Version"] = value; }
        }

        public int DefaultTimeout
        {
            get { return Convert.ToInt32(Value("Default Timeout") ?? 30); }
            set { this["Default Timeout"] = value; }
        }

        public bool UseUTF16Encoding
        {
            get { return Convert.ToBoolean(Value("UseUTF16Encoding") ?? false); }
            set { this["UseUTF16Encoding"] = value; }
        }

        private object Value(string keyword)
        {
            object value;
            return TryGetValue(keyword, out value) ? value : null;
        }
    }
}
