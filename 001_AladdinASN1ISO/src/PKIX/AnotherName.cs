/*
 * Models an ASN.1 sequence of an object identifier followed by an optional value tagged context 0.
 * Both constructors hand the shared static item table to the Sequence base.
 */
using System;
using Aladdin.Logging;

namespace Aladdin.ASN1.ISO.PKIX
{
    /// <summary>
    /// Another Name Structure
    /// </summary>
	public class AnotherName : Sequence
	{
		/// <summary>Type Identifier</summary>
		public ObjectIdentifier TypeId { get { return (ObjectIdentifier)this[0]; }}

		/// <summary>Value</summary>
		public IEncodable Value { get { return this[1]; }}

        //
		// ASN.1 Encodable
		//

        private static readonly Item[] info;
        /// <summary>
        /// Decodes an existing encoding against the item table, so element 0 backs TypeId and
        /// element 1 backs Value.
        /// </summary>
        [DebugAspect]
		public AnotherName(IEncodable encodable)
			: base(encodable, info) {}

		/// <summary>
		/// Builds elements in table order, identifier first and then the value.
		/// </summary>
		[DebugAspect]
		public AnotherName(string typeId, IEncodable value)
            : base(info, new IEncodable[] { new ObjectIdentifier(typeId), value }) {}

        /// <summary>
        /// Fills info before any constructor reads it.
        /// </summary>
        [DebugAspect]
        static AnotherName()
        {
            // AnotherName ::= SEQUENCE
            info = new Item[] {
                new Item(ObjectCreator<ObjectIdentifier>.Factory(), TypeUse.Required, Tag.Any),
                new Item(ImplicitCreator.Factory, TypeUse.Optional, Tag.Context(0))
			}; 
        }
	}
}
