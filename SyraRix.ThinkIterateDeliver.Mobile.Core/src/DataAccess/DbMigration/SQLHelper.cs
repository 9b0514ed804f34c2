namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.DbMigration
{
    public static class SQLHelper
    {
        public static string GetAllTableNamesInDbCommand()
        {
            return $"SELECT name FROM sqlite_master WHERE type='table'";
        }

        public static string GetAllColumnsInfoInTableCommand(string tableName)
        {
            return $"PRAGMA table_info({tableName})";
        }
    }
}
