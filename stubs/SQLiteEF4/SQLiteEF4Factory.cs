// Adapter (outside code, not part of the product): makes Mono's EF4 (System.Data.Entity) run on
// System.Data.SQLite 2.0.4 with the System.Data.SQLite.Linq 1.0.115.5 provider services.
// Registered under the invariant name "System.Data.SQLite" in each program's DbProviderFactories.
// - points |DataDirectory| at $SHAREPOINTSCAN_DATA (default ~/.local/share/SharePointScan);
// - serves EF4's XSD schemas (missing from Mono's System.Data.Entity) from this assembly;
// - builds the provider manifest itself (the Linq provider calls a method that 2.0.4 no longer has);
// - gives every connection the SQL functions the generated SQL calls and Int32 integer columns.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.SQLite;
using System.Reflection;
using System.Xml;

namespace SQLiteEF4
{
    public sealed class SQLiteEF4Factory : DbProviderFactory, IServiceProvider
    {
        public static readonly SQLiteEF4Factory Instance = new SQLiteEF4Factory();

        static SQLiteEF4Factory()
        {
            // The database server's place: |DataDirectory| in the connection strings is this folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", Environment.GetEnvironmentVariable("SHAREPOINTSCAN_DATA")
                ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SharePointScan"));
            AppDomain.CurrentDomain.ResourceResolve += (sender, args) =>
                args.Name.StartsWith("System.Data.Resources.") ? typeof(SQLiteEF4Factory).Assembly : null;
        }

        public override DbConnection CreateConnection()
        {
            var connection = new SQLiteConnection();
            connection.StateChange += (sender, e) =>
            {
                if (e.CurrentState != ConnectionState.Open) return;
                connection.Flags |= SQLiteConnectionFlags.UseConnectionTypes;
                connection.AddTypeMapping("INTEGER", DbType.Int32, true);
                connection.BindFunction(new SQLiteFunctionAttribute("last_rows_affected", 0, FunctionType.Scalar),
                    new SQLiteInvokeDelegate((name, args) => connection.Changes), null);
                connection.BindFunction(new SQLiteFunctionAttribute("CHARINDEX", 2, FunctionType.Scalar),
                    new SQLiteInvokeDelegate((name, args) => Convert.ToString(args[1]).IndexOf(Convert.ToString(args[0]), StringComparison.Ordinal) + 1), null);
            };
            return connection;
        }

        public override DbCommand CreateCommand() { return new SQLiteCommand(); }
        public override DbParameter CreateParameter() { return new SQLiteParameter(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new SQLiteConnectionStringBuilder(); }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(DbProviderServices) ? Services.Instance : null;
        }

        private sealed class Services : DbProviderServices
        {
            internal static readonly Services Instance = new Services();
            private static readonly DbProviderServices Stock = (DbProviderServices)((IServiceProvider)System.Data.SQLite.Linq.SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));
            private DbProviderManifest manifest;

            protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
            {
                return Stock.CreateCommandDefinition(providerManifest, commandTree);
            }

            protected override string GetDbProviderManifestToken(DbConnection connection)
            {
                return "ISO8601";
            }

            protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
            {
                // The stock constructor parses the token through the removed method: run its two
                // steps here, with the default settings (ISO8601 dates).
                if (manifest != null) return manifest;
                const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                Type type = Stock.GetType().Assembly.GetType("System.Data.SQLite.Linq.SQLiteProviderManifest");
                object created = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
                XmlReader reader = (XmlReader)type.GetMethod("GetProviderManifest", any).Invoke(null, null);
                type.BaseType.GetConstructor(any, null, new[] { typeof(XmlReader) }, null).Invoke(created, new object[] { reader });
                type.GetMethod("SetFromOptions", any).Invoke(created, new object[] { new SortedList<string, string>() });
                return manifest = (DbProviderManifest)created;
            }
        }
    }
}
