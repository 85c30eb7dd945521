/*
 * Does not collect unique token data: the constructor ignores its environment, and Read always
 * throws NotSupportedException.
 */
using System;
using Aladdin.CAPI.Environment;

namespace Aladdin.CAPI.SCard.LocalStore
{
    public class UniqueReader : ITokenUniqueCollector
    {
        public UniqueReader(ITokenEnvironment env)
        {
        }

        public LockRequierdEnum LockRequired
        {
            get { return LockRequierdEnum.notUsed; }
        }

        public ITokenUniqueData Read(IReaderSession readerSession, ITokenModel model)
        {
            throw new NotSupportedException();
        }
    }
}
