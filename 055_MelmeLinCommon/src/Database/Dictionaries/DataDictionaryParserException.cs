/*
 * Declares a serializable exception whose three constructors only pass message, inner cause or
 * serialization data to the base Exception, adding no state of its own.
 */
#region

using System;
using System.Runtime.Serialization;
using SYRERIX.Common.Net35Extensions;

#endregion

namespace MelmeLin.Common.Database.Dictionaries
{
    [Serializable]
    public class DataDictionaryParserException: Exception        
    {
        public DataDictionaryParserException(string message)
            : base(message)
        {            
        }

        public DataDictionaryParserException(string message, Exception innerException)
            : base(message, innerException)
        {            
        }

        /// <summary>
        /// Binary serialization uses this to rebuild the exception; with no added fields, base
        /// state is all there is to restore.
        /// </summary>
        protected DataDictionaryParserException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
