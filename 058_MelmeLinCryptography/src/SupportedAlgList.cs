/*
 * Declares unsafe delegate shapes for native invocation and PIN retrieval, plus a dialog-style
 * choice.
 */
using System.Security.Cryptography.X509Certificates;

namespace MelmeLin.Cryptography
{
    internal unsafe delegate Aladdin.ASDCPI.InvokeResult* InvokeDelegate(int MethodId, Aladdin.ASDCPI.SDP_BLOB* DataIn);
    internal unsafe delegate char* InvokeSCardPIN();


    /// <summary>
    /// Chooses whether PIN entry uses a native dialog or a custom one.
    /// </summary>
    public enum PinCodeDialogType
    {
        Native,
        Custom
    }
}
