/*
 * Result of creating an authenticator: the authenticator string, its provider and the applets
 * returned with it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelmeLin.Admin.Interfaces.Entities;

namespace MelmeLin.Admin.Interfaces.Actions.Enroll
{
    [DataContract]
    public class CreateAuthenticatorCommandResult : EnrollCommandResultBase
    {
        [DataMember]
        public String Authenticator { get; set; }

        [DataMember]
        public String AuthenticatorProvider { get; set; }

        [DataMember]
        public ICollection<Applet> Applets { get; set; }
    }
}
