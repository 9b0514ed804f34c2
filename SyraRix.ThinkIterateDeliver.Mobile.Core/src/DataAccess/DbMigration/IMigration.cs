using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.DbMigration
{
    public interface IMigration
    {
        /// <summary>
        /// Determines whether the migration commands are required to execute. 
        /// </summary>
        bool IsRequired();
        /// <summary>
        /// Gets the SQL commands.
        /// </summary>
        List<string> SQLCommands { get; }
    }
}
