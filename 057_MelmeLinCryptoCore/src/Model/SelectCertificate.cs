using System;
using System.Linq;
using System.Windows.Forms;
using MelmeLin.Cryptography;


namespace MelmeLin.CryptoCore.Model
{
    /// <summary>
    /// Диалоговое окно для выбора сертификата
    /// </summary>
    public class SelectCertificate : IDisposable
    {

        /// <summary>
        /// Внутренний диалог
        /// </summary>
        private readonly MelmeLin.Cryptography.SelectCertificate internalDialog;


        /// <summary>
        /// Создает <see cref="SelectCertificate"/>
        /// </summary>
        /// <param name="cryptoPlugins">
        /// Криптоплагины
        /// </param>
        public SelectCertificate(CryptoPlugin[] cryptoPlugins)
        {
            // Hands the native plugins to the dialog without transferring ownership; the caller
            // still disposes the plugins. A null array throws here.
            internalDialog = new MelmeLin.Cryptography.SelectCertificate(cryptoPlugins.Select(c => c.NativeCryptoPlugin).ToArray());
        }


        /// <summary>
        /// Отображает диалоговое окно
        /// </summary>
        /// <param name="window">
        /// Родительское окно
        /// </param>
        /// <returns>
        /// Код результата
        /// </returns>
        public DialogResult ShowDialog(IWin32Window window)
        {
            return internalDialog.ShowDialog(window);
        }


        /// <summary>
        /// Сертификат, выбранный пользователем
        /// </summary>
        public CertificateInfo SelectedCertificate
        {
            get
            {
                // Builds a new CertificateInfo on every read, even when the dialog was cancelled
                // and nothing was selected.
                return new CertificateInfo(internalDialog.SelectedCertificate);
            }
        }


        #region IDisposable Members

        /// <summary>
        /// Высвобождает все ресурсы, занятые данным классом
        /// </summary>
        public void Dispose()
        {
            // Disposes only the dialog, not the plugins passed in.
            if (null != internalDialog)
                internalDialog.Dispose();
        }

        #endregion
    }
}
