/*
 * Defines an exception carrying a string ID, optionally with an inner exception and format
 * arguments, all forwarded unchanged to EAPLocaleException, plus one ID constant.
 */
using System;
using System.Runtime.Serialization;

using MelmeLin.Common;

namespace Aladdin.EMS.Common.Exceptions
{
    #region TokenObjectStorageException
    [Serializable]
    public class TokenObjectStorageException : EAPLocaleException
	{
        public TokenObjectStorageException(string ID, Exception InnerEx, params object[] Args )
            : base( ID, InnerEx, Args )
		{
		}

        public TokenObjectStorageException(string ID, params object[] Args)
            : base(ID, Args)
		{
		}

        public TokenObjectStorageException(string ID, Exception InnerEx)
            : base(ID, InnerEx)
		{
		}

        public TokenObjectStorageException(string ID)
            : base(ID)
		{
		}

        /// <summary>
        /// Lets serialization rebuild the exception, with the base class restoring all stored
        /// state.
        /// </summary>
        public TokenObjectStorageException(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
		}

		#region Constants
        /// <summary>
        /// The value equals the field's name.
        /// </summary>
        public static readonly string E_EMS_TOKEN_OBJECT_NOT_FOUND = "E_EMS_TOKEN_OBJECT_NOT_FOUND";
        #endregion
	}
    #endregion
}
