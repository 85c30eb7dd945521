/*
 * Carries a named file's bytes as a TokenObject that can be wrapped into a flagged copy.
 */
using System.Linq;

using MelmeLin.Common.Interfaces;

namespace MelmeLin.Admin.Interfaces.Entities.EMS
{
    public class FileObject : TokenObject, IWrapping<TokenObject>
    {
        #region Derived from TokenObject

        public string FileName { get; set; }
        public byte[] Content { get; set; }

        /// <summary>
        /// Casts source to FileObject, so any other TokenObject type throws after the base fields
        /// are copied. Content is shared by reference with source, not duplicated.
        /// </summary>
        public override void CopyParameters(TokenObject source)
        {
            base.CopyParameters(source);

            FileName = ((FileObject)source).FileName;
            Content = ((FileObject)source).Content;
        }

        /// <summary>
        /// An already-wrapped instance comes back as it is; otherwise a new FileObject with copied
        /// parameters is flagged as wrapped.
        /// </summary>
        public override TokenObject Wrap()
        {
            if (m_Wrapped)
                return this;

            var newInstance = new FileObject(); 
            newInstance.CopyParameters(this);
            newInstance.m_Wrapped = true;
            return newInstance;
        }

        public override string DisplayName { get; set; }
        /// <summary>
        /// Returns FileName, which is null until it is set.
        /// </summary>
        public override string ToString() {
            return this.FileName;
        }
        #endregion
    }
}
