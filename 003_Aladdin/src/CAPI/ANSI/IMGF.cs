namespace Aladdin.CAPI.ANSI
{
  ///////////////////////////////////////////////////////////////////////
  // IMGF: an MGF function

  public interface IMGF : IAlgorithm
  {
    // создание маски
    void Generate(
      byte[] src, byte[] dest, int destOff, int destLen
      );
  }
}
