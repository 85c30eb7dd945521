/*
 * Models the AAControls structure from the comment above as an ASN.1 sequence of four optional
 * elements, whose layout is fixed by the static info table: an untagged integer, two attribute
 * specifications tagged [0] and [1], and a boolean that defaults to true. Both constructors hand
 * info to the Sequence base, and the getters read elements by their position in that table. After
 * building, each constructor calls Integer.Validate on the path length with a lower bound of 0.
 */
using System;
using Aladdin.ASN1;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX.PE
{
    // AAControls ::= SEQUENCE {
    //  pathLenConstraint    INTEGER (0..MAX) OPTIONAL,
    //  permittedAttrs       [0] AttrSpec OPTIONAL,
    //  excludedAttrs        [1] AttrSpec OPTIONAL,
    //  permitUnSpecified    BOOLEAN DEFAULT TRUE
    // }
    public class AAControls : Sequence
    {    
        // конструктор
        public AAControls(IEncodable encodable) : base(encodable, info) 
        {
            // проверить целое значение
            Integer.Validate(PathLenConstraint, false, 0);
        }
        /// <summary>
        /// Builds the sequence from separate values, which must be listed in the same order as
        /// info, because the base class matches them to that table by position.
        /// </summary>
        public AAControls(Integer pathLenConstraint, AttrSpec permittedAttrs,
            AttrSpec excludedAttrs, Boolean permitUnSpecified) : 
            base(info, new IEncodable[] { 
                pathLenConstraint, permittedAttrs, excludedAttrs, permitUnSpecified }) 
        {
            // проверить целое значение
            Integer.Validate(PathLenConstraint, true, 0);
        }
        // длина пути
        public Integer PathLenConstraint { get { return (Integer)this[0]; } }

        // разрешенные атрибуты
        public AttrSpec PermittedAttrs { get { return (AttrSpec)this[1]; } }

        // исключенные атрибуты
        public AttrSpec ExcludedAttrs { get { return (AttrSpec)this[2]; } }

        // разрешить неуказанные атрибуты
        public Boolean PermitUnSpecified { get { return (Boolean)this[3]; } }

        // структура элементов
        private static readonly Item[] info = new Item[]
        {
            new Item(ObjectCreator<Integer>.Factory(), TypeUse.Optional, Tag.Any),
            new Item(ObjectCreator<AttrSpec>.Factory(),
                TypeUse.Optional, Tag.Context(0)),
            new Item(ObjectCreator<AttrSpec>.Factory(),
                TypeUse.Optional, Tag.Context(1)),
            new Item(ObjectCreator<Boolean>.Factory(),
                TypeUse.Optional, Tag.Any, Boolean.True)
        };
    }
}
