/*
 * Runs the listed schema migrations against the store during initialization, in list order, and
 * each migration decides for itself whether it applies. A database with no tables skips migration
 * entirely and reports success. Statements go through the store's public body methods, so each
 * runs once without retries.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.LocalStore;
using System;
using System.Linq;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.DbMigration
{
    public class DbSchemaMigrationService
    {
        private readonly AppServiceSQLiteStore _store;

        public DbSchemaMigrationService(AppServiceSQLiteStore store)
        {
            _store = store;
        }

        public bool Migrate()
        {
            var migrations = MigrationSet.GetMigrations(_store);
            // Returns true in both cases: when there is nothing to run, or when there are no
            // tables yet to change.
            if (!migrations.Any() || !IsExistsTablesPresentInDB())
            {
                return true;
            }

            var migrationsCount = migrations.Count;
            var executedMigrationsCount = 0;

            try
            {
                foreach (var migration in migrations)
                {
                    var isSuccess = RunMigration(migration);
                    if (isSuccess)
                    {
                        ++executedMigrationsCount;
                    }
                }
            }
            catch (Exception ex)
            {
                // The first exception stops all remaining migrations. It is logged and Migrate
                // returns false.
                Logger.LogError(ex.Message);
                return false;
            }

            return migrationsCount == executedMigrationsCount;
        }

        private bool IsExistsTablesPresentInDB()
        {
            var allTablesCommand = SQLHelper.GetAllTableNamesInDbCommand();
            return _store.ExecuteQueryBody(null, allTablesCommand, null).Any();
        }

        private bool RunMigration(IMigration migration)
        {
            // A migration that is not required still counts as done.
            if (!migration.IsRequired())
            {
                return true;
            }

            var count = migration.SQLCommands.Count;
            var runCount = 0;
            foreach (var sql in migration.SQLCommands)
            {                
                _store.ExecuteNonQueryBody(sql);
                ++runCount;
            }

            return count == runCount;
        }

    }
}
