using System.ServiceModel;
using System.ServiceModel.Channels;
using MelmeLin.Transport;
using System.ServiceModel.Dispatcher;
using MelmeLin.Common;

namespace MelmeLin.Client.Components
{
	/// <summary>
	/// Stamps every outgoing request with the client assembly and transport version headers;
	/// replies are left untouched.
	/// </summary>
	public class SecurityClientMessageInspector : IClientMessageInspector
	{
		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
		}

		/// <summary>
		/// Добавление соответсующих Headers информации клиента
		/// </summary>
		/// <param name="request"></param>
		/// <param name="channel"></param>
		/// <returns></returns>
		public object BeforeSendRequest(ref Message request, IClientChannel channel)
		{
			AddHeadersToMessage(request);
			// No correlation state is needed because AfterReceiveReply does nothing with it.
			return null;
		}

		/// <summary>
		/// Копирует подготовленные Headers в передаваемое сообщение
		/// </summary>
		/// <param name="message"></param>
		private static void AddHeadersToMessage(Message message)
		{
			// The headers are built anew on each call through the property getters, so a message
			// never shares a header instance with another message.
			new MessageHeader[] { ClientAssemblyVersionHeader, ClientTransportVersionHeader }.ForEach(h => message.Headers.Add(h));
		}

		/// <summary>
		/// Заголовок с версией сборки клиента
		/// </summary>
		private static MessageHeader ClientAssemblyVersionHeader
		{
			get
			{
				// Value, header name and namespace all come from the ClientVersionContext
				// singleton, so changing them there changes what every request carries.
				return CreateMessageHeader<string>(ClientVersionContext.GetInstance().ClientAssemblyVersionStr, ClientVersionContext.GetInstance().ASSEMBLY_VERSION_HEADER);
			}
		}
		
		/// <summary>
		/// Заголовок с версией транспортного соглашения клиента       
		/// </summary>
		private static MessageHeader ClientTransportVersionHeader
		{
			get
			{
				return CreateMessageHeader<string>(ClientVersionContext.GetInstance().ClientTransportVersionStr, ClientVersionContext.GetInstance().TRANSPORT_VERSION_HEADER);
			}
		}

		/// <summary>
		/// Создание MessageHeader
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="value"></param>
		/// <param name="HeaderTextId"></param>
		/// <param name="NameSpace"></param>
		/// <returns></returns>
		private static MessageHeader CreateMessageHeader<T>(T value, string HeaderTextId, string NameSpace)
		{
			MessageHeader<T> h = new MessageHeader<T>(value);
			return h.GetUntypedHeader(HeaderTextId, NameSpace);
		}

		/// <summary>
		/// Создание MessageHeader
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="value"></param>
		/// <param name="HeaderTextId"></param>
		/// <returns></returns>
		private static MessageHeader CreateMessageHeader<T>(T value, string HeaderTextId)
		{
			// Every version header goes in the one HEADER_NS namespace, so the server has to look
			// them up in that namespace.
			return CreateMessageHeader<T>(value, HeaderTextId, ClientVersionContext.GetInstance().HEADER_NS);
		}  
	}
}
