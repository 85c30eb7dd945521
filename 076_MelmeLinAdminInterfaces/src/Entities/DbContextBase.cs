/*
 * Wraps an Entity Framework context so that every save stamps audit dates, bumps version counters
 * and turns deletes into updates, and so that update failures surface as CommonDbUpdateException,
 * wrapping a UniqueKeyViolatedException when SQL Server reports a duplicate key.
 * GetDbContextInstance hands out contexts: inside an ambient transaction it reuses one context per
 * type per thread, kept in a thread-static map and counted by m_Counter, and tears them down when
 * the transaction completes; otherwise it builds a fresh context that owns its connection. Dispose
 * mirrors that split. The raw SQL helpers open the connection if needed, bind arguments as @q0,
 * @q1… through CreateParameter, and close the connection only if they opened it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Transactions;
using MelmeLin.Admin.Interfaces.DataObject;
using MelmeLin.Admin.Interfaces.EntityFramework;
using MelmeLin.Admin.Interfaces.Localization;
using MelmeLin.Common.Database.Dictionaries;
using log4net;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <summary>
	/// Provides access to the model of the application.
	/// </summary>
	public class DbContextBase : DbContext, IDisposable, IDbContextBase
	{
		private static readonly ILog Logger = LogManager.GetLogger("DatabaseManager");
		/// <summary>
		/// Read once per process by the static constructor; a missing or unparsable appSetting
		/// leaves it false.
		/// </summary>
		private static readonly bool EnableDatabaseLog;
		/// <summary>
		/// Set only by CreateDbContext: true for contexts built outside an ambient transaction,
		/// which makes Dispose skip the shared-context bookkeeping.
		/// </summary>
		private bool DisableAutoTransaction { get; set; }

		/// <summary>
		/// Unique key violation error codes from http://msdn.microsoft.com/en-us/library/aa258812%28v=sql.80%29.aspx
		/// </summary>
		private const int UNIQUE_KEY_VIOLATED_1 = 2627;
		/// <summary>
		/// SQL Server raises 2627 for a unique or primary key constraint and 2601 for a unique
		/// index; IsUniqueKeyViolated accepts either.
		/// </summary>
		private const int UNIQUE_KEY_VIOLATED_2 = 2601;

		static DbContextBase()
		{
			if (!bool.TryParse(ConfigurationManager.AppSettings["EnableDatabaseLog"], out EnableDatabaseLog))
			{
				EnableDatabaseLog = false;
			}
		}

		/// <summary>
		/// Each thread has its own map from context type to the context shared within the current
		/// ambient transaction; it stays null until the first transactional request on that thread.
		/// </summary>
		[ThreadStatic]
		private static Dictionary<Type, DbContextBase> CurrentContext;

		public DbContextBase(string connectionStringName)
			: base(connectionStringName)
		{
			ConfigureLogging();
		}

		public DbContextBase(DbConnection existingConnection)
			: base(existingConnection, true)
		{
			ConfigureLogging();
		}

		/// <summary>
		/// CreateDbContext finds derived contexts by reflection on exactly this (DbConnection,
		/// bool) signature, so every derived context type needs a public constructor that matches
		/// it.
		/// </summary>
		public DbContextBase(DbConnection existingConnection, bool isOwnConnection)
			: base(existingConnection, isOwnConnection)
		{
			ConfigureLogging();
		}

		#region Public Properties

		public string Owner
		{
			get { return @"dbo"; }
		}

		public DbConnection Connection
		{
			get
			{
				return this.Database.Connection;
			}
		}

		/// <summary>
		/// Applied to every raw SQL command and, through CreateDbContext, to the ObjectContext; if
		/// only a constructor ran it stays 0, which ADO.NET treats as no time limit.
		/// </summary>
		public int CommandTimeout
		{
			get;
			set;
		}

		#endregion

		#region Public Methods

		public Admin.Interfaces.EntityFramework.ScriptProviderBase ScriptProvider
		{
			get
			{
				return null;
			}
		}
		
		/// <summary>
		/// A row whose DeletedDate is set counts as absent, so soft-deleted objects report false.
		/// </summary>
		public bool ObjectExists<T>(EntityFramework.IDbSet<T> t, int id) where T : class, IEntityBase, new()
		{
			return t.Any(tt => tt.Id == id && tt.DeletedDate == null);
		}

		/// <summary>
		/// Attach tracks the entity as Unchanged; switching it to Modified makes EF write every
		/// mapped property. The save goes through the overridden SaveChanges, so ModifiedDate and
		/// ObjectVersion are updated too.
		/// </summary>
		public void UpdateEntity<TEntity>(EntityFramework.IDbSet<TEntity> table, TEntity entity) where TEntity : class, new()
		{
			table.Attach(entity);
			var attachedEntity = ChangeTracker.Entries<TEntity>().FirstOrDefault(e => e.Entity == entity);
			if (attachedEntity != null)
			{
				attachedEntity.State = EntityState.Modified;
			}
			SaveChanges();
		}

		public override int SaveChanges()
		{
			IEnumerable<DbEntityEntry<IAuditableEntity>> auditables = ChangeTracker.Entries<IAuditableEntity>();
			if (auditables != null)
			{
				foreach (DbEntityEntry<IAuditableEntity> auditable in auditables.Where(c => c.State == EntityState.Added || c.State == EntityState.Modified || c.State == EntityState.Deleted))
				{

					switch (auditable.State)
					{
						case EntityState.Added:
							// A CreatedDate the caller has already supplied is kept.
							if (!auditable.Entity.CreatedDate.HasValue)
							{
								auditable.Entity.CreatedDate = DateTime.UtcNow;
							}
							break;
						case EntityState.Modified:
							auditable.Entity.ModifiedDate = DateTime.UtcNow;
							break;
						case EntityState.Deleted:
							// DeletedDate is set here, before the soft-delete pass below turns the
							// delete into an update that writes this value.
							auditable.Entity.DeletedDate = DateTime.UtcNow;
							break;
					}
				}
			}

			// Runs while soft deletes are still Deleted, so they get no bump. Example: a modified
			// entity at version 4 is saved as 5, and because ObjectVersion is a concurrency token
			// the UPDATE matches only a row still at 4.
			IEnumerable<DbEntityEntry<IObjectVersion>> optimisticConcurrencyTrackables = ChangeTracker.Entries<IObjectVersion>();
			if (optimisticConcurrencyTrackables != null)
			{
				foreach (DbEntityEntry<IObjectVersion> optimisticConcurrencyTrackable in optimisticConcurrencyTrackables.Where(c => c.State == EntityState.Added || c.State == EntityState.Modified))
				{
					optimisticConcurrencyTrackable.Entity.ObjectVersion = optimisticConcurrencyTrackable.Entity.ObjectVersion + 1;
				}
			}

			// Must follow the stamping pass. Moving a Deleted entry to Modified makes EF issue an
			// UPDATE that keeps the row with DeletedDate set, unless the entity class carries
			// DisableSoftDeleteAttribute.
			IEnumerable<DbEntityEntry<IAuditableEntity>> deleted = ChangeTracker.Entries<IAuditableEntity>();
			if (deleted != null)
			{
				foreach (DbEntityEntry<IAuditableEntity> deletedEntry in deleted.Where(c => c.State == EntityState.Deleted))
				{
					// GetObjectType strips EF proxy types, so the attribute lookup and its cache
					// see the declared entity class.
					Type entityType = ObjectContext.GetObjectType(deletedEntry.Entity.GetType());
					bool isSoftDeleteDisabled = IsSoftDeleteDisabled(entityType);
					if (!isSoftDeleteDisabled)
					{
						deletedEntry.State = EntityState.Modified;
					}
				}
			}

			try
			{
				return base.SaveChanges();
			}
			catch (DbUpdateException ex)
			{
				Exception innerException = ex;

				if (IsUniqueKeyViolated(ex))
				{
					innerException = new UniqueKeyViolatedException(ex);
				}
				// The failing entries' entities travel with the exception, so callers such as
				// SaveEntities can find which input failed.
				throw new CommonDbUpdateException(innerException, ex.Entries.Select(x => x.Entity).ToArray());
			}
		}
		/// <summary>
		/// Determines whether exception is caused by the Unique Key constraint violation by checking SQLException error code
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		private static bool IsUniqueKeyViolated(DbUpdateException ex)
		{
			if (ex == null) { throw new ArgumentNullException("ex"); }
			// GetBaseException walks to the innermost exception, where the SqlException sits
			// beneath the EF update exceptions.
			var sqlException = ex.GetBaseException() as SqlException;
			return sqlException != null && (sqlException.Number == UNIQUE_KEY_VIOLATED_1 || sqlException.Number == UNIQUE_KEY_VIOLATED_2);
		}

		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			base.OnModelCreating(modelBuilder);

			// Each property named ObjectVersion on an IObjectVersion type becomes a concurrency
			// token. A stale version makes the save fail with DbUpdateConcurrencyException, which
			// SaveChanges also wraps because it derives from DbUpdateException.
			modelBuilder.Properties()
				.Where(p => p.Name == "ObjectVersion" && typeof(IObjectVersion).IsAssignableFrom(p.ReflectedType))
				.Configure(c => c.IsConcurrencyToken());
		}

		private static EntityConnection GetEntityConnection(string connectionString, Type contextType, string modelName)
		{
			EntityConnectionStringBuilder entityBuilder = new EntityConnectionStringBuilder()
			{
				Metadata = string.Format(@"res://{0}/{1}.csdl|res://{0}/{1}.ssdl|res://{0}/{1}.msl", contextType.Assembly.FullName, modelName),
				Provider = @"System.Data.SqlClient",
				ProviderConnectionString = connectionString
			};

			return new EntityConnection(entityBuilder.ConnectionString);
		}

		private static EntityConnection GetEntityConnection(DbConnection existingConnection, bool isOwnConnection, Type contextType, string modelName)
		{
			MetadataWorkspace metadataWorkspace = new MetadataWorkspace(
				new string[]
				{
					string.Format(@"res://{0}/{1}.csdl", contextType.Assembly.FullName, modelName),
					string.Format(@"res://{0}/{1}.ssdl", contextType.Assembly.FullName, modelName),
					string.Format(@"res://{0}/{1}.msl", contextType.Assembly.FullName, modelName)
				}, new Assembly[] { contextType.Assembly });

			return new EntityConnection(metadataWorkspace, existingConnection, isOwnConnection);
		}

		/// <summary>
		/// Under Transaction.Current, the first request for a type builds the context and
		/// subscribes the completion handler, and every request, the first included, raises
		/// m_Counter. Each caller must Dispose once, so the context closes only when the last
		/// caller is done.
		/// </summary>
		internal static DbContextBase GetDbContextInstance(string connectionString, Type contextType, string modelName, int commandTimeout)
		{
			Transaction transaction = Transaction.Current;
			if (transaction != null)
			{
				if (CurrentContext == null)
				{
					CurrentContext = new Dictionary<Type, DbContextBase>();
				}
				DbContextBase context = null;

				if (!CurrentContext.TryGetValue(contextType, out context))
				{
					EntityConnection connection = DbContextBase.GetEntityConnection(connectionString, contextType, modelName);
					// The connection is opened here and handed over with isOwnConnection false, so
					// it stays open for all callers sharing this context until the transaction
					// completes.
					connection.Open();
					context = CreateDbContext(contextType, connection, false, commandTimeout, false);
					CurrentContext[contextType] = context;
					transaction.TransactionCompleted += new TransactionCompletedEventHandler(transaction_TransactionCompleted);
				}
				context.m_Counter++;
				return context;
			}
			// With no ambient transaction each call gets its own context, which owns its
			// connection; DisableAutoTransaction true makes Dispose release it at once.
			DbConnection conn = DbContextBase.GetEntityConnection(connectionString, contextType, modelName);
			return CreateDbContext(contextType, conn, true, commandTimeout, true);
		}

		private static DbContextBase CreateDbContext(Type contextType, DbConnection existingConnection, bool isOwnConnection, int commandTimeout, bool disableAutoTransaction)
		{
			ConstructorInfo ctor = contextType.GetConstructor(new Type[] { typeof(DbConnection), typeof(bool) });
			if (ctor == null)
			{
				throw new ArgumentException(Messages.E_EAP_COMMON_INVALID_CTOR);
			}

			DbContextBase ctxt = (DbContextBase)ctor.Invoke(new object[] { existingConnection, isOwnConnection });
			ctxt.DisableAutoTransaction = disableAutoTransaction;
			ctxt.CommandTimeout = commandTimeout;
			((IObjectContextAdapter)ctxt).ObjectContext.CommandTimeout = commandTimeout;
			return ctxt;
		}

		private static void transaction_TransactionCompleted(object sender, TransactionEventArgs e)
		{
			var currentContext = CurrentContext;
			if (currentContext != null)
			{
				lock (currentContext)
				{
					// The ToArray copy is needed because disposing a context can remove its entry
					// from this same map while the loop runs.
					foreach (DbContextBase context in currentContext.Values.ToArray())
					{
						try
						{
							// Close errors are swallowed so that one failed connection does not
							// stop the remaining contexts from being disposed.
							context.Database.Connection.Close();
						}
						catch (Exception)
						{
						}

						// Because the class re-lists IDisposable, this using block calls the
						// Dispose declared below, not DbContext.Dispose.
						using (context)
						{
						}
					}

					CurrentContext = null;
				}
			}
		}

		/// <summary>
		/// Hides DbContext.Dispose, and through IDisposable it is the one that runs. Example: three
		/// callers share a transactional context, so m_Counter is 3; the first two disposals leave
		/// it open, and the third reaches 0, closes it and removes it from the map, so the next
		/// request in that transaction builds a new one.
		/// </summary>
		public new void Dispose()
		{
			if (DisableAutoTransaction)
			{
				base.Dispose();
				return;
			}

			m_Counter--;
			var currentContext = CurrentContext;
			// No transactional map on this thread, as with a context built directly through a
			// constructor, so it is closed and disposed now; errors are swallowed.
			if (currentContext == null)
			{
				try
				{
					Database.Connection.Close();
					base.Dispose();
				}
				catch (Exception)
				{
				}
			}
			else if (m_Counter <= 0)
			{
				try
				{
					Database.Connection.Close();
					base.Dispose();
				}
				catch (Exception)
				{
				}

				Type contextType = this.GetType();
				lock (currentContext)
				{
					if (currentContext.ContainsKey(contextType))
					{
						currentContext.Remove(contextType);
					}
				}
			}
		}


		public void OnCreated(IAuditableEntity entity)
		{
			entity.CreatedDate = DateTime.UtcNow;
		}

		public void OnModified(IAuditableEntity entity)
		{
			entity.ModifiedDate = DateTime.UtcNow;
		}

		/// <summary>
		/// Each timestamp takes its own DateTime.UtcNow reading, so the two values can differ by a
		/// few ticks.
		/// </summary>
		public void OnDeleted(IAuditableEntity entity)
		{
			entity.ModifiedDate = DateTime.UtcNow;
			entity.DeletedDate = DateTime.UtcNow;
		}

		/// <summary>
		/// Every row must have a TotalRecordsCount column. Rows where it is NULL are bound into T;
		/// a row with a value sets totalCount, which must be an SQL int because it is unboxed with
		/// (int). Example: ten data rows plus one row holding 57 return ten items and totalCount
		/// 57.
		/// </summary>
		public T[] ExecuteQueryDirect<T>(StringBuilder sqlQuery, out int totalCount, params object[] args) where T : IDbDataReaderBindable, new()
		{
			totalCount = 0;

			var results = new List<T>();
			DbConnection conn = this.Database.Connection;
			bool isNeedToClose = false;
			if (conn.State != System.Data.ConnectionState.Open)
			{
				isNeedToClose = true;
				conn.Open();
			}
			DbCommand cmd = conn.CreateCommand();
			cmd.CommandTimeout = this.CommandTimeout;
			if (args != null)
			{
				int index = 0;
				foreach (object arg in args)
				{
					// Arguments bind by position, args[0] as @q0 and args[1] as @q1, so the SQL
					// text must use those names.
					string parameterName = @"@q" + index.ToString();
					cmd.Parameters.Add(CreateParameter(cmd, parameterName, arg));
					index++;
				}
			}

			cmd.CommandText = sqlQuery.ToString();

			if (Logger.IsDebugEnabled)
			{
				Logger.Debug(@"Prepared SQL Query is:");
				Logger.Debug(sqlQuery.ToString());
			}

			using (DbDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					object currentAggregateName = reader[@"TotalRecordsCount"];
					if (currentAggregateName == DBNull.Value)
					{
						var item = new T();
						item.Bind(reader);                        
						results.Add(item);
					}
					else
					{
						totalCount = (int)currentAggregateName;
					}
				}
				reader.Close();
				// The connection is closed only if this method opened it, so a connection shared
				// within a transaction stays open.
				if (isNeedToClose)
				{
					conn.Close();
				}
			}
			return results.ToArray();
		}


		public T[] ExecuteQueryDirect<T>(StringBuilder sqlQuery, params object[] args) where T : IDbDataReaderBindable, new()
		{
			var results = new List<T>();
			DbConnection conn = this.Database.Connection;
			bool isNeedToClose = false;
			if (conn.State != System.Data.ConnectionState.Open)
			{
				isNeedToClose = true;
				conn.Open();
			}
			DbCommand cmd = conn.CreateCommand();
			cmd.CommandTimeout = this.CommandTimeout;
			if (args != null)
			{
				int index = 0;
				foreach (object arg in args)
				{
					string parameterName = @"@q" + index.ToString();
					cmd.Parameters.Add(CreateParameter(cmd, parameterName, arg));
					index++;
				}
			}

			cmd.CommandText = sqlQuery.ToString();

			if (Logger.IsDebugEnabled)
			{
				Logger.Debug(@"Prepared SQL Query is:");
				Logger.Debug(sqlQuery.ToString());
			}

			// The cast to SqlDataReader ties this overload to SQL Server; CreateParameter already
			// rejects any other provider's command.
			using (SqlDataReader reader = (SqlDataReader)cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					var item = new T();
					item.Bind(reader);
					results.Add(item);
				}
				reader.Close();
				if (isNeedToClose)
				{
					conn.Close();
				}
			}

			return results.ToArray();
		}

		public T[] ExecuteQueryDirect<T>(string sqlQuery, params object[] args) where T : IDbDataReaderBindable, new()
		{
			return this.ExecuteQueryDirect<T>(new StringBuilder(sqlQuery), args);
		}

		public T ExecuteScalar<T>(string sql, params object[] args)
		{
			DbConnection conn = this.Database.Connection;
			bool isNeedToClose = false;
			if (conn.State != System.Data.ConnectionState.Open)
			{
				isNeedToClose = true;
				conn.Open();
			}
			DbCommand cmd = conn.CreateCommand();
			cmd.CommandTimeout = this.CommandTimeout;
			if (args != null)
			{
				int index = 0;
				foreach (object arg in args)
				{
					string parameterName = @"@q" + index.ToString();
					cmd.Parameters.Add(CreateParameter(cmd, parameterName, arg));
					index++;
				}
			}

			cmd.CommandText = sql;

			if (Logger.IsDebugEnabled)
			{
				Logger.Debug(@"Prepared SQL Query is:");
				Logger.Debug(sql);
			}

			var result = cmd.ExecuteScalar();
			if (isNeedToClose)
			{
				conn.Close();
			}
			// No row (null) and SQL NULL both give default(T); any other value is unboxed, so T
			// must match the column type exactly, e.g. int for COUNT(*), not long.
			return (result == null || result is DBNull) ? default(T) : (T)result;
		}

		private int ExecuteNonQuery(StringBuilder sqlQuery, params object[] args)
		{
			DbConnection conn = this.Database.Connection;
			bool isNeedToClose = false;
			if (conn.State != System.Data.ConnectionState.Open)
			{
				isNeedToClose = true;
				conn.Open();
			}
			DbCommand cmd = conn.CreateCommand();
			cmd.CommandTimeout = this.CommandTimeout;
			if (args != null)
			{
				int index = 0;
				foreach (object arg in args)
				{
					string parameterName = @"@q" + index.ToString();
					cmd.Parameters.Add(CreateParameter(cmd, parameterName, arg));
					index++;
				}
			}

			cmd.CommandText = sqlQuery.ToString();

			if (Logger.IsDebugEnabled)
			{
				Logger.Debug(@"Prepared SQL Query is:");
				Logger.Debug(sqlQuery.ToString());
			}

			int result = cmd.ExecuteNonQuery();
			if (isNeedToClose)
			{
				conn.Close();
			}
			return result;
		}

		public T[] ExecuteArray<T>(string sql, params object[] args)
		{
			DbConnection conn = this.Database.Connection;
			bool isNeedToClose = false;
			if (conn.State != System.Data.ConnectionState.Open)
			{
				isNeedToClose = true;
				conn.Open();
			}
			DbCommand cmd = conn.CreateCommand();
			cmd.CommandTimeout = this.CommandTimeout;
			if (args != null)
			{
				int index = 0;
				foreach (object arg in args)
				{
					string parameterName = @"@q" + index.ToString();
					cmd.Parameters.Add(CreateParameter(cmd, parameterName, arg));
					index++;
				}
			}

			cmd.CommandText = sql;

			if (Logger.IsDebugEnabled)
			{
				Logger.Debug(@"Prepared SQL Query is:");
				Logger.Debug(sql);
			}
			var results = new List<T>();
			using (DbDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					// Only the first column of each row is read, under the same exact-type
					// unboxing rule as ExecuteScalar.
					T item = (T)reader.GetValue(0);
					results.Add(item);
				}
			}

			if (isNeedToClose)
			{
				conn.Close();
			}

			return results.ToArray();
		}


		/// <summary>
		/// Only SqlCommand is supported. A null or DBNull argument is sent as DBNull with no
		/// SqlDbType set. A string gets NVarChar sized to its length ("abc" gives size 3), a byte
		/// array gets Image, and any type not listed here, such as decimal or double, throws
		/// ArgumentException.
		/// </summary>
		private SqlParameter CreateParameter(DbCommand command, string parameterName, object arg)
		{
			if (command is SqlCommand)
			{
				var parameter = new SqlParameter();
				parameter.ParameterName = parameterName;
				parameter.Value = arg != null ? arg : DBNull.Value;
				if (arg != null && !(arg is DBNull))
				{
					if (arg is string)
					{
						parameter.SqlDbType = SqlDbType.NVarChar;
						parameter.Size = (arg != null) ? ((string)arg).Length : 1;
					}
					else if (arg is int)
					{
						parameter.SqlDbType = SqlDbType.Int;
					}
					else if (arg is long)
					{
						parameter.SqlDbType = SqlDbType.BigInt;
					}
					else if (arg is byte[])
					{
						parameter.SqlDbType = SqlDbType.Image;
						parameter.Size = ((byte[])arg).Length;
					}
					else if (arg is DateTime)
					{
						parameter.SqlDbType = SqlDbType.DateTime;
					}
					else if (arg is Guid)
					{
						parameter.SqlDbType = SqlDbType.UniqueIdentifier;
					}
					else if (arg is bool)
					{
						parameter.SqlDbType = SqlDbType.Bit;
					}
					else
					{
						throw new ArgumentException(string.Format(@"The type '{0}' is not supported by ExecuteQueryDirect", arg));
					}
				}
				return parameter;
			}

			throw new ArgumentException(string.Format(@"The command type '{0}' is not supported by ExecuteQueryDirect", command.GetType().Name));
		}
		
		/// <summary>
		/// Caches the DisableSoftDeleteAttribute lookup per entity type for the life of this
		/// context instance.
		/// </summary>
		private readonly Dictionary<Type, bool> _disableSoftDeleteCache = new Dictionary<Type, bool>();

		private bool IsSoftDeleteDisabled(Type entityType)
		{
			bool result;
			if (!_disableSoftDeleteCache.TryGetValue(entityType, out result))
			{
				// Inherit is false, so the attribute counts only when it is declared on the entity
				// class itself, not on a base class.
				result = entityType.GetCustomAttributes(typeof(DisableSoftDeleteAttribute), false).Length > 0;
				_disableSoftDeleteCache[entityType] = result;
			}
			return result;
		}

		public int ExecuteNonQuery(string sqlQuery, params object[] args)
		{
			return ExecuteNonQuery(new StringBuilder(sqlQuery), args);
		}
	
		/// <summary>
		/// Outstanding handouts of a shared transactional context: raised by GetDbContextInstance
		/// and lowered by Dispose.
		/// </summary>
		private int m_Counter = 0;

		public IQueryable<TEntity> FilterByContainer<TEntity>(IQueryable<TEntity> source, Expression<Func<TEntity, string>> parentObjectIdSelector, string parentObjectId)
		{
			// A null parentObjectId still needs a parameter of type string so the store function
			// call can bind it.
			var list = parentObjectId != null ?  new ObjectParameter(@"list", parentObjectId) : new ObjectParameter(@"list", typeof (string));

			var delimiter = new ObjectParameter(@"delimiter", ";");
			var objectSetName = GetType().Name;
			// The Entity SQL names the function under a container taken from the runtime class
			// name, so the derived context's class name must match the model's entity container.
			var idList = ((IObjectContextAdapter)this).ObjectContext.CreateQuery<iter_charlist_to_table_Result>(string.Format(@"[{0}].[iter_charlist_to_table](@list, @delimiter)", objectSetName), list, delimiter);
			// An inner join keeps only the source rows whose selected id equals some str value
			// returned for the list.
			return source.Join(idList, parentObjectIdSelector, p => p.str, (j, p) => j);
		}

		///<summary>
		/// IQueryable operation that specifies related objects to include in query results.
		///</summary>
		public IQueryable<T> Include<T>(IQueryable<T> source, string path) where T: class
		{
			return source.Include(path);
		}

		public IQueryable<T> Include<T, TProperty>(IQueryable<T> source, Expression<Func<T, TProperty>> path) where T : class
		{
			return source.Include(path);
		}

		public IQueryable<T> AsNoTracking<T>(IQueryable<T> source) where T : class
		{
			return source.AsNoTracking();
		}

		/// <summary>
		/// DetectChanges must run first, because edits to plain entity objects are not recorded in
		/// the state manager until changes are detected.
		/// </summary>
		public string[] GetChangedPropertyNames(object entity)
		{
			((IObjectContextAdapter)this).ObjectContext.DetectChanges();
			var entityEntry = ((IObjectContextAdapter)this).ObjectContext.ObjectStateManager.GetObjectStateEntry(entity);
			return entityEntry == null ? new string[0] : entityEntry.GetModifiedProperties().ToArray();
		}

		private readonly IDataDictionaryProvider _dataDictionaryProvider = new MsSqlDataDictionaryAdapter();

		public void ImportDataDictionary(DataDictionary dictionary)
		{
			DbConnection conn = this.Database.Connection;
			bool isNeedToClose = false;
			if (conn.State != System.Data.ConnectionState.Open)
			{
				isNeedToClose = true;
				conn.Open();
			}

			try
			{
				// The import runs inside a local transaction on this context's connection; if the
				// provider throws, Commit is skipped and disposing the transaction rolls it back.
				using (var transaction = conn.BeginTransaction())
				{
					_dataDictionaryProvider.ImportDataDictionary(dictionary, transaction, this.CommandTimeout);
					transaction.Commit();
				}
			}
			finally
			{
				if (isNeedToClose)
				{
					conn.Close();
				}
			}
		}

		/// <summary>
		/// All entities are added and saved in one SaveChanges call. If the first failing entity is
		/// a ClientEventLog, breakIndex is its position in entities (e0, e1, e2 failing on e1 gives
		/// 1) and breakException is the innermost exception. Any other entity type is logged and
		/// rethrown. A failure that names no entities reports index 0 with the wrapper exception.
		/// The added entities stay tracked by the context after a failure.
		/// </summary>
		public void SaveEntities<T>(EntityFramework.IDbSet<T> dbSet, T[] entities, out Exception breakException, out int breakIndex) where T : class
		{
			breakException = null;
			breakIndex = 0;
			dbSet.AddRange(entities);
			try
			{
				SaveChanges();
			}
			catch (CommonDbUpdateException ex)
			{
				if (ex.Entities != null && ex.Entities.Length>0)
				{
					var firstEntity = ex.Entities[0] as ClientEventLog;
					if (firstEntity != null)
					{
						breakIndex = Array.IndexOf(entities, firstEntity);
						breakException = ex.GetBaseException();
					}
					else
					{
						Logger.Error(@"Invalid entity type.",ex);
						throw;
					}
				}
				else
				{
					Logger.Error(@"Unexpected update exception", ex);
					breakException = ex;
					breakIndex = 0;
				}
				
			}
		}

		#endregion

		private void ConfigureLogging()
		{
			if (EnableDatabaseLog)
			{
				// Database.Log receives EF's generated SQL and timing messages; trimming removes
				// the trailing line breaks before they reach the debug log.
				Database.Log = message => Logger.Debug(message == null ? "" : message.Trim());
			}
		}
	}
}
