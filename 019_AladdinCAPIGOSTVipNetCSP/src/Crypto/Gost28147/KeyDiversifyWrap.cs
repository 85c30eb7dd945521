using System;
using Aladdin.CAPI;
using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.GOST.VipNet.CSP.Crypto.Gost28147
{
  ///////////////////////////////////////////////////////////////////////////
  // Экспорт ключа по ГОСТ 28147 с диверсификацией ключа (CALG_PRO_EXPORT).

  public class KeyDiversifyWrap : KeyWrap
  {
    // синхропосылка диверсификации
    private byte[] m_Ukm;

    internal KeyDiversifyWrap(Aladdin.CAPI.CSP.ContextHandle hContext, string sboxOid, byte[] ukm) 
      : base(hContext, sboxOid) { m_Ukm = ukm; }

    public KeyDiversifyWrap(Aladdin.CAPI.CSP.Provider provider, string sboxOid, byte[] ukm) 
      : base(provider, sboxOid) { m_Ukm = ukm; }

    // идентификатор алгоритма экспорта ключа
    protected override uint AlgId { get { return 26143u; } } 

    // синхропосылка задается параметрами
    protected override void Generate(IRand rand, ref byte[] ukm) { Array.Copy(m_Ukm, ukm, ukm.Length); }
  }
}
