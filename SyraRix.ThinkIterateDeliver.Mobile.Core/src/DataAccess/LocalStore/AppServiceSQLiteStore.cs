using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.DbMigration;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.LocalStore
{
    public class AppServiceSQLiteStore : Microsoft.WindowsAzure.MobileServices.SQLiteStore.MobileServiceSQLiteStore
    {
        /// <summary>
        /// When set, each row returned by a query is written to the log.
        /// </summary>
        private readonly bool _logResults;
        /// <summary>
        /// When set, every parameter is logged as key:value before the statement runs.
        /// </summary>
        private readonly bool _logParameters;
		private readonly IEncryptionKeyManager _encryptionPasswordManager;
		/// <summary>
		/// Static count of constructed stores across all instances. It is only reported inside
		/// error messages.
		/// </summary>
		private static int InstanceCount = 0;

        public AppServiceSQLiteStore(string fileName, IEncryptionKeyManager encryptionPasswordManager, bool logResults = false, bool logParameters = false) 
            : base(fileName)
        {
            _logResults = logResults;
            _logParameters = logParameters;
			_encryptionPasswordManager = encryptionPasswordManager;
			InstanceCount++;
        }

        public override Task InitializeAsync()
        {
			ExecuteNonQueryInternal(_encryptionPasswordManager.ActivationString, null);
			ExecuteNonQueryInternal(_encryptionPasswordManager.InitializationString, null);
			MigrateDbSchema();

			return base.InitializeAsync();
		}

		/// <summary>
		/// With retryCount 2, a query gets three attempts. Failures on attempts 1 and 2 are logged
		/// and followed by a 100 ms wait. A failure on attempt 3 throws the detailed exception
		/// wrapping the last error. A success on any attempt returns at once.
		/// </summary>
		protected override IList<JObject> ExecuteQueryInternal(string tableName, string sql, IDictionary<string, object> parameters)
		{
			//In current moment reties is just a workaround to avoid random faults in SQL call hugging on direct failing with data sync.
			int retryCount = 2;
			int attemptsCount = 0;
			do
			{
				attemptsCount++;
				try
				{
					return ExecuteQueryBody(tableName, sql, parameters);
				}
				catch (Exception ex)
				{
					// Parameters are flattened for the message, e.g. [@p0]='abc' [@p1]='5'. Null
					// or empty parameters give an empty string.
					var stringParameters = parameters == null || !parameters.Any()
					   ? string.Empty
					   : string.Join(" ", parameters.Select(x => $"[{x.Key}]='{x.Value}'"));

					var exceptionWithDetails = new Exception($"Unable to execute query {sql} for table {tableName} with parameters {stringParameters} Instance count: {InstanceCount}", ex);
					
					if (attemptsCount <= retryCount)
					{
						Logger.Log($"Received exception on {attemptsCount} Exception: {exceptionWithDetails}");
						// Blocks the calling thread for 100 ms, because this override is
						// synchronous.
						Task.Run(async () => { await Task.Delay(100); }).GetAwaiter().GetResult();
					}
					else
					{
						Logger.Log("Excited maximum attempts limit, throwing exception");
						throw exceptionWithDetails;
					}
					continue;
				}
			} while (attemptsCount <= retryCount);

			// Every loop pass either returns or throws, so this line is never reached. It only
			// satisfies C#'s need for the method to end in a return or throw.
			throw new Exception("this code is unrechable.");
		}

		protected override void ExecuteNonQueryInternal(string sql, IDictionary<string, object> parameters)
		{
			//In current moment reties is just a workaround to avoid random faults in SQL call hugging on direct failing with data sync.
			int retryCount = 2;
			int attemptsCount = 0;
			do
			{
				attemptsCount++;
				try
				{
					ExecuteNonQueryBody(sql, parameters);
					//call was sucessfull, no need to retry.
					return;
				}
				catch (Exception ex)
				{
					var stringParameters = parameters == null || !parameters.Any()
					   ? string.Empty
					   : string.Join(" ", parameters.Select(x => $"[{x.Key}]='{x.Value}'"));

					var exceptionWithDetails = new Exception($"Unable to execute non query {SqlForLog(sql)} with parameters {stringParameters} Instance count: {InstanceCount}", ex);

					if (attemptsCount <= retryCount)
					{
						Logger.Log($"Received exception on {attemptsCount} Exception: {exceptionWithDetails}");
						Task.Run(async () => { await Task.Delay(100); }).GetAwaiter().GetResult();
					}
					else
					{
						Logger.Log("Excited maximum attempts limit, throwing exception");
						throw exceptionWithDetails;
					}
					continue;
				}
			} while (attemptsCount <= retryCount);

			throw new Exception("this code is unrechable.");
		}

        /// <summary>
        /// Entry point for migrations. It logs and runs one statement once, outside the retry loop.
        /// </summary>
        public void ExecuteNonQueryBody(string sql)
        {
            ExecuteNonQueryBody(sql, null);            
        }

		private void PrintDictionary(IDictionary<string, object> dictionary)
		{
			if (dictionary == null) { return; }

			foreach (var item in dictionary)
			{
				Logger.Log("{0}:{1}", item.Key, item.Value);
			}
		}

		/// <summary>
		/// Logs the SQL exactly as given, without masking. It optionally logs the parameters and
		/// each returned row.
		/// </summary>
		private IList<JObject> ExecuteQueryBody(string tableName, string sql, IDictionary<string, object> parameters)
		{
			Logger.Log("{0}", sql);

			if (_logParameters)
			{
				PrintDictionary(parameters);
			}

			IList<JObject> result = base.ExecuteQueryInternal(tableName, sql, parameters);

			if (_logResults && result != null)
			{
				foreach (JObject res in result)
				{
					Logger.Log("{0}", res);
				}
			}

			return result;
		}

		/// <summary>
		/// Public twin of the query body, which migrations call with a null table. It calls the
		/// base directly, so a failure throws on the first attempt.
		/// </summary>
		public IList<JObject> ExecuteQueryBody(TableDefinition tableName, string sql, IDictionary<string, object> parameters)
		{
			Logger.Log("{0}", sql);

			if (_logParameters)
			{
				PrintDictionary(parameters);
			}

			IList<JObject> result = base.ExecuteQueryInternal(tableName, sql, parameters);

			if (_logResults && result != null)
			{
				foreach (JObject res in result)
				{
					Logger.Log("{0}", res);
				}
			}

			return result;
		}

		private void ExecuteNonQueryBody(string sql, IDictionary<string, object> parameters)
		{
			Logger.Log(SqlForLog(sql));

			if (_logParameters)
			{
				PrintDictionary(parameters);
			}

            base.ExecuteNonQueryInternal(sql, parameters);
        }

		private static string SqlForLog(string sql)
		{
			if (sql != null && sql.TrimStart().StartsWith("PRAGMA", StringComparison.OrdinalIgnoreCase) && sql.Contains("="))
			{
				return "PRAGMA [value hidden]";
			}
			return sql;
		}

        /// <summary>
        /// Builds a migration service bound to this store and runs it synchronously. Exceptions
        /// thrown by migration statements are caught and logged inside Migrate.
        /// </summary>
        private void MigrateDbSchema()
		{
			var migrationService = new DbSchemaMigrationService(this);
			migrationService.Migrate();
		}
	}
}
