/*
 * Exposes a NormativeDocument entity for display through read-only properties, each of which reads
 * the wrapped entity on every access.
 */
using MelmeLin.Admin.Interfaces.Entities.EMS.CryptoDevices;

namespace MelmeLin.Common.UI {
    /// <summary>
    /// Данные о нормативном документе
    /// </summary>
    public class NormativeDocumentWrapper {
        private readonly NormativeDocument _document;

        public NormativeDocumentWrapper(NormativeDocument document) {
            _document = document;
        }

        public int Id {
            get { return _document.Id; }
        }

        /// <summary>
        /// Название нормативного документа
        /// </summary>
        public string Name {
            // Name comes from the related NormativeDocumentType1 entity, so it is the type's name;
            // if that relation is null, reading Name throws NullReferenceException.
            get { return _document.NormativeDocumentType1.Name; }
        }

        /// <summary>
        /// Номер нормативного документа
        /// </summary>
        public string Number {
            get { return _document.Number; }
        }

        /// <summary>
        /// Дата добавления локализированная
        /// </summary>
        public string Created {
            get {
                // A missing creation date yields an empty string instead of null, so callers
                // always get text.
                if( !_document.CreatedDate.HasValue )
                    return string.Empty;
                return _document.CreatedDate.Value.ToLocalTime().ToString();
            }
        }
    }
}
