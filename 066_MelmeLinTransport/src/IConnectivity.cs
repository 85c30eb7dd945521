using System.ServiceModel;

namespace MelmeLin.Transport
{
	/// <summary>
	/// Класс для проверки связи с сервером
	/// </summary>
    [ServiceContract]
    public interface IConnectivity
    {
        /// <summary>
        /// Проверка связи с сервером
        /// </summary>
        [OperationContract()]
        void Check();
    }
}
