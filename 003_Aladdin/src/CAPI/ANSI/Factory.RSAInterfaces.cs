using System;

namespace Aladdin.CAPI.ANSI
{
  ///////////////////////////////////////////////////////////////////////
  // IFactoryRSA: a factory of RSA algorithms

  public interface IFactoryRSA : IFactory, IAlgorithms
  {
    // создание генератора ключей
    IKeyPairGenerator CreateGeneratorRSA(int bits, IRand rand);
  }

  ///////////////////////////////////////////////////////////////////////
  // IProviderRSA: an RSA factory provider

  public interface IProviderRSA : IProvider, IAlgorithms, IDisposable
  {
    // создание генератора ключей
    IKeyPairGenerator CreateGeneratorRSA(int bits);
  }
}
