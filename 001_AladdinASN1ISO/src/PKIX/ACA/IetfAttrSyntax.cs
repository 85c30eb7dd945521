/*
 * Describes an ASN.1 sequence of two elements: general names under implicit context tag 0, then an
 * IetfAttrSyntaxValues element. It can be decoded from an existing encodable or built from both
 * parts.
 */
using System.Linq;
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.ACA
{
[DebugAspect]
public class IetfAttrSyntax : Sequence
{
    // constructor
    public IetfAttrSyntax(IEncodable encodable) : base(encodable, info) {}

    // constructor
    public IetfAttrSyntax(
        GeneralNames        policyAuthority, 
        IetfAttrSyntaxValues values) : base(info, policyAuthority, values) {}

    // accessors
    public GeneralNames        PolicyAuthority { get { return (GeneralNames)this[0]; } } 
    /// <summary>
    /// The accessors cast elements by position, matching the order of the info table; Values reads
    /// index 1, whose table entry accepts any tag.
    /// </summary>
    public IetfAttrSyntaxValues Values
                                { get { return (IetfAttrSyntaxValues)this[1]; } } 

    // private
    static readonly Item[] info = 
    {
        new Item(ObjectCreator<GeneralNames>.Factory(), TypeUse.Implicit, Tag.Context(0)),
        new Item(ObjectCreator<IetfAttrSyntaxValues>.Factory(), TypeUse.Any, Tag.Any),      
    };
}
}
