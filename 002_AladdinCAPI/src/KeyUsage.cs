/*
 * Bit flags for the permitted uses of a key, held in a long so that uses combine by bitwise OR.
 */
using System;

///////////////////////////////////////////////////////////////////////////
// Enum KeyUsage
///////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI
{
[Flags]
public enum KeyUsage : long
{
	none                 = 0x0000L,
	digitalSignature     = 0x0001L,
	nonRepudiation       = 0x0002L,
	keyEncipherment      = 0x0004L,
	dataEncipherment     = 0x0008L,
	keyAgreement         = 0x0010L,
	/// <summary>
	/// keyExchange is not a separate bit but keyEncipherment | keyAgreement: 0x04 | 0x10 = 0x14.
	/// </summary>
	keyExchange          = 0x0014L,
	certificateSignature = 0x0020L,
	crlSignature         = 0x0040L,
	/// <summary>
	/// dataSignature combines three bits: digitalSignature, certificateSignature and crlSignature,
	/// 0x01 | 0x20 | 0x40 = 0x61.
	/// </summary>
	dataSignature        = 0x0061L,
	encipherOnly         = 0x0080L,
	decipherOnly         = 0x0100L
}
}
