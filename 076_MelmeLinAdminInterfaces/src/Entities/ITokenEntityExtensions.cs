/*
 * Turns arrays of Token or CardReader into ITokenEntity arrays by casting each element in order; a
 * null array gives null, and an empty array gives an empty array.
 */
using System.Linq;

namespace MelmeLin.Admin.Interfaces.Entities
{
    public static class ITokenEntityExtensions
    {
        public static ITokenEntity[] Convert( this Token[] tokens )
        {
            if (tokens == null)
            {
                return null;
            }
            return tokens.Select(t => (ITokenEntity)t).ToArray();
        }

        public static ITokenEntity[] Convert( this CardReader[] cardReaders )
        {
            if ( cardReaders == null )
            {
                return null;
            }
            return cardReaders.Select( t => ( ITokenEntity ) t ).ToArray();
        }
    }
}
