using System;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess
{
    /// <summary>
    /// A table operation the server rejected during push; the model names the table, entity,
    /// HTTP method and the server's message.
    /// </summary>
    public class SyncException : Exception
    {
        public SyncException(string message, SyncModel model) : base(message)
        {
            Model = model;
        }

        public SyncModel Model { get; }
    }
}
