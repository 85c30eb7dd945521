/*
 * Data carrier describing a user's expired certificate: who owns it, which certificate it is, its
 * state mask, its issue and expiry dates and the remaining days. All of these are filled in by the
 * caller rather than computed here.
 */
using System;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Maintenance
{
  public class ExpiredCertificate
  {
    public ExpiredCertificate()
    {
    }

    [DataMember]
    public int UserId { get; set; }

    [DataMember]
    public string UserExternalId { get; set; }

    [DataMember]
    public string AccountName { get; set; }

    [DataMember]
    public string FullName { get; set; }

    [DataMember]
    public int CertificateId { get; set; }

    [DataMember]
    public int StateMask { get; set; }

    [DataMember]
    public DateTime IssuedOn { get; set; }

    [DataMember]
    public DateTime ExpiredOn { get; set; }

    [DataMember]
    public int RemainingDays { get; set; }
  }
}
