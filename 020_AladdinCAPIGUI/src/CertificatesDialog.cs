/*
 * Lets the user pick one certificate and the container holding it, then runs a caller-supplied
 * function on that choice. The constructor does all the enumeration up front, across every
 * provider and every store in Scope.Any. It lists containers and calls the authentication callback
 * once per container, using null authentication when no callback is given. Each certificate that
 * Crypto.EnumerateCertificates returns for the requested key usage becomes a row tagged with an
 * ItemInfo. Exceptions from enumeration leave the constructor and reach the caller of Show.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Aladdin.CAPI.GUI
{
    ///////////////////////////////////////////////////////////////////////////
    // Диалог выбора сертификата и его ключа
    ///////////////////////////////////////////////////////////////////////////
    public class CertificatesDialog : Form
    {
        ///////////////////////////////////////////////////////////////////////
        // Сертификат и содержащий его контейнер
        ///////////////////////////////////////////////////////////////////////
        public class ItemInfo
        {
            // конструктор
            public ItemInfo(ContainerInfo info, Certificate certificate)
            {
                // Binds a certificate to its container description so the caller can open the
                // right container after selection.
                Info = info; Certificate = certificate; 
            }
            // описание контейнера
            public readonly ContainerInfo Info;
            // сертификат ключа
            public readonly Certificate Certificate;
        }
        // список сертификатов
        private ListView listCertificates;

        // конструктор
        public CertificatesDialog(IntPtr hwnd, AuthCallback callback, 
            List<IProvider> providers, KeyUsage keyUsage)
        {
            // список сертификатов
            listCertificates = new ListView();
            // Rows show subject, expiry date and container name; headers are hidden, so column
            // order is the only labelling.
            listCertificates.Name          = "listCertificates";
            listCertificates.View          = View.Details;
            listCertificates.HeaderStyle   = ColumnHeaderStyle.None;
            listCertificates.FullRowSelect = true;
            // Single selection lets SelectedItem treat SelectedItems[0] as the whole choice.
            listCertificates.MultiSelect   = false;
            // Keeps the selected row highlighted while focus is on the buttons.
            listCertificates.HideSelection = false;
            listCertificates.Dock          = DockStyle.Fill;
            // The widths 240 + 160 + 240 add up to 640, the client width set below.
            listCertificates.Columns.Add(String.Empty, 240);
            listCertificates.Columns.Add(String.Empty, 160);
            listCertificates.Columns.Add(String.Empty, 240);

            // кнопки подтверждения и отмены
            Button buttonOK = new Button();
            buttonOK.Name         = "buttonOK";
            buttonOK.Text         = "OK";
            buttonOK.Dock         = DockStyle.Left;
            // Setting DialogResult on the buttons makes them close the modal dialog with that
            // result, with no click handler needed.
            buttonOK.DialogResult = DialogResult.OK;

            Button buttonCancel = new Button();
            buttonCancel.Name         = "buttonCancel";
            buttonCancel.Text         = "Cancel";
            buttonCancel.Dock         = DockStyle.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;

            Panel panelButtons = new Panel();
            panelButtons.Dock   = DockStyle.Bottom;
            // The panel is as tall as one button, so the docked buttons fill it.
            panelButtons.Height = buttonOK.Height;
            panelButtons.Controls.Add(buttonOK); panelButtons.Controls.Add(buttonCancel);

            // The Fill list is added first because docking runs in reverse order of adding. The
            // bottom panel therefore takes its strip before the list fills the rest.
            Controls.Add(listCertificates); Controls.Add(panelButtons);

            // Enter acts as OK and Esc as Cancel.
            AcceptButton  = buttonOK;
            CancelButton  = buttonCancel;
            ClientSize    = new Size(640, 320);
            // CenterParent centres the dialog on the owner passed to ShowDialog.
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox   = false;

            // для всех провайдеров и их хранилищ
            foreach (IProvider provider in providers)
            foreach (ProviderStore store in provider.GetStores(Scope.Any))
            {
                // для всех контейнеров хранилища
                foreach (string name in store.EnumerateContainers(Scope.Any))
                {
                    // получить описание контейнера
                    ContainerInfo info = store.GetContainerInfo(name); 

                    // указать способ аутентификации
                    Authentication authentication = (callback != null) ? callback(hwnd, info) : null; 

                    // для всех сертификатов заданного назначения
                    foreach (Certificate certificate in Crypto.EnumerateCertificates(info, keyUsage, authentication))
                    {
                        // добавить сертификат в список
                        ListViewItem item = new ListViewItem(certificate.SubjectName);
                        // The expiry date is formatted by DateTime.ToString in the current
                        // culture.
                        item.SubItems.Add(certificate.NotAfter.ToString());
                        item.SubItems.Add(info.Name);

                        // The Tag holds the ItemInfo that SelectedItem later returns.
                        item.Tag = new ItemInfo(info, certificate); listCertificates.Items.Add(item);
                    }
                }
            }
        }
        // выбранный сертификат
        public ItemInfo SelectedItem
        {
            // Returns null when no row is selected, so pressing OK with an empty selection counts
            // as no choice.
            get { 
                // проверить наличие выбора
                if (listCertificates.SelectedItems.Count == 0) return null; 

                // вернуть выбранный сертификат
                return (ItemInfo)listCertificates.SelectedItems[0].Tag;
            }
        }
        // выбрать сертификат и обработать его выбор
        public static object Show(IntPtr hwnd, AuthCallback callback, 
            List<IProvider> providers, KeyUsage keyUsage, Func<Form, ItemInfo, object> function)
        {
            // определить окно-владельца
            IWin32Window owner = (hwnd != IntPtr.Zero) ? Control.FromHandle(hwnd) : null; 

            // Control.FromHandle returns null for a handle not owned by a WinForms control, and
            // then the dialog has no explicit owner. The function runs before the using block
            // disposes the dialog, so it may use the form as a parent. Show returns null on cancel
            // or with an empty selection.
            using (CertificatesDialog dialog = new CertificatesDialog(hwnd, callback, providers, keyUsage))
            {
                // показать диалог
                if (dialog.ShowDialog(owner) != DialogResult.OK) return null; 

                // проверить наличие выбора
                if (dialog.SelectedItem == null) return null; 

                // обработать выбранный сертификат
                return function(dialog, dialog.SelectedItem); 
            }
        }
    }
}
