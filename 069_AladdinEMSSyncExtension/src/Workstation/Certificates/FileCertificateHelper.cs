using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using log4net;
using MelmeLin.Admin.Interfaces.Actions.WorkstationSync;
using Aladdin.EMS.SyncExtension.Localization;

namespace Aladdin.EMS.SyncExtension.Workstation.Certificates
{
  // Written for this build: the helper that the workstation certificate handlers call and no file
  // held.

  /// <summary>
  /// Reads the certificates kept as files in the workstation's certificate folders.
  /// </summary>
  public static class FileCertificateHelper
  {
    /// <summary>
    /// The certificates of the files in the folders of paths (separated by ';'), with their
    /// subfolders when includeSubPaths; files that hold no certificate are passed over. With a
    /// filter, only the files whose thumbprint (and path, where the filter names one) match an
    /// entry, ignoring case. A folder or file that can't be read adds a line to errors.
    /// </summary>
    public static List<FileCertificatePair> GetFileCertificates(ILog log, string paths, bool includeSubPaths,
      List<string> errors, List<ICertificateObjectIdentifier> filter)
    {
      var result = new List<FileCertificatePair>();
      if (string.IsNullOrEmpty(paths))
        return result;

      var option = includeSubPaths ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
      foreach (string path in paths.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()))
      {
        string[] files;
        try
        {
          files = Directory.GetFiles(Environment.ExpandEnvironmentVariables(path), "*", option);
        }
        catch (Exception ex)
        {
          log.Error(string.Format("Unable to read the folder '{0}'", path), ex);
          errors.Add(string.Format("{0} {1}: {2}", Messages.FileCertificateHelper_WorkstationCertificateDirectoryReadError, path, ex.Message));
          continue;
        }

        foreach (string file in files)
        {
          X509Certificate2 certificate;
          try
          {
            if (new FileInfo(file).Length == 0)
              continue;
            certificate = new X509Certificate2(File.ReadAllBytes(file));
          }
          catch (IOException ex)
          {
            log.Error(string.Format("Unable to read the file '{0}'", file), ex);
            errors.Add(string.Format("{0} {1}: {2}", Messages.FileCertificateHelper_WorkstationCertificateFileReadError, file, ex.Message));
            continue;
          }
          catch (Exception ex)
          {
            log.DebugFormat("No certificate in the file '{0}': {1}", file, ex.Message);
            continue;
          }

          if (filter != null && !filter.Any(f =>
                string.Equals(f.Thumbprint, certificate.Thumbprint, StringComparison.InvariantCultureIgnoreCase)
                && (string.IsNullOrEmpty(f.File) || string.Equals(f.File, file, StringComparison.InvariantCultureIgnoreCase))))
            continue;
          result.Add(new FileCertificatePair(file, certificate));
        }
      }
      return result;
    }
  }
}
