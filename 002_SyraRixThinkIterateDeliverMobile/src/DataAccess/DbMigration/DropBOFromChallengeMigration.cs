/*
 * Removes the businessObjective column from Challenge by rebuilding the table. The steps are:
 * rename the old table, create the new layout, copy the rows across, then drop the old table.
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
            // The rename must come first, because the new table takes the old name.
            var sql1 = "ALTER TABLE Challenge RENAME TO temp_table; ";
            var sql2 = " CREATE TABLE IF NOT EXISTS[Challenge] ([id] TEXT PRIMARY KEY, [name] TEXT, [description] TEXT, [departmentId] TEXT, [fieldId] TEXT, [processType] TEXT, [challengePhase] TEXT, [imgUrl] TEXT, [createdBy] TEXT, [ideasCount] INTEGER, [commentsCount] INTEGER, [contributorsCount] INTEGER,  [isClosed] BOOLEAN, [onHoldStatus] TEXT, [isUrgent] BOOLEAN, [totalUserCount] INTEGER, [votingType] TEXT, [assignedUserCount] INTEGER, [createdAt] DATETIME, [updatedAt] DATETIME, [version] BLOB, [deleted] BOOLEAN); ";
            // The INSERT has no column list. The SELECTed columns map by position onto the columns
            // of the CREATE above, so both lists must stay in the same order.
            var sql3 = " INSERT INTO Challenge SELECT  id, name, description, departmentId, fieldId, processType, challengePhase, imgUrl, createdBy, ideasCount, commentsCount, contributorsCount, isClosed, onHoldStatus, isUrgent, totalUserCount, votingType, assignedUserCount, createdAt, updatedAt, version, deleted FROM temp_table; ";
            var sql4 = "DROP TABLE [temp_table]; ";
            return new List<string>() { sql1, sql2, sql3, sql4 };
        }
    }
}
