/*
 * Base for migrations. It keeps the store, reports IsRequired as true unless overridden, and
 * offers a column lookup for migrations that depend on the current schema.
 */
using System;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.LocalStore;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.DbMigration
{
    public abstract class BaseMigration : IMigration
    {
        protected AppServiceSQLiteStore _store;
        
        public abstract List<string> SQLCommands { get; }

        protected BaseMigration(AppServiceSQLiteStore store)
        {
            _store = store;
        }

        /// <summary>
        /// With this default, a migration runs on every initialization, so its SQL must tolerate
        /// being repeated.
        /// </summary>
        public virtual bool IsRequired()
        {
            return true;
        }

        protected bool IsColumnIsAvailableInTable(string tableName, string columnName)
        {
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(columnName))
            {
                return false;
            }

            var columnsCommand = SQLHelper.GetAllColumnsInfoInTableCommand(tableName);
            // Rows are keyed by column name, ignoring case, e.g. BusinessObjective matches
            // businessObjective. An absent table yields no rows and so returns false.
            var tableInfoColumns = _store.ExecuteQueryBody(null, columnsCommand, null)
                .ToDictionary(t => t.Value<string>("name"), StringComparer.OrdinalIgnoreCase);

            if (tableInfoColumns != null && tableInfoColumns.Keys.Contains(columnName))
            {
                return true;
            }

            return false;
        }
    }
}
