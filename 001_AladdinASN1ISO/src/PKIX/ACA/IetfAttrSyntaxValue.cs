/*
 * Describes an ASN.1 choice whose value is one of three alternatives: an octet string, an object
 * identifier or a UTF-8 string.
 */
using System.Linq;
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.ACA
{ 
/// <summary>
/// The alternatives come only from the info table passed to the base constructor; this type adds no
/// accessors.
/// </summary>
[DebugAspect]
public class IetfAttrSyntaxValue : Choice
{
    // constructor
    public IetfAttrSyntaxValue() : base(info) {}

    // private
    static readonly Item[] info = 
    {
        new Item(ObjectCreator<OctetString>.Factory()       , TypeUse.Any),
        new Item(ObjectCreator<ObjectIdentifier>.Factory()  , TypeUse.Any),      
        new Item(ObjectCreator<UTF8String>.Factory()        , TypeUse.Any),
    };
}
}
