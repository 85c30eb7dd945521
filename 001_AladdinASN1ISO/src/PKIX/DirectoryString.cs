/*
 * Builds an ASN.1 choice whose alternatives are the Teletex, Printable, Universal, UTF8 and BMP
 * string types, all limited by one shared pair of length bounds. The constructors chain down to
 * the two-bound form, which passes the alternatives from GetInfo to the base class, and the static
 * Factory methods wrap those constructors.
 */
using System;
using Aladdin.ASN1;
using PostSharp.Aspects;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX
{
    ///////////////////////////////////////////////////////////////////////////
    // Directory String

    public class DirectoryString : Choice
    {
        public static IObjectFactory Factory(int min, int max) { return new DirectoryString(min, max); }
        public static IObjectFactory Factory(int min         ) { return new DirectoryString(min);      }

        /// <summary>
        /// A new array is built per call, so each instance gets its own factories carrying that
        /// instance's min and max.
        /// </summary>
        private static Item[] GetInfo(int min, int max)
        {
            return new Item[]
            {
                new Item(ObjectCreator<TeletexString   >.Factory(min, max), TypeUse.Optional),
                new Item(ObjectCreator<PrintableString >.Factory(min, max), TypeUse.Optional),
                new Item(ObjectCreator<UniversalString >.Factory(min, max), TypeUse.Optional),
                new Item(ObjectCreator<UTF8String      >.Factory(min, max), TypeUse.Optional),
                new Item(ObjectCreator<BMPString       >.Factory(min, max), TypeUse.Optional)
            };
        }

        public DirectoryString(int min, int max) : base(GetInfo(min, max)) {}
        /// <summary>
        /// With only a lower bound, the upper is int.MaxValue, so min 1 gives lengths 1 to
        /// int.MaxValue.
        /// </summary>
        public DirectoryString(int min         ) : this(min, int.MaxValue) {}
        public DirectoryString(                ) : this(0  , int.MaxValue) {}
    }
}
