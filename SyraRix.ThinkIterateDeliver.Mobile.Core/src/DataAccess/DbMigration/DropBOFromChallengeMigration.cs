/*
 * Removes the businessObjective column from Challenge by rebuilding the table. The steps are:
 * create the new layout under a temporary name, copy the rows across, drop the old table, then
 * rename the new table to the old name.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.LocalStore;
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.DbMigration
{
    public class DropBOFromChallengeMigration : BaseMigration
    {
        private const string TableName = "Challenge";
        private const string ColumnName = "businessObjective";

        public DropBOFromChallengeMigration(AppServiceSQLiteStore store)
            : base(store)
        { }

        /// <summary>
        /// Runs only while the column exists. Once a rebuild succeeds, this migration is skipped on
        /// later starts.
        /// </summary>
        public override bool IsRequired()
        {
            return IsColumnIsAvailableInTable(TableName, ColumnName);
        }

        public override List<String> SQLCommands => GetSQls();

        private List<string> GetSQls()
        {
            // The new table is built under a temporary name and takes the old name only after the
            // rows are copied and the old table is dropped.
            var sql1 = " CREATE TABLE IF NOT EXISTS[Challenge_new] ([id] TEXT PRIMARY KEY, [name] TEXT, [description] TEXT, [departmentId] TEXT, [fieldId] TEXT, [processType] TEXT, [challengePhase] TEXT, [imgUrl] TEXT, [createdBy] TEXT, [ideasCount] INTEGER, [commentsCount] INTEGER, [contributorsCount] INTEGER,  [isClosed] BOOLEAN, [onHoldStatus] TEXT, [isUrgent] BOOLEAN, [totalUserCount] INTEGER, [votingType] TEXT, [assignedUserCount] INTEGER, [createdAt] DATETIME, [updatedAt] DATETIME, [version] BLOB, [deleted] BOOLEAN); ";
            // The INSERT has no column list. The SELECTed columns map by position onto the columns
            // of the CREATE above, so both lists must stay in the same order.
            var sql2 = " INSERT INTO Challenge_new SELECT  id, name, description, departmentId, fieldId, processType, challengePhase, imgUrl, createdBy, ideasCount, commentsCount, contributorsCount, isClosed, onHoldStatus, isUrgent, totalUserCount, votingType, assignedUserCount, createdAt, updatedAt, version, deleted FROM Challenge; ";
            var sql3 = "DROP TABLE [Challenge]; ";
            var sql4 = "ALTER TABLE Challenge_new RENAME TO Challenge; ";
            return new List<string>() { sql1, sql2, sql3, sql4 };
        }
    }
}
