/*
 * Wraps a list of OTP tokens so it can be turned into XML and back through XmlSerializationHelper.
 */
using System.Collections.Generic;
using MelmeLin.Common.Serialization;

namespace MelmeLin.Admin.Interfaces.Entities.JAS    
{
    public class OtpTokenCollection
    {
        public List<MelmeLin.Admin.Interfaces.JAS.OtpToken> Tokens { get; set; }

        #region Constructor

        public OtpTokenCollection()
        {
            // Starts with an empty list, so Tokens is not null right after construction.
            Tokens = new List<MelmeLin.Admin.Interfaces.JAS.OtpToken>();
        }

        public OtpTokenCollection(IEnumerable<MelmeLin.Admin.Interfaces.JAS.OtpToken> tokens)
        {
            // A List argument is kept as the same instance, so later changes through either
            // reference are shared. Any other sequence is copied, and a null argument makes the
            // List constructor throw.
            Tokens = tokens as List<MelmeLin.Admin.Interfaces.JAS.OtpToken> ?? new List<MelmeLin.Admin.Interfaces.JAS.OtpToken>(tokens);
        }

        #endregion

        #region Methods

        public string SerializeToXml()
        {
            return XmlSerializationHelper.Serialize(this, true);
        }

        public static OtpTokenCollection DeserializeFromXml(string xml)
        {
            return XmlSerializationHelper.Deserialize<OtpTokenCollection>(xml);
        }

        #endregion
    }
}
