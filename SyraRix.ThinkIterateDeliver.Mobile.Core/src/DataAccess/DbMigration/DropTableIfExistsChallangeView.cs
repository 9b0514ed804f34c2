/*
 * Drops the ChallengeView table. It does not override IsRequired, so it runs on every
 * initialization, and IF EXISTS turns the repeated runs into no-ops.
 */
using System;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.LocalStore;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.DbMigration
{
    public class DropTableIfExistsChallangeView : BaseMigration
    {
        public DropTableIfExistsChallangeView(AppServiceSQLiteStore store)
            : base(store)
        { }

        public override List<String> SQLCommands => GetSQls();

        private List<string> GetSQls()
        {
            var sql1 = "DROP TABLE IF EXISTS [ChallengeView]";
            return new List<string>() { sql1};
        }
    }
}
