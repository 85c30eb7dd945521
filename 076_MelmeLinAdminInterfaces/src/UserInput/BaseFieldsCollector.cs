/*
 * Base for field collectors whose public delegate defaults to the subclass's CollectFields.
 */
namespace MelmeLin.Admin.Interfaces.UserInput {
    public abstract class BaseFieldsCollector : ICollectFields {
        #region Public properties
        /// <summary>Делегат для сбора полей</summary>
        public CollectFieldsDelegate RecieveFields { get; set; }
        #endregion

        #region Constructors
        public BaseFieldsCollector() {
            // Callers that invoke RecieveFields reach the override unless another delegate is
            // assigned.
            RecieveFields = CollectFields;
        }
        #endregion

        #region Event handlers
        protected abstract InputField[] CollectFields(string title, InputField[] fields);
        #endregion
    }
}
