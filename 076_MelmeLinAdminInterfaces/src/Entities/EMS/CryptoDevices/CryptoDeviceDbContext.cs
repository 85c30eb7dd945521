/*
 * Maps crypto devices, their types, normative documents and links, key material, licenses,
 * packages, tokens and event logs onto Entity Framework sets, and exposes the table-valued
 * function iter_charlist_to_table as a composable query. The model comes from the named connection
 * string, not from code-first conventions. Each set is reached in two ways: directly as a DbSet,
 * or through ICryptoDeviceDbContext, whose getters wrap the same DbSet in a NativeDbSet. Extra
 * constructors let callers pass in an existing DbConnection.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

using MelmeLin.Admin.Interfaces.EntityFramework;
using MelmeLin.Admin.Interfaces.Entities.EMS.Events;

namespace MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices
{
    public class CryptoDeviceDbContext: DbContextBase, ICryptoDeviceDbContext
    {
        /// <summary>
        /// The "name=" form makes Entity Framework look the connection string up in configuration
        /// and fail if no entry called CryptoDeviceDbContext exists.
        /// </summary>
        public CryptoDeviceDbContext()
            : base("name=CryptoDeviceDbContext")
        {
        }

        /// <summary>
        /// Entity Framework calls this only when it has to build a model from code; the throw makes
        /// that path fail at once instead of producing a model that differs from the mapped one.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        /// <summary>
        /// The sets are public with setters, so the DbContext base initializes them when the
        /// context is constructed; virtual lets test doubles override them.
        /// </summary>
        public virtual DbSet<CryptoDevice> CryptoDevices { get; set; }
        public virtual DbSet<CryptoDeviceType> CryptoDeviceTypes { get; set; }
        public virtual DbSet<NormativeDocument> NormativeDocuments { get; set; }
        public virtual DbSet<NormativeDocumentLink> NormativeDocumentLinks { get; set; }
        public virtual DbSet<NormativeDocumentType> NormativeDocumentTypes { get; set; }
        public virtual DbSet<CryptoDeviceKeyInformation> CryptoDeviceKeyInformations { get; set; }
        public virtual DbSet<CryptoDeviceKeyDocument> CryptoDeviceKeyDocuments { get; set; }
        public virtual DbSet<CryptoDeviceLicense> CryptoDeviceLicenses { get; set; }
        public virtual DbSet<TokenEntity> TokenEntities { get; set; }
        public virtual DbSet<CryptoObjectEventLog> CryptoObjectEventLogs { get; set; }
        public virtual DbSet<CryptoDevicePackage> CryptoDevicePackages { get; set; }


        /// <summary>
        /// The attribute binds this method to the function of that name in the model namespace
        /// CryptoDeviceDbContext. The method returns an IQueryable that composes into LINQ queries
        /// and runs in the database only when enumerated.
        /// </summary>
        [DbFunction("CryptoDeviceDbContext", "iter_charlist_to_table")]
        public virtual IQueryable<cd_iter_charlist_to_table_Result> iter_charlist_to_table(string list, string delimiter)
        {
            // A null argument still yields a parameter typed as string but with no value, so the
            // function receives a null instead of losing the parameter.
            var listParameter = list != null ?
                new ObjectParameter("list", list) :
                new ObjectParameter("list", typeof(string));

            var delimiterParameter = delimiter != null ?
                new ObjectParameter("delimiter", delimiter) :
                new ObjectParameter("delimiter", typeof(string));

            // The names @list and @delimiter in this Entity SQL text must match the names given to
            // the ObjectParameter instances above.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<cd_iter_charlist_to_table_Result>("[CryptoDeviceDbContext].[iter_charlist_to_table](@list, @delimiter)", listParameter, delimiterParameter);
        }

        /// <summary>
        /// Same as calling the two-argument overload with true as the second argument;
        /// DbContextBase decides what that flag does with the connection.
        /// </summary>
        public CryptoDeviceDbContext(System.Data.Common.DbConnection existingConnection)
            : base(existingConnection, true)
        { }

        public CryptoDeviceDbContext(System.Data.Common.DbConnection existingConnection, bool isOwnConnection)
            : base(existingConnection, isOwnConnection)
        { }

        public ObjectContext ObjectContext { get { return ((IObjectContextAdapter)this).ObjectContext; } }

        /// <summary>
        /// Every read builds a new NativeDbSet around the same DbSet, so two reads return different
        /// wrapper objects over one set. Interface setters throw NotImplementedException; the sets
        /// cannot be replaced through ICryptoDeviceDbContext, and the same holds for the properties
        /// below.
        /// </summary>
        EntityFramework.IDbSet<CryptoDevice> ICryptoDeviceDbContext.CryptoDevices
        {
            get { return new NativeDbSet<CryptoDevice>(CryptoDevices); }
            set { throw new NotImplementedException(); }
        }

        EntityFramework.IDbSet<CryptoDeviceType> ICryptoDeviceDbContext.CryptoDeviceTypes
        {
            get { return new NativeDbSet<CryptoDeviceType>(CryptoDeviceTypes); }
            set { throw new NotImplementedException(); }
        }

        EntityFramework.IDbSet<NormativeDocument> ICryptoDeviceDbContext.NormativeDocuments
        {
            get { return new NativeDbSet<NormativeDocument>(NormativeDocuments); }
            set { throw new NotImplementedException(); }
        }

        EntityFramework.IDbSet<NormativeDocumentLink> ICryptoDeviceDbContext.NormativeDocumentLinks
        {
            get { return new NativeDbSet<NormativeDocumentLink>(NormativeDocumentLinks); }
            set { throw new NotImplementedException(); }
        }

        EntityFramework.IDbSet<NormativeDocumentType> ICryptoDeviceDbContext.NormativeDocumentTypes
        {
            get { return new NativeDbSet<NormativeDocumentType>(NormativeDocumentTypes); }
            set { throw new NotImplementedException(); }
        }

        EntityFramework.IDbSet<CryptoDeviceKeyInformation> ICryptoDeviceDbContext.CryptoDeviceKeyInformations
        {
            get { return new NativeDbSet<CryptoDeviceKeyInformation>(CryptoDeviceKeyInformations); }
            set { throw new NotImplementedException(); }
        }

        EntityFramework.IDbSet<CryptoDeviceKeyDocument> ICryptoDeviceDbContext.CryptoDeviceKeyDocuments
        {
            get { return new NativeDbSet<CryptoDeviceKeyDocument>(CryptoDeviceKeyDocuments); }
            set { throw new NotImplementedException(); }
        }

        EntityFramework.IDbSet<CryptoDeviceLicense> ICryptoDeviceDbContext.CryptoDeviceLicenses
        {
            get { return new NativeDbSet<CryptoDeviceLicense>(CryptoDeviceLicenses); }
            set { throw new NotImplementedException(); }
        }

        EntityFramework.IDbSet<TokenEntity> ICryptoDeviceDbContext.TokenEntities
        {
            get { return new NativeDbSet<TokenEntity>(TokenEntities); }
            set { throw new NotImplementedException(); }
        }

        EntityFramework.IDbSet<CryptoObjectEventLog> ICryptoDeviceDbContext.CryptoObjectEventLogs
        {
            get { return new NativeDbSet<CryptoObjectEventLog>(CryptoObjectEventLogs); }
            set { throw new NotImplementedException(); }
        }

        EntityFramework.IDbSet<CryptoDevicePackage> ICryptoDeviceDbContext.CryptoDevicePackages
        {
            get { return new NativeDbSet<CryptoDevicePackage>(CryptoDevicePackages); }
            set { throw new NotImplementedException(); }
        }
    }
}
