/*
 * Declares STB 11762 interfaces for parameters, public keys and private keys. They narrow the Sign
 * and KeyX members of the general CAPI interfaces to STB 11762 types, so a key carries separate
 * signing and key-exchange parts.
 */
using System.Diagnostics.CodeAnalysis;

///////////////////////////////////////////////////////////////////////////
using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.ASN1.STB;
using Aladdin.ASN1.STB.Elbezo;
using Aladdin.CAPI;
using Aladdin.CAPI.STB;
using Aladdin.CAPI.STB.STB11762;

///////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.STB.Elbezo.STB11762
{
	///////////////////////////////////////////////////////////////////////
	// Параметры СТБ 11762
	///////////////////////////////////////////////////////////////////////
	public interface IParameters : CAPI.IParameters
	{
		/// <summary>
		/// The new modifier hides the base member with a narrower type, so an implementing class
		/// must supply both this and the base property.
		/// </summary>
		new ISignParameters Sign { get; }
        new IKeyxParameters KeyX { get; }
	}

	///////////////////////////////////////////////////////////////////////
	// Открытый ключ СТБ 11762
	///////////////////////////////////////////////////////////////////////
    public interface IPublicKey : CAPI.IPublicKey
    {
        /// <summary>
        /// Both halves have the same STB 11762 public key type and are told apart only by the
        /// property used.
        /// </summary>
        new CAPI.STB.STB11762.IPublicKey Sign { get; }
        new CAPI.STB.STB11762.IPublicKey KeyX { get; }
    }

	///////////////////////////////////////////////////////////////////////
	// Личный ключ СТБ 11762
	///////////////////////////////////////////////////////////////////////
	public interface IPrivateKey : CAPI.IPrivateKey
    {
        new CAPI.STB.STB11762.IPrivateKey Sign { get; }
        new CAPI.STB.STB11762.IPrivateKey KeyX { get; }
    }
}
