/*
 * A WCF dispatch inspector whose receive hook swaps the incoming request for a buffered copy, so
 * the message can still be read later in the pipeline. Derived classes can override the hooks and
 * use the static helpers to copy a request or store a string header in the current operation
 * context's incoming properties.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace MelmeLin.Common.WCF.Extensions
{
    /// <summary>
    /// СustomMessageInspector
    /// </summary>
    public class CustomMessageInspector : IDispatchMessageInspector
    {
        /// <summary>
        /// Обработка сообщения после его получения
        /// </summary>
        public virtual object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            GetOriginalMessage(ref request);
            return null;
        }

        protected static void WriteHeaderToOperationContext(Message originalMessage, string headerId, string headerNs)
        {
            int headerIndex = originalMessage.Headers.FindHeader(headerId, headerNs);

            if (headerIndex >= 0) 
            {
                // Получаем значения заголовка.
                string headerValue = originalMessage.Headers.GetHeader<string>(headerIndex);

                // Помещаем значение заголовка в хранилище.
                OperationContext.Current.IncomingMessageProperties[headerId] = headerValue;
            }
        }

        /// <summary>
        /// Обработка сообщения перед отправкой
        /// </summary>
        public virtual void BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        /// <summary>
        /// Получает копию сообщения
        /// </summary>
        protected static Message GetOriginalMessage(ref Message request)
        {
            // A Message can be read only once, so it is buffered and recreated: one copy replaces
            // the caller's request so the pipeline still gets an unread message, and the other is
            // returned.
            MessageBuffer buffer = request.CreateBufferedCopy(int.MaxValue);
            request = buffer.CreateMessage();
            return buffer.CreateMessage();
        }
    }
}
