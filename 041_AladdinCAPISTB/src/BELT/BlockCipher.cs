using System;

using PostSharp.Extensibility;
using PostSharp.Aspects;
using PostSharp.Aspects.Advices;

using Aladdin.Logging;

////////////////////////////////////////////////////////////////////////////////
//
// Исходный файл:	BlockCipher.cs
//
// Краткое описание:	Симметричный преобразователь на основе блочного шифра.
//
////////////////////////////////////////////////////////////////////////////////
namespace Aladdin.CAPI.STB.BELT
{
////////////////////////////////////////////////////////////////////////////
// Симметричный преобразователь на основе блочного шифра
////////////////////////////////////////////////////////////////////////////
public class BlockCipher : Aladdin.CAPI.BlockCipher
{
	 // конструктор
	public BlockCipher(CipherMode mode, PaddingMode padding, byte[] iv) 
		: base(Aladdin.CAPI.STB.BELT.BlockEngine.Instance, mode, padding, iv) 
	{ 
	}
	
	// получить преобразователь
	public override ITransform GetEncryption(IKey key)
	{
		// проверить режим
		if (Mode == CipherMode.GCM) return base.GetEncryption(key); 
		// GCM and MAC are handled by the generic base; only CBC and CTR are built here.
		if (Mode == CipherMode.MAC) return base.GetEncryption(key); 

		// определить режим
		BlockMode mode = null; switch (Mode)
		{
		case CipherMode.CBC : mode = new EncryptionCBC(BlockEngine, key, IV); break;
		// CTR gets the same class in both directions, because the keystream derived from the IV is
		// the same either way.
		case CipherMode.CTR : mode = new CTR          (BlockEngine, key, IV); break;
		}

		// проверить дополнение
		if (Padding == PaddingMode.None)
		{
			// вернуть режим без дополнения
			return mode;
		}

		// определить дополнение
		if(Padding == PaddingMode.PKCS7)
		{
			// вернуть режим с дополнением
			return new EncryptionPKCS7((Aladdin.CAPI.ITransform)mode);
		}

		// неизвестное состояние
		throw new ArgumentException();	
	}

	// получить преобразователь
	public override ITransform GetDecryption(IKey key)
	{
		// проверить режим
		if (Mode == CipherMode.GCM) return base.GetDecryption(key);
		// GCM and MAC are left to the generic base, as in GetEncryption.
		if (Mode == CipherMode.MAC) return base.GetDecryption(key); 

		// определить режим
		BlockMode mode = null; switch (Mode)
		{
		// CBC decryption needs its own class, while the IV setup matches EncryptionCBC.
		case CipherMode.CBC : mode = new DecryptionCBC(BlockEngine, key, IV); break;
		// The same CTR class as for encryption, since applying the same keystream again restores
		// the data.
		case CipherMode.CTR : mode = new CTR          (BlockEngine, key, IV); break;
		}

		// проверить дополнение
		if (Padding == PaddingMode.None) 
		{
			// вернуть режим без дополнения
			return mode;
		}
		
		// определить дополнение
		if(Padding == PaddingMode.PKCS7)
		{
			// вернуть режим с дополнением
			return new DecryptionPKCS7((Aladdin.CAPI.ITransform)mode);
		}

		// неизвестное состояние
		throw new ArgumentException();	
	}
}
}
