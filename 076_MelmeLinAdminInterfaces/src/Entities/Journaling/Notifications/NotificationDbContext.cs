/*
 * Entity Framework context for the notification tables. It exposes each table as a public DbSet
 * and, through INotificationDbContext, as an IDbSet wrapper. It connects through an existing
 * DbConnection or through the NotificationDbContext connection string, and it never builds its
 * model by code first because OnModelCreating throws.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;

namespace MelmeLin.Admin.Interfaces.Entities.Journaling.Notifications
{
    using MelmeLin.Admin.Interfaces.EntityFramework;
    public class NotificationDbContext : DbContextBase, INotificationDbContext
    {
         /// <summary>
         /// Passes true as the base's second argument, the same as calling the two-argument
         /// constructor with isOwnConnection set to true.
         /// </summary>
         public NotificationDbContext(DbConnection existingConnection) 
            : base(existingConnection, true)
        {
        }

        public NotificationDbContext(DbConnection existingConnection, bool isOwnConnection) 
            : base(existingConnection, isOwnConnection)
        {
        }

        /// <summary>
        /// Casting to IObjectContextAdapter gives access to the underlying ObjectContext of this
        /// DbContext.
        /// </summary>
        public ObjectContext ObjectContext
        {
            get
            {
                return ((IObjectContextAdapter)this).ObjectContext;
            }
        }





        /// <summary>
        /// Every read creates a new NativeDbSet around the public DbSet, so two reads return
        /// different wrapper objects; assignment through the interface throws
        /// NotSupportedException.
        /// </summary>
        IDbSet<NotificationQueue> INotificationDbContext.NotificationQueues
        {
            get
            {
                return new NativeDbSet<NotificationQueue>(NotificationQueues);           
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        IDbSet<NotificationRule> INotificationDbContext.NotificationRules
        {
            get
            {
                return new NativeDbSet<NotificationRule>(NotificationRules);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        IDbSet<NotificationRuleItem> INotificationDbContext.NotificationRuleItems
        {
            get
            {
                return new NativeDbSet<NotificationRuleItem>(NotificationRuleItems);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        IDbSet<NotificationTemplate> INotificationDbContext.NotificationTemplates
        {
            get
            {
                return new NativeDbSet<NotificationTemplate>(NotificationTemplates);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        IDbSet<NotificationTransportSettings> INotificationDbContext.NotificationTransportSettings
        {
            get
            {
                return new NativeDbSet<NotificationTransportSettings>(NotificationTransportSettings);
            }
            set { throw new NotSupportedException(); }
        }





        /// <summary>
        /// With the "name=" form, Entity Framework takes the connection string of that name from
        /// configuration and fails if the entry is missing.
        /// </summary>
        public NotificationDbContext()
            : base("name=NotificationDbContext")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing UnintentionalCodeFirstException stops Entity Framework from building a
            // model by convention, so the mapping must come from the connection's metadata.
            throw new UnintentionalCodeFirstException();
        }

        /// <summary>
        /// DbContext initialization fills in these properties, and the interface wrappers above
        /// read them.
        /// </summary>
        public DbSet<NotificationQueue> NotificationQueues { get; set; }
        public DbSet<NotificationRule> NotificationRules { get; set; }
        public DbSet<NotificationRuleItem> NotificationRuleItems { get; set; }
        public DbSet<NotificationTemplate> NotificationTemplates { get; set; }
        public DbSet<NotificationTransportSettings> NotificationTransportSettings { get; set; }
    }
}
