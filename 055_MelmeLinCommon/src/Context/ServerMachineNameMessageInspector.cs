/*
 * Copies a machine name between WCF messages and a shared ServerMachineNameContext singleton. For
 * each incoming request, a "MachineName" header in the fixed namespace, if present, is stored as
 * the singleton's RemoteMachineName. Each outgoing reply gets a header with the same name and
 * namespace that carries the singleton's MachineName. No correlation state passes from the request
 * hook to the reply hook.
 */
namespace MelmeLin.Common.Context
{
  using System.ServiceModel;
  using System.ServiceModel.Dispatcher;
  using System.ServiceModel.Channels;

  public class ServerMachineNameMessageInspector : IDispatchMessageInspector
  {
    /// <summary>
    /// Built again on every read, so each reply carries whatever MachineName the singleton holds at
    /// send time.
    /// </summary>
    private static MessageHeader AdminMachineNameHeader
    {
      get
      {
        return CreateMessageHeader(ServerMachineNameContext.Instance.MachineName, "MachineName", "http://vendor.example/schemas/EAP");
      }
    }

    public object AfterReceiveRequest(
      ref Message request,
      IClientChannel channel,
      InstanceContext instanceContext)
    {
      string machineName = "MachineName";
      string nameSpace = "http://vendor.example/schemas/EAP";

      int index = request.Headers.FindHeader(machineName, nameSpace);
      
      // FindHeader gives -1 when no header matches, and RemoteMachineName then keeps whatever
      // value it held before this request.
      if (index >= 0)
      {
        // Check if headers are present
        ServerMachineNameContext.Instance.RemoteMachineName = request.Headers.GetHeader<string>(index);
      }

      return null;
    }

    public void BeforeSendReply(ref Message reply, object correlationState)
    {
      AddHeadersToMessage(reply);
    }

    private void AddHeadersToMessage(Message message)
    {
      Helpers.ForEach(new[] { AdminMachineNameHeader }, h => message.Headers.Add(h));
    }

    /// <summary>
    /// Wraps the value in a typed header and turns it into an untyped MessageHeader with the given
    /// name and namespace, which Message.Headers.Add accepts.
    /// </summary>
    private static MessageHeader CreateMessageHeader<T>(T value, string headerTextId, string nameSpace)
    {
      MessageHeader<T> header = new MessageHeader<T>(value);
      return header.GetUntypedHeader(headerTextId, nameSpace);
    }
  }
}
