namespace MelmeLin.Cryptography
{
  using System;
  using System.Windows.Forms;

  using SYRERIX.Common.UI;

  /// <summary>
  /// Class contains info about certificate.
  /// </summary>
  public class CertificateInfo
  {
    private string m_Issuer;
    private string m_Subject;
    private DateTime m_ExpireDate;
    private string m_ProviderName;
    private Guid m_ProviderId;
    byte[] m_Blob;
    Certificate m_Certificate;

    /// <summary>
    /// Creates object. 
    /// </summary>
    /// <param name="certificate">Specified certificate.</param>
    public CertificateInfo(Certificate certificate, string providerName, Guid providerId)
		{
      // Every value is read from certificate once, here. Later changes to that object are not
      // reflected, and a null certificate throws.
      m_Certificate = certificate;
      m_Issuer = certificate.Issuer;
      m_Subject = certificate.Subject;
      DateTime endDate = certificate.ExpireDate;
      m_ExpireDate = endDate;
      m_ProviderName = providerName;
      m_ProviderId = providerId;
      // ExportCertificate runs once. Blob hands back this same array each time, so a caller's
      // edits change the stored bytes.
      m_Blob = certificate.ExportCertificate();
    }
    
    /// <summary>
    /// Gives code in this assembly the source object when the cached fields are not enough.
    /// </summary>
    internal Certificate Certificate 
    {
      get { return m_Certificate; }
    }

    /// <summary>
    /// Gets GUID of certificate storage provider.
    /// </summary>
    public Guid ProviderId 
    {
      get { return m_ProviderId; }  
    }
    /// <summary>
    /// Gets issuer of certificate.
    /// </summary>
    public string Issuer 
    {
      get { return m_Issuer; }  
    }
    /// <summary>
    /// Gets subject of certificate.
    /// </summary>
    public string Subject 
    {
      get { return m_Subject; }  
    }
    /// <summary>
    /// Gets provider name of certificate.
    /// </summary>
    public string ProviderName 
    {
      get { return m_ProviderName; }  
    }
    /// <summary>
    /// Gets expiration date of certificate.
    /// </summary>
    public DateTime ExpireDate 
    {
      get { return m_ExpireDate; }  
    }
    /// <summary>
    /// Get blob of certificate.
    /// </summary>
    public byte[] Blob 
    {
      get { return m_Blob; }  
    }
  }
}
