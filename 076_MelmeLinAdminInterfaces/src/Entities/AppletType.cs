/*
 * Describes a token applet type. Its Applets and TokenModels collections start as empty sets, so a
 * new instance never has them null. Wrap returns itself when the instance is already wrapped.
 * Otherwise it returns a new wrapped instance with only the scalar fields copied, whose
 * collections start empty again. ToString returns Name.
 */
using System.Collections.Generic;
using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities
{
    /// <summary>
    /// Represents token applet type. Various <see cref="Applet"/>s can be <see cref="Applet.AppletType">build</see> based
    /// on any <see cref="AppletType"/>. 
    /// </summary>
    public class AppletType : IWrapping<AppletType>
    {
        protected bool m_Wrapped;

        public AppletType()
        {
            Applets = new HashSet<Applet>();
            TokenModels = new HashSet<TokenModel>();
        }

        public int Id { get; set; }

        #region IAppletTypeBase Members

        public string Name { get; set; }

        public int Capability { get; set; }

        public int? EnviromnentIssues { get; set; }

        public int? InitProfileMetadataId { get; set; }

        #endregion

        public string GlobalId { get; set; }

        public virtual ICollection<Applet> Applets { get; set; }

        public virtual ProfileMetadata ProfileMetadata { get; set; }

        public virtual ICollection<TokenModel> TokenModels { get; set; }

        #region IWrapping<AppletType> Members

        /// <summary>
        /// The copy keeps no ProfileMetadata, applets or token models, only the identifiers.
        /// </summary>
        public AppletType Wrap()
        {
            if (m_Wrapped) return this;
            return new AppletType
                {
                    m_Wrapped = true,
                    GlobalId = GlobalId,
                    Id = Id,
                    Name = Name,
                    Capability = Capability,
                    EnviromnentIssues = EnviromnentIssues,
                    InitProfileMetadataId = InitProfileMetadataId
                };
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
