/*
 * Declares the EMS data context as an interface over IDbContextBase, with one IDbSet for each
 * entity kind, from token objects, certificates and files to workstation, user and profile
 * entities.
 */
using MelmeLin.Admin.Interfaces.EntityFramework;
using MelmeLin.Admin.Interfaces.Filters;
using MelmeLin.Common.Localization;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    /// <summary>
    /// The attribute pairs this interface with the EMSDbContext class under the given model name.
    /// </summary>
    [ModelName("Entities.EMS.EMSModel", typeof(EMSDbContext))]
    public interface IEMSDbContext : IDbContextBase
    {
        IDbSet<TokenObject> TokenObjects { get; set;  }
        IDbSet<TokenEntity> TokenEntities { get; set;  }
        IDbSet<CertificateObject> CertificateObjects { get; set;  }
        IDbSet<FileObject> FileObjects { get; set;  }
        IDbSet<UserDefinedObject> UserDefinedObjects { get; set;  }
        IDbSet<WorkstationObjectEntity> WorkstationEntities { get; set;  }
        IDbSet<UserObjectEntity> UserEntities { get; set;  }
        IDbSet<ProfileEntity> ProfileEntities { get; set;  }
    }
}
