/*
 * Plain data holders passed to the credentials dialog: one describes a token as a whole (id,
 * serial, model, label), the other one applet on it, pairing an Applet with an ITokenApplet plus
 * flags choosing which credentials to change.
 */
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common.Tokens;


namespace Aladdin.EMS.Client.UI.Controls
{
    public class ChangeTokenAppletCredentialsInfo
    {
        public Applet         ServerApplet;
        public ITokenApplet   TalApplet;
        public string         TokenId;
        public string         ModelName;
        public string         ModelId;
        public bool           ChangeUserPin;
        public bool           ChangeAdminKey;
   }

    public class ChangeTokenCredentialsInfo
    {
        public string TokenId;
        public string Serial;
        public string ModelName;
        public string ModelId;
        public string Label;
    }
}
