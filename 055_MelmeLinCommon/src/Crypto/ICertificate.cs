/*
 * Describes a stored certificate record with settable text fields, dates, a state mask, a provider
 * and an optional server ID, plus an expiry check.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace MelmeLin.Common.Crypto
{
  #region ICertificate

  public interface ICertificate
  {
    bool IsExpired();

    string FriendlyName { get; set; }
    string SubjectName { get; set; }
    string IssuerName { get; set; }
    string Name { get; set; }
    string SerialNumber { get; set; }
    string Thumbprint { get; set; }
    /// <summary>
    /// Body uses the LINQ to SQL Binary type.
    /// </summary>
    Binary Body { get; set; }
    DateTime IssuedOn { get; set; }
    DateTime ExpiredOn { get; set; }
    int StateMask { get; set; }

    Guid ProviderId { get; set; }

    int? ServerId { get; set; }
  }

  #endregion
}
