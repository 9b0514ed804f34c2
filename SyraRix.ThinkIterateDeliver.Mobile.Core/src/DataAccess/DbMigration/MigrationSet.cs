/*
 * Returns the migrations in the order the migration service runs them. They are rebuilt on each
 * call, bound to the given store, and run on every store initialization.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.LocalStore;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.DbMigration
{
    public static class MigrationSet
    {
        public static List<IMigration> GetMigrations(AppServiceSQLiteStore store)
        {
            return new List<IMigration>()
            {
                new DropBOFromChallengeMigration(store),
                new DropTableIfExistsChallangeView(store),
            };
        }
    }
}
