// Stand-in for the Azure Mobile Apps SQLite local store: one table per type holding (id, json) rows, over Microsoft.Data.Sqlite, values always passed as parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.SQLiteStore
{
    public class TableDefinition
    {
        public TableDefinition(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// Each table here holds only an id column and one JSON text column, while the real SQLite
    /// store creates one column per serialized member of the type passed to DefineTable&lt;T&gt;.
    /// </summary>
    public class MobileServiceSQLiteStore : IMobileServiceLocalStore
    {
        private readonly SqliteConnection _connection;
        private readonly object _sync = new object();
        private readonly Dictionary<string, TableDefinition> _tables = new Dictionary<string, TableDefinition>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _created = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public MobileServiceSQLiteStore(string fileName)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            _connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = fileName, Pooling = false }.ToString());
        }

        internal void Define(string tableName)
        {
            lock (_sync)
            {
                _tables[tableName] = new TableDefinition(tableName);
            }
        }

        public virtual Task InitializeAsync()
        {
            foreach (var table in _tables.Keys.ToList())
            {
                EnsureTable(table);
            }
            return Task.CompletedTask;
        }

        public Task<IList<JObject>> ReadAsync(string tableName)
        {
            EnsureTable(tableName);
            IList<JObject> rows = ExecuteQueryInternal(tableName, $"SELECT [json] FROM {Quote(tableName)}", null)
                .Select(r => (JObject)Json.Parse((string)r["json"])).ToList();
            return Task.FromResult(rows);
        }

        public Task<JObject> LookupAsync(string tableName, string id)
        {
            EnsureTable(tableName);
            var row = ExecuteQueryInternal(tableName, $"SELECT [json] FROM {Quote(tableName)} WHERE [id] = @id", new Dictionary<string, object> { ["@id"] = id }).FirstOrDefault();
            return Task.FromResult(row == null ? null : (JObject)Json.Parse((string)row["json"]));
        }

        /// <summary>
        /// ignoreMissingColumns is ignored and every item is stored whole, while the real store
        /// throws for a member with no defined column unless this flag is true.
        /// </summary>
        public Task UpsertAsync(string tableName, IEnumerable<JObject> items, bool ignoreMissingColumns)
        {
            EnsureTable(tableName);
            var sql = $"INSERT OR REPLACE INTO {Quote(tableName)} ([id], [json]) VALUES (@id, @json)";
            InTransaction(items.Select(item => new Dictionary<string, object>
            {
                ["@id"] = Json.Id(item) ?? throw new ArgumentException($"An item for table '{tableName}' has no id."),
                ["@json"] = item.ToString(Formatting.None)
            }).ToList(), sql);
            return Task.CompletedTask;
        }

        public Task DeleteAsync(string tableName, IEnumerable<string> ids)
        {
            EnsureTable(tableName);
            var sql = $"DELETE FROM {Quote(tableName)} WHERE [id] = @id";
            InTransaction(ids.Select(id => new Dictionary<string, object> { ["@id"] = id }).ToList(), sql);
            return Task.CompletedTask;
        }

        protected virtual IList<JObject> ExecuteQueryInternal(string tableName, string sql, IDictionary<string, object> parameters)
        {
            TableDefinition table = null;
            if (tableName != null)
            {
                lock (_sync)
                {
                    table = _tables.TryGetValue(tableName, out var defined) ? defined : new TableDefinition(tableName);
                }
            }
            return ExecuteQueryInternal(table, sql, parameters);
        }

        // Each row comes back as {column: value}.
        protected virtual IList<JObject> ExecuteQueryInternal(TableDefinition table, string sql, IDictionary<string, object> parameters)
        {
            lock (_sync)
            {
                using var command = CreateCommand(sql, parameters);
                using var reader = command.ExecuteReader();
                var rows = new List<JObject>();
                while (reader.Read())
                {
                    var row = new JObject();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? JValue.CreateNull() : new JValue(reader.GetValue(i));
                    }
                    rows.Add(row);
                }
                return rows;
            }
        }

        protected virtual void ExecuteNonQueryInternal(string sql, IDictionary<string, object> parameters)
        {
            lock (_sync)
            {
                using var command = CreateCommand(sql, parameters);
                command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            _connection.Dispose();
        }

        private SqliteCommand CreateCommand(string sql, IDictionary<string, object> parameters)
        {
            if (_connection.State != System.Data.ConnectionState.Open)
            {
                _connection.Open();
            }
            var command = _connection.CreateCommand();
            command.CommandText = sql;
            foreach (var parameter in parameters ?? new Dictionary<string, object>())
            {
                command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
            }
            return command;
        }

        // Runs one statement per parameter set inside a single transaction (the lock is re-entrant on this thread).
        private void InTransaction(IList<Dictionary<string, object>> parameterSets, string sql)
        {
            if (parameterSets.Count == 0)
            {
                return;
            }
            lock (_sync)
            {
                ExecuteNonQueryInternal("BEGIN", null);
                try
                {
                    foreach (var parameters in parameterSets)
                    {
                        ExecuteNonQueryInternal(sql, parameters);
                    }
                    ExecuteNonQueryInternal("COMMIT", null);
                }
                catch
                {
                    ExecuteNonQueryInternal("ROLLBACK", null);
                    throw;
                }
            }
        }

        /// <summary>
        /// Tables are created on first use, so a name never passed to Define still works, while the
        /// real store throws for a table that was not defined.
        /// </summary>
        private void EnsureTable(string tableName)
        {
            lock (_sync)
            {
                if (_created.Contains(tableName))
                {
                    return;
                }
                ExecuteNonQueryInternal($"CREATE TABLE IF NOT EXISTS {Quote(tableName)} ([id] TEXT PRIMARY KEY, [json] TEXT NOT NULL)", null);
                _created.Add(tableName);
            }
        }

        // Table names come from type names; they are checked, never taken from data.
        private static string Quote(string tableName)
        {
            if (string.IsNullOrEmpty(tableName) || !tableName.All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                throw new ArgumentException($"'{tableName}' is not a valid table name.");
            }
            return "[" + tableName + "]";
        }
    }

    public static class MobileServiceSQLiteStoreExtensions
    {
        public static void DefineTable<T>(this MobileServiceSQLiteStore store)
            => store.Define(new MobileServiceContractResolver().ResolveTableName(typeof(T)));
    }
}
