/*
 * Enumerates three named table lock levels, with integer values zero through two.
 */
using System.ServiceModel;
using System.Transactions;


namespace MelmeLin.Interfaces
{
    public enum TableLockType
    { 
        NoLock = 0,
        UpdLock = 1,
        XLock = 2
    }

}
