/*
 * Entity Framework context for the EMS database, split across two partial declarations. One part
 * adds constructors over an existing DbConnection. The other adds a named-connection constructor,
 * a Database First guard, the entity sets and a composable function import. Each DbSet is also
 * exposed through IEMSDbContext as a wrapper that can be read but not assigned, and the underlying
 * ObjectContext is reachable through a property.
 */
namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    
    using System;
    using System.Linq;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Common;
    using EF = MelmeLin.Admin.Interfaces.EntityFramework;
    

    public partial class EMSDbContext : DbContextBase, IEMSDbContext
    {
        /// <summary>
        /// Passes true as the second base argument, so this equals calling the two-argument
        /// constructor with isOwnConnection set to true.
        /// </summary>
        public EMSDbContext(DbConnection existingConnection) : base(existingConnection, true)
        {
        }

        public EMSDbContext(DbConnection existingConnection, bool isOwnConnection) : base(existingConnection, isOwnConnection)
        {
        }
    }
    public partial class EMSDbContext
    {
        /// <summary>
        /// The connection comes from the configuration entry named EMSDbContext rather than from a
        /// caller-supplied connection object.
        /// </summary>
        public EMSDbContext()
            : base("name=EMSDbContext")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here guards a Database First model: the mapping comes from metadata, so if
            // Entity Framework tries to build the model from these classes by convention, the
            // context fails at once.
            throw new UnintentionalCodeFirstException();
        }
    
        #region IEMSDbContext Implementation
        public System.Data.Entity.Core.Objects.ObjectContext ObjectContext
        {
            // The cast reaches ObjectContext through IObjectContextAdapter, which DbContext
            // implements explicitly.
            get { return ((IObjectContextAdapter)this).ObjectContext; }
        }
        #endregion

    
        #region IEMSDbContext Members
    /// <summary>
    /// TokenObject
    /// </summary>
        public System.Data.Entity.DbSet<TokenObject> TokenObjects { get; set; }
        /// <summary>
        /// Each read through the interface builds a new NativeDbSet around the same DbSet, so two
        /// reads return different wrapper objects. Assigning through the interface throws
        /// NotImplementedException. The other interface sets below follow the same pattern.
        /// </summary>
        EF.IDbSet<TokenObject> IEMSDbContext.TokenObjects { get { return new EF.NativeDbSet<TokenObject>(this.TokenObjects); } set { throw new NotImplementedException(); } }

    /// <summary>
    /// TokenEntity
    /// </summary>
        public System.Data.Entity.DbSet<TokenEntity> TokenEntities { get; set; }
        EF.IDbSet<TokenEntity> IEMSDbContext.TokenEntities { get { return new EF.NativeDbSet<TokenEntity>(this.TokenEntities); } set { throw new NotImplementedException(); } }

    /// <summary>
    /// CertificateObject
    /// </summary>
        public System.Data.Entity.DbSet<CertificateObject> CertificateObjects { get; set; }
        EF.IDbSet<CertificateObject> IEMSDbContext.CertificateObjects { get { return new EF.NativeDbSet<CertificateObject>(this.CertificateObjects); } set { throw new NotImplementedException(); } }

    /// <summary>
    /// FileObject
    /// </summary>
        public System.Data.Entity.DbSet<FileObject> FileObjects { get; set; }
        EF.IDbSet<FileObject> IEMSDbContext.FileObjects { get { return new EF.NativeDbSet<FileObject>(this.FileObjects); } set { throw new NotImplementedException(); } }

    /// <summary>
    /// UserDefinedObject
    /// </summary>
        public System.Data.Entity.DbSet<UserDefinedObject> UserDefinedObjects { get; set; }
        EF.IDbSet<UserDefinedObject> IEMSDbContext.UserDefinedObjects { get { return new EF.NativeDbSet<UserDefinedObject>(this.UserDefinedObjects); } set { throw new NotImplementedException(); } }

    /// <summary>
    /// WorkstationObject
    /// </summary>
        public System.Data.Entity.DbSet<WorkstationObjectEntity> WorkstationEntities { get; set; }
        EF.IDbSet<WorkstationObjectEntity> IEMSDbContext.WorkstationEntities { get { return new EF.NativeDbSet<WorkstationObjectEntity>(this.WorkstationEntities); } set { throw new NotImplementedException(); } }

    /// <summary>
    /// UserObject
    /// </summary>
        public System.Data.Entity.DbSet<UserObjectEntity> UserEntities { get; set; }
        EF.IDbSet<UserObjectEntity> IEMSDbContext.UserEntities { get { return new EF.NativeDbSet<UserObjectEntity>(this.UserEntities); } set { throw new NotImplementedException(); } }

    /// <summary>
    /// ProfileEntity
    /// </summary>
        public System.Data.Entity.DbSet<ProfileEntity> ProfileEntities { get; set; }
        EF.IDbSet<ProfileEntity> IEMSDbContext.ProfileEntities { get { return new EF.NativeDbSet<ProfileEntity>(this.ProfileEntities); } set { throw new NotImplementedException(); } }

        #endregion
    
        #region FunctionImports
        /// <summary>
        /// The attribute ties this method to the store function, so calls to it can be composed
        /// into LINQ to Entities queries.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmFunctionAttribute("EMSDbContext", "iter_charlist_to_table")]
        public virtual IQueryable<iter_charlist_to_table_Result> iter_charlist_to_table(string list, string delimiter)
        {
            // A null argument becomes a string-typed parameter with no value, so the function
            // receives a typed NULL.
            var listParameter = list != null ?
                new System.Data.Entity.Core.Objects.ObjectParameter("list", list) :
                new System.Data.Entity.Core.Objects.ObjectParameter("list", typeof(string));
    
            var delimiterParameter = delimiter != null ?
                new System.Data.Entity.Core.Objects.ObjectParameter("delimiter", delimiter) :
                new System.Data.Entity.Core.Objects.ObjectParameter("delimiter", typeof(string));
    
            // CreateQuery only builds an Entity SQL query over the function; nothing reaches the
            // database until the result is enumerated.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<iter_charlist_to_table_Result>("[EMSDbContext].[iter_charlist_to_table](@list, @delimiter)", listParameter, delimiterParameter);
        }
        #endregion
    }
}
