namespace MelmeLin.Common.Crypto
{
  /// <summary>
  /// Учётные данные для доступа к апплету (ПИН, биометрия или оба).
  /// </summary>
  public interface IAppletCredential
  {
  }
}
