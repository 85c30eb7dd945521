#pragma warning disable CS1591

namespace Aladdin.CAPI.SCard.Apdu
{
    // Части приложения, которые базовый класс не реализует: в дереве их использует только
    // IApduApplet как типы возвращаемых значений, поэтому члены у них не объявлены.
    public interface IApduBio {}
    public interface IApduCrypto {}
    public interface IApduFileSystem {}
    public interface IApduLabel {}
    public interface IApduLicense {}
    public interface IApduPack {}
    public interface IApduPin {}
}
