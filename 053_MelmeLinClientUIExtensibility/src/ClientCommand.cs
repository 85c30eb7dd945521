/*
 * Immutable carrier for a client command: the constructors fill private fields once and the
 * getters only read them. The shorter constructors chain into the five-argument one with null
 * token id and correlation id (and null reason for the two-argument form). Only the six-argument
 * form sets CheckUserSession; every other constructor leaves it false.
 */
namespace MelmeLin.Client.UI.Extensibility
{
    public class ClientCommand : IClientCommand
    {
        private ECommandSource _source;
        private string _code;
        private string _tokenId;
        private object _reason;
        private string _correlationId;
        private bool _checkUserSession;

        public ECommandSource Source
        {
            get { return _source; }
        }

        public string Code
        {
            get { return _code; }
        }

        public object Reason
        {
            get { return _reason; }
        }

        public string TokenId
        {
            get { return _tokenId; }
        }

        public string CorrelationId
        {
            get { return _correlationId; }
        }

        public bool CheckUserSession
        {
            get { return _checkUserSession; }
        }

        public ClientCommand(ECommandSource source, string code)
            : this(source, code, null, null, null)
        {
        }

        public ClientCommand(ECommandSource source, string code, object reason)
            : this(source, code, null, reason, null)
        {
            
        }

        /// <summary>
        /// Values are stored as given, with no validation, so code, token id, reason and
        /// correlation id may all be null.
        /// </summary>
        public ClientCommand(ECommandSource source, string code, string tokenId, object reason, string correlationId)
        {
            _code = code;
            _tokenId = tokenId;
            _source = source;
            _reason = reason;
            _correlationId = correlationId;
        }

        public ClientCommand(ECommandSource source, string code, string tokenId, object reason, string correlationId, bool checkUserSession)
            : this(source, code, tokenId, reason, correlationId)
        {
            _checkUserSession = checkUserSession;
        }

        /// <summary>
        /// Only Source and Code appear in the text; token id, reason and correlation id are left
        /// out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Source: {0}, Code: {1}", Source, Code);
        }
    }
}
