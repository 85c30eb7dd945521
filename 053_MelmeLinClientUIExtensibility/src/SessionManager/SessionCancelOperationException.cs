namespace MelmeLin.Client.UI.Extensibility.SessionManager
{
    /// <summary>
    /// Exception thrown by session manager if user want to cancel operation.
    /// </summary>
    public class SessionCancelOperationException : System.Exception
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, so callers reading CancelReason
        /// must handle null.
        /// </summary>
        private readonly string _cancelReason;

        /// <summary>
        /// Initializes a new instance of the SessionCancelOperationException class. 
        /// </summary>
        public SessionCancelOperationException() 
        { }

        /// <summary>
        /// Initializes a new instance of the SessionCancelOperationException class with specified cancel reason. 
        /// </summary>
        /// <param name="cancelReason">Cancel operation reason.</param>
        public SessionCancelOperationException(string cancelReason) 
        {
            // The reason is kept only here and never passed to the base constructor, so
            // Exception.Message stays the default text.
            _cancelReason = cancelReason;
        }

        /// <summary>
        /// Gets reason of cancel operation.
        /// </summary>
        public string CancelReason
        {
            get
            {
                return _cancelReason;
            }
        }
    }
}
