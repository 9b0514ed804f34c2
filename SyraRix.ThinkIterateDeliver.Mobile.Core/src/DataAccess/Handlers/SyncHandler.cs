/*
 * Pushes queued table operations to the server during sync. When the server rejects one, it throws
 * a SyncException carrying the table name, entity id, HTTP method and server message.
 * OnPushCompleteAsync does nothing once a push ends.
 */
using System;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MvvmCross;
using MvvmCross.Navigation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.Handlers
{
    public class SyncHandler : IMobileServiceSyncHandler
    {
        private readonly IDialogService _dialogService;

        public SyncHandler(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public virtual async Task<JObject> ExecuteTableOperationAsync(IMobileServiceTableOperation operation)
        {
            try
            {
                Task<JObject> task = null;
                switch (operation.Kind)
                {
                    // Update operations send the item through the table's UpdateAsync and return
                    // the result as a JObject.
                    case MobileServiceTableOperationKind.Update:
                        task = Task.Run(async () => await operation.Table.UpdateAsync(operation.Item) as JObject);
                        break;
                }

                return await (task ?? operation.ExecuteAsync()); // inserts and deletes go as they are
            }
            catch (MobileServiceInvalidOperationException ioe)
            {
                SyncModel syncModel = new SyncModel();
                syncModel.EntityName = operation.Table.TableName;

                // Guid.Parse needs the id to be GUID text. Any other text throws a FormatException
                // in place of the SyncException.
                string entityId = operation.Item.GetValue("id") == null ? null : operation.Item.GetValue("id").ToString();

                if (!string.IsNullOrEmpty(entityId))
                {
                    syncModel.EntityId = Guid.Parse(entityId);
                    syncModel.RequestMethod = ioe.Request.Method.ToString();
                }

                try
                {
                    // Reads the message field of a JSON object body. If the Response is missing,
                    // the body is not an object, or there is no message field, this throws. The
                    // catch then falls back to the exception's Message and Data.
                    syncModel.ErrorMessage = ioe.Response.Content == null ? null : ((JObject)await ioe.Response.Content.ReadAsAsync<JToken>()).GetValue("message").ToString();
                }
                catch (Exception ex)
                {
                    syncModel.ErrorMessage = ioe.Message + ioe.Data;
                }

                throw new SyncException(syncModel.ErrorMessage, syncModel);
            }
        }

        public virtual Task OnPushCompleteAsync(MobileServicePushCompletionResult result)
        {
            return Task.FromResult(0);
        }
    }
}
