/*
 * Pairs a certificate loaded from a file with that file's path, copying the thumbprint once at
 * construction, so reassigning Certificate later leaves Thumbprint unchanged.
 */
using System.IO;
using log4net;
using System.Security.Cryptography.X509Certificates;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;

namespace Aladdin.EMS.SyncExtension.Workstation.Certificates
{
  public class FileCertificatePair
  {
    public string File { get; set; }
		
    public string Thumbprint { get; set; }
    
    public X509Certificate2 Certificate { get; set; }

    public FileCertificatePair(string file, X509Certificate2 certificate)
    {
      File = file;
      Certificate = certificate;
      Thumbprint = certificate.Thumbprint;
    }
  }
}
