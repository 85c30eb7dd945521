namespace MelmeLin.Common
{
    /// <summary>
    /// Делегат метода, генерирующего синхронное событие
    /// </summary>
    public delegate void DoAction();
}
