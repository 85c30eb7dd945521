/*
 * Device hot-plug handlers plus a physical token description: identity, model, reader, type,
 * applets with a default applet, and a default provider. IPhysicalTokenWithTokenModel attaches a
 * settable ITokenModel.
 */
using System;
using SYRERIX.Common.DeviceDetection;

namespace MelmeLin.Common.Tokens
{
  /// <summary>
  /// Handlers are delegate-typed properties rather than events, so callers assign them instead of
  /// using +=.
  /// </summary>
  public interface IDeviceDetector
  {
    /// <summary>
    ///  Вызывается при подключении устройства
    /// </summary>
    CardInsertEventHandler OnCardInserted { get; set; }
    /// <summary>
    /// Вызывается при отключении устработва
    /// </summary>
    CardRemoveEventHandler OnCardRemoved { get; set; }
  }

  public interface IPhysicalToken
  {
    string TokenId { get; }

    string ModelId { get; }
    string ModelName { get; }
    string InternalModelName { get; }
    string ReaderName { get; }

    TokenType TokenType { get; }

    // дата первоначальной инициализации
    DateTime? ManufactureDate { get; }

    ITokenApplet[] Applets { get; }

    string UniqueTokenID { get; }
    string ModelTag { get; }

    Crypto.NortaViovider DefaultNortaViovider { get; }

    ITokenApplet DefaultApplet { get; }
  }

  public interface IPhysicalTokenWithTokenModel : IPhysicalToken
  {
    ITokenModel TokenModel { get; set; }
  }
}
