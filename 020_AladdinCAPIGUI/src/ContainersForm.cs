/*
 * Main window for managing key containers: a tree lists providers, their stores per scope and the
 * containers inside, and a list shows a chosen container's keys. FillContainers rebuilds the whole
 * tree from the providers and the added directories, at construction and after every change. Each
 * menu handler checks the tree selection, then works inside Run, which sets a status text and
 * turns any exception into an error dialog. Node Tags carry a provider, a StoreInfo or a
 * ContainerInfo. The language item toggles the thread's UI culture between ru-RU and en-US and
 * reloads the menu texts.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

using Aladdin.GUI;

namespace Aladdin.CAPI.GUI
{
    ///////////////////////////////////////////////////////////////////////////
    // Главное окно управления контейнерами: провайдеры -> хранилища -> контейнеры
    ///////////////////////////////////////////////////////////////////////////
    public class ContainersForm : Form
    {
        // алгоритм и назначение генерируемых ключей (алгоритм по умолчанию провайдера PBE)
        private const string   KeyOID      = "1.2.840.113549.1.1.1"; 
        /// <summary>
        /// Generated pairs get digital-signature and key-encipherment usage, passed together with
        /// KeyOID to ContainerUtils.GenerateKeyPair.
        /// </summary>
        private const KeyUsage KeyUsageRSA = KeyUsage.digitalSignature | KeyUsage.keyEncipherment; 

        ///////////////////////////////////////////////////////////////////////
        // Хранилище провайдера в области видимости
        ///////////////////////////////////////////////////////////////////////
        private class StoreInfo
        {
            /// <summary>
            /// Kept in a store node's Tag so that TargetContainer knows which store and scope a new
            /// container belongs to.
            /// </summary>
            public StoreInfo(ProviderStore store, IScope scope) { Store = store; Scope = scope; }

            public readonly ProviderStore Store; public readonly IScope Scope; 
        }
        // криптографическое окружение и обработчик аутентификации
        private ICryptoEnvironment environment; private AuthCallback callback; 

        // провайдеры и добавленные каталоги
        private List<IProvider> providers; private List<DirectoryScope> directories; 

        // элементы окна
        private MenuStrip menu; private TreeView treeContainers; private ListView listKeys; 
        /// <summary>
        /// labelStatus shows the last action text written by Run; it is not cleared when the action
        /// ends.
        /// </summary>
        private StatusStrip status; private ToolStripStatusLabel labelStatus; 

        // пункты меню
        private ToolStripMenuItem menuAddDirectory;      private ToolStripMenuItem menuShowContainer; 
        /// <summary>
        /// The menu items are fields so that LoadStrings can retitle them and Run can use their
        /// text as the error dialog title.
        /// </summary>
        private ToolStripMenuItem menuShowCertificate;   private ToolStripMenuItem menuGenerateKeyPair; 
        private ToolStripMenuItem menuImportKeyPair;     private ToolStripMenuItem menuChangeCertificate; 
        private ToolStripMenuItem menuCreateRequest;     private ToolStripMenuItem menuDeleteContainer; 
        private ToolStripMenuItem menuChangeLanguage; 

        // конструктор
        public ContainersForm(ICryptoEnvironment environment, 
            AuthCallback callback, List<IProvider> providers)
        {
            // сохранить переданные параметры
            this.environment = environment; this.callback = callback; 
            
            // сохранить список провайдеров
            this.providers = providers; directories = new List<DirectoryScope>(); 

            // создать элементы окна
            InitializeComponent(); LoadStrings(); FillContainers(); 
        }
        // создать элементы окна
        private void InitializeComponent()
        {
            // пункты меню
            menuAddDirectory      = CreateMenuItem("menuAddDirectory",      OnAddDirectory     ); 
            menuShowContainer     = CreateMenuItem("menuShowContainer",     OnShowContainer    ); 
            menuShowCertificate   = CreateMenuItem("menuShowCertificate",   OnShowCertificate  ); 
            menuGenerateKeyPair   = CreateMenuItem("menuGenerateKeyPair",   OnGenerateKeyPair  ); 
            menuImportKeyPair     = CreateMenuItem("menuImportKeyPair",     OnImportKeyPair    ); 
            menuChangeCertificate = CreateMenuItem("menuChangeCertificate", OnChangeCertificate); 
            menuCreateRequest     = CreateMenuItem("menuCreateRequest",     OnCreateRequest    ); 
            menuDeleteContainer   = CreateMenuItem("menuDeleteContainer",   OnDeleteContainer  ); 
            menuChangeLanguage    = CreateMenuItem("menuChangeLanguage",    OnChangeLanguage   ); 

            // главное меню
            menu = new MenuStrip(); menu.Name = "menu"; menu.LayoutStyle = ToolStripLayoutStyle.Flow; 
            menu.Items.AddRange(new ToolStripItem[] {
                menuAddDirectory, menuShowContainer, menuShowCertificate, 
                menuGenerateKeyPair, menuImportKeyPair, menuChangeCertificate, 
                menuCreateRequest, menuDeleteContainer, menuChangeLanguage
            }); 
            // дерево провайдеров, хранилищ и контейнеров
            treeContainers = new TreeView(); 
            treeContainers.Name          = "treeContainers"; 
            treeContainers.Dock          = DockStyle.Left; 
            treeContainers.Width         = 360; 
            treeContainers.HideSelection = false; 

            // список ключевых пар и сертификатов контейнера
            listKeys = new ListView(); 
            listKeys.Name          = "listKeys"; 
            listKeys.View          = View.Details; 
            listKeys.HeaderStyle   = ColumnHeaderStyle.None; 
            listKeys.FullRowSelect = true; 
            listKeys.MultiSelect   = false; 
            listKeys.HideSelection = false; 
            listKeys.Dock          = DockStyle.Fill; 
            listKeys.Columns.Add(String.Empty, 180); 
            listKeys.Columns.Add(String.Empty, 240); 
            listKeys.Columns.Add(String.Empty, 260); 
            listKeys.Columns.Add(String.Empty, 160); 

            // строка состояния
            labelStatus = new ToolStripStatusLabel(); labelStatus.Name = "labelStatus"; 
            status = new StatusStrip(); status.Name = "status"; status.Items.Add(labelStatus); 

            // элементы добавляются в обратном порядке прикрепления
            Controls.Add(listKeys); Controls.Add(treeContainers); 
            Controls.Add(status); Controls.Add(menu); 

            MainMenuStrip = menu; ClientSize = new Size(1000, 560); 
        }
        // создать пункт меню
        private ToolStripMenuItem CreateMenuItem(string name, EventHandler handler)
        {
            // создать пункт меню
            ToolStripMenuItem item = new ToolStripMenuItem(); 

            // указать имя и обработчик
            item.Name = name; item.Click += handler; return item; 
        }
        // загрузить строки из ресурсов
        private void LoadStrings()
        {
            // Called at construction and after a language switch. The texts come from Resource,
            // and the language switch relies on them following the UI culture in force when this
            // runs.
            menuAddDirectory     .Text = Resource.MenuAddDirectory; 
            menuShowContainer    .Text = Resource.MenuShowContainer; 
            menuShowCertificate  .Text = Resource.MenuShowCertificate; 
            menuGenerateKeyPair  .Text = Resource.MenuGenerateKeyPair; 
            menuImportKeyPair    .Text = Resource.MenuImportKeyPair; 
            menuChangeCertificate.Text = Resource.MenuChangeCertificate; 
            menuCreateRequest    .Text = Resource.MenuCreateRequest; 
            menuDeleteContainer  .Text = Resource.MenuDeleteContainer; 
            menuChangeLanguage   .Text = Resource.MenuChangeLanguage; 
        }
        ///////////////////////////////////////////////////////////////////////
        // Точки вызова модальных окон
        ///////////////////////////////////////////////////////////////////////

        // показать стандартный диалог (выбор файла или каталога)
        protected virtual DialogResult ShowDialog(CommonDialog dialog)
        {
            // The file and folder pickers and the delete confirmation all go through these two
            // virtual methods, so a derived class can change how they are shown.
            return dialog.ShowDialog(this); 
        }
        // показать сообщение
        protected virtual DialogResult ShowMessage(
            string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(this, text, caption, buttons); 
        }
        ///////////////////////////////////////////////////////////////////////
        // Перечисление контейнеров
        ///////////////////////////////////////////////////////////////////////
        private void FillContainers()
        {
            // области видимости хранилищ
            List<IScope> scopes = new List<IScope>(new IScope[] { Scope.Any, Scope.System, Scope.User }); 

            // добавить выбранные каталоги
            scopes.AddRange(directories.Cast<IScope>()); 

            // Scopes are tried in the order Any, System, User, then each added directory. A
            // NotSupportedException from GetStores skips just that scope; any other exception
            // leaves FillContainers, and at construction leaves the constructor too. Clearing the
            // nodes drops the tree selection, and BeginUpdate holds off redrawing until EndUpdate.
            treeContainers.BeginUpdate(); treeContainers.Nodes.Clear(); 

            // для всех провайдеров
            foreach (IProvider provider in providers)
            {
                // добавить узел провайдера
                TreeNode nodeProvider = treeContainers.Nodes.Add(provider.Name); nodeProvider.Tag = provider; 

                // для всех областей видимости
                foreach (IScope scope in scopes) 
                {
                    // получить хранилища области видимости
                    ProviderStore[] stores; try { stores = provider.GetStores(scope); } 

                    // провайдер может не поддерживать область видимости
                    catch (NotSupportedException) { continue; } 

                    // для всех хранилищ
                    foreach (ProviderStore store in stores)
                    {
                        // добавить узел хранилища
                        TreeNode nodeStore = nodeProvider.Nodes.Add(ScopeName(scope)); 

                        // сохранить хранилище и область видимости
                        nodeStore.Tag = new StoreInfo(store, scope); 

                        // для всех контейнеров хранилища
                        foreach (string name in store.EnumerateContainers(scope))
                        {
                            // получить описание контейнера
                            ContainerInfo info = store.GetContainerInfo(name); 

                            // добавить узел контейнера
                            nodeStore.Nodes.Add(info.Name).Tag = info; 
                        }
                    }
                }
            }
            // The key list is cleared because it described a container from the old tree.
            treeContainers.ExpandAll(); treeContainers.EndUpdate(); listKeys.Items.Clear(); 
        }
        // имя области видимости
        private static string ScopeName(IScope scope)
        {
            // для каталога указать его имя
            if (scope is DirectoryScope) return ((DirectoryScope)scope).Name; 

            // указать имя стандартной области видимости
            if (scope == Scope.System) return "System"; 
            // System and User are matched by reference; any other non-directory scope is labelled
            // Any.
            if (scope == Scope.User  ) return "User";  return "Any"; 
        }
        ///////////////////////////////////////////////////////////////////////
        // Выбранные элементы
        ///////////////////////////////////////////////////////////////////////

        // выбранный контейнер
        private ContainerInfo SelectedContainer
        {
            // The as cast gives null for provider and store nodes, so only a container node counts
            // as selected.
            get { return (treeContainers.SelectedNode != null) ? 
                treeContainers.SelectedNode.Tag as ContainerInfo : null; 
            }
        }
        // контейнер для записи ключевой пары
        private ContainerInfo TargetContainer(string name)
        {
            // при выборе контейнера вернуть его описание
            ContainerInfo info = SelectedContainer; if (info != null) return info; 

            // при выборе хранилища
            StoreInfo item = (treeContainers.SelectedNode != null) ? 
                treeContainers.SelectedNode.Tag as StoreInfo : null; 

            // проверить выбор хранилища
            if (item == null) return null; 

            // новый контейнер реестра
            if (item.Store is RegistryStore) 
            {
                // указать раздел реестра по области видимости
                name = ((item.Scope == Scope.System) ? @"\\.\HKLM\" : @"\\.\HKCU\") + name; 
            }
            // новый контейнер в каталоге
            else if (item.Scope is DirectoryScope) 
            {
                // указать расширение файла по провайдеру
                if (item.Store.Provider is PKCS12.Provider) name += ".pfx"; 
                // In a directory, the PKCS #12 provider adds .pfx, the PBE provider adds .pbe, and
                // other providers add nothing. For example, key1 in directory keys under PKCS #12
                // becomes keys\key1.pfx. Registry stores get the HKLM prefix for Scope.System and
                // HKCU otherwise, and other stores use the name unchanged. A selected container
                // always wins and the name is ignored.
                if (item.Store.Provider is PBE   .Provider) name += ".pbe"; 

                // указать полное имя файла
                name = Path.Combine(((DirectoryScope)item.Scope).Name, name); 
            }
            // вернуть описание нового контейнера
            return item.Store.GetContainerInfo(name); 
        }
        // аутентификация для контейнера
        private Authentication GetAuthentication(ContainerInfo info)
        {
            // вызвать обработчик или диалог ввода пароля
            return (callback != null) ? callback(Handle, info) : PinDialog.GetAuthentication(Handle); 
        }
        // выбранный сертификат (или первый сертификат выбранного контейнера)
        private Certificate SelectedCertificate(ContainerInfo info)
        {
            // проверить выбор сертификата
            if (listKeys.SelectedItems.Count != 0 && listKeys.SelectedItems[0].Tag != null) 
            {
                // вернуть выбранный сертификат
                return (Certificate)listKeys.SelectedItems[0].Tag; 
            }
            // перечислить сертификаты контейнера
            Certificate[] certificates = Crypto.EnumerateCertificates(
                info, KeyUsage.none, GetAuthentication(info)
            ); 
            // проверить наличие сертификата
            if (certificates.Length == 0) throw new ObjectNotFoundException(); 
            
            // Rows without a certificate have a null Tag and fall through to this path. An empty
            // container raises ObjectNotFoundException, which Run reports.
            return certificates[0]; 
        }
        // выполнить действие с выводом ошибки
        private void Run(ToolStripMenuItem item, string statusText, Action action)
        {
            // указать выполняемое действие
            labelStatus.Text = statusText; 
            // Any exception is caught and shown in an ErrorDialog titled with the menu text, so no
            // error escapes a click handler; the status text stays as set.
            try { action(); }
            catch (Exception e) 
            { 
                // вывести сообщение об ошибке
                using (ErrorDialog dialog = new ErrorDialog(item.Text, e)) dialog.ShowDialog(this); 
            }
        }
        ///////////////////////////////////////////////////////////////////////
        // Обработчики пунктов меню
        ///////////////////////////////////////////////////////////////////////

        // добавить каталог
        private void OnAddDirectory(object sender, EventArgs e)
        {
            // The status is cleared because adding a directory has no container name to show.
            Run(menuAddDirectory, String.Empty, delegate 
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    // выбрать каталог
                    dialog.Description = Resource.TitleDialogDirectory; 

                    // Cancel leaves the delegate before FillContainers, so nothing is added or
                    // rebuilt.
                    if (ShowDialog(dialog) != DialogResult.OK) return; 

                    // добавить каталог
                    directories.Add(new DirectoryScope(dialog.SelectedPath)); 
                }
                // обновить список контейнеров
                FillContainers(); 
            }); 
        }
        // показать ключевые пары и сертификаты контейнера
        private void OnShowContainer(object sender, EventArgs e)
        {
            // проверить выбор контейнера
            ContainerInfo info = SelectedContainer; if (info == null) return; 

            // The status line shows the container name while it is opened read-only with
            // authentication from GetAuthentication.
            Run(menuShowContainer, info.Name, delegate 
            {
                // Cleared first, so if opening or reading fails the list stays empty rather than
                // showing the previous container.
                listKeys.Items.Clear(); 

                // открыть контейнер
                using (Container container = info.Store.OpenContainer(
                    info, FileAccess.Read, GetAuthentication(info)))
                {
                    // для всех ключевых пар контейнера
                    foreach (byte[] keyID in container.GetKeyIDs(KeyUsage.none))
                    {
                        // получить сертификат ключа
                        Certificate certificate = container.GetCertificate(keyID); 

                        // указать идентификатор ключа
                        ListViewItem item = new ListViewItem(
                            BitConverter.ToString(keyID).Replace("-", String.Empty)
                        ); 
                        // указать описание сертификата
                        if (certificate != null)
                        {
                            // Subject, key usage and expiry fill the second to fourth columns. A
                            // key without a certificate shows only its hex ID, such as 0A1B, and
                            // gets a null Tag.
                            item.SubItems.Add(certificate.SubjectName); 
                            item.SubItems.Add(certificate.KeyUsage.ToString()); 
                            item.SubItems.Add(certificate.NotAfter.ToString()); 
                        }
                        // добавить ключевую пару в список
                        item.Tag = certificate; listKeys.Items.Add(item); 
                    }
                }
            }); 
        }
        // показать сертификат контейнера
        private void OnShowCertificate(object sender, EventArgs e)
        {
            // проверить выбор контейнера
            ContainerInfo info = SelectedContainer; if (info == null) return; 

            Run(menuShowCertificate, info.Name, delegate 
            {
                // получить сертификат
                Certificate certificate = SelectedCertificate(info); 

                // окно с содержимым сертификата
                using (Form form = new Form())
                {
                    TextBox text = new TextBox(); 
                    text.Name       = "textCertificate"; 
                    text.Multiline  = true; 
                    text.ReadOnly   = true; 
                    text.ScrollBars = ScrollBars.Both; 
                    text.Dock       = DockStyle.Fill; 
                    // X509Certificate2.ToString(true) gives the verbose text dump of the
                    // certificate's encoding.
                    text.Text       = new X509Certificate2(certificate.Encoded).ToString(true); 

                    form.Text = certificate.SubjectName; form.Controls.Add(text); 

                    form.ClientSize = new Size(560, 400); form.ShowInTaskbar = false; 

                    // показать сертификат
                    form.ShowDialog(this); 
                }
            }); 
        }
        // сгенерировать ключевую пару
        private void OnGenerateKeyPair(object sender, EventArgs e)
        {
            Run(menuGenerateKeyPair, Resource.StatusGeneratePair, delegate 
            {
                // SubjectDialog supplies CommonName for the container name and Subject for the
                // certificate. Validity runs one year from the current local time, and AddYears
                // turns a 29 February start into 28 February of the next year.
                using (SubjectDialog dialog = new SubjectDialog())
                {
                    // указать имя субъекта
                    if (dialog.ShowDialog(this) != DialogResult.OK) return; 

                    // определить контейнер
                    ContainerInfo info = TargetContainer(dialog.CommonName); if (info == null) return; 

                    // указать срок действия
                    DateTime notBefore = DateTime.Now; DateTime notAfter = notBefore.AddYears(1); 

                    // сгенерировать ключевую пару с самоподписанным сертификатом
                    ContainerUtils.GenerateKeyPair(environment, info, GetAuthentication(info), 
                        KeyOID, KeyUsageRSA, KeyFlags.None, dialog.Subject, notBefore, notAfter
                    ); 
                }
                // обновить список контейнеров
                FillContainers(); 
            }); 
        }
        // импортировать ключевую пару из файла PKCS #12
        private void OnImportKeyPair(object sender, EventArgs e)
        {
            // The source container is opened only to read its first key ID, and it is closed
            // before ImportKeyPair. ImportKeyPair receives infoFrom and the same
            // authenticationFrom, so authentication may be asked twice: first for the source, then
            // for the target.
            Run(menuImportKeyPair, Resource.StatusImportPair, delegate 
            {
                // The file is read with the first PKCS12.Provider in the list. First throws
                // InvalidOperationException when there is none, and Run then shows that error.
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    // выбрать файл PKCS #12
                    dialog.Title  = Resource.TitleOpenCertificateFile; 
                    // FilterIndex is one-based, so 2 preselects the second entry of the resource
                    // filter.
                    dialog.Filter = Resource.FilterCertificateFile; dialog.FilterIndex = 2; 

                    // The target container name is the file name without its extension.
                    if (ShowDialog(dialog) != DialogResult.OK) return; 

                    // определить контейнер
                    ContainerInfo info = TargetContainer(
                        Path.GetFileNameWithoutExtension(dialog.FileName)); if (info == null) return; 

                    // открыть файл провайдером PKCS #12
                    IProvider provider = providers.OfType<PKCS12.Provider>().First(); 

                    // получить описание исходного контейнера
                    ContainerInfo infoFrom = provider.GetStore(dialog.FileName).GetContainerInfo(dialog.FileName); 

                    // указать аутентификацию исходного контейнера
                    Authentication authenticationFrom = GetAuthentication(infoFrom); byte[] keyID; 

                    // открыть исходный контейнер
                    using (Container container = infoFrom.Store.OpenContainer(
                        infoFrom, FileAccess.Read, authenticationFrom))
                    {
                        // найти первую ключевую пару
                        byte[][] keyIDs = container.GetKeyIDs(KeyUsage.none); 

                        // проверить наличие ключевой пары
                        if (keyIDs.Length == 0) throw new ObjectNotFoundException(); keyID = keyIDs[0]; 
                    }
                    // импортировать ключевую пару
                    ContainerUtils.ImportKeyPair(environment, info, GetAuthentication(info), 
                        KeyFlags.None, infoFrom, authenticationFrom, keyID
                    ); 
                }
                // обновить список контейнеров
                FillContainers(); 
            }); 
        }
        // заменить сертификат из файла
        private void OnChangeCertificate(object sender, EventArgs e)
        {
            // проверить выбор контейнера
            ContainerInfo info = SelectedContainer; if (info == null) return; 

            // The certificate is parsed with all the environment's factories and written with
            // ContainerUtils.SetCertificate. The tree is not rebuilt, since no container is added
            // or removed.
            Run(menuChangeCertificate, Resource.StatusChangeCertificate, delegate 
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    // выбрать файл сертификата
                    dialog.Title  = Resource.TitleOpenCertificateFile; 
                    // FilterIndex 1 preselects the first filter entry here, unlike the import
                    // dialog.
                    dialog.Filter = Resource.FilterCertificateFile; dialog.FilterIndex = 1; 

                    if (ShowDialog(dialog) != DialogResult.OK) return; 

                    // прочитать сертификат
                    Certificate certificate = new Certificate(
                        File.ReadAllBytes(dialog.FileName), environment.Factories
                    ); 
                    // записать сертификат в контейнер
                    ContainerUtils.SetCertificate(environment, info, GetAuthentication(info), certificate); 
                }
            }); 
        }
        // создать запрос на сертификат
        private void OnCreateRequest(object sender, EventArgs e)
        {
            // проверить выбор контейнера
            ContainerInfo info = SelectedContainer; if (info == null) return; 

            // SelectedCertificate runs before the save dialog, so a container without a
            // certificate fails before any file is chosen.
            Run(menuCreateRequest, Resource.StatusSaveRequestFile, delegate 
            {
                // получить сертификат ключа
                Certificate certificate = SelectedCertificate(info); 

                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    // выбрать файл запроса
                    dialog.Title  = Resource.TitleSaveRequestFile; 
                    // DefaultExt makes the dialog append .csr when the user types a name without
                    // an extension.
                    dialog.Filter = Resource.FilterRequestFile; dialog.DefaultExt = "csr"; 

                    if (ShowDialog(dialog) != DialogResult.OK) return; 

                    // создать запрос на сертификат
                    CertificateRequest request = ContainerUtils.CreateCertificateRequest(
                        environment, info, GetAuthentication(info), certificate
                    ); 
                    // сохранить запрос в файле
                    File.WriteAllBytes(dialog.FileName, request.Encoded); 
                }
            }); 
        }
        // удалить контейнер
        private void OnDeleteContainer(object sender, EventArgs e)
        {
            // проверить выбор контейнера
            ContainerInfo info = SelectedContainer; if (info == null) return; 

            // The status is set before the confirmation, so it shows even if the user answers No;
            // only Yes deletes the container and rebuilds the tree.
            Run(menuDeleteContainer, String.Format(Resource.StatusDeleteContainer, info.Name), delegate 
            {
                // запросить подтверждение
                if (ShowMessage(String.Format(Resource.QuestionDeleteContainer, info.Name), 
                    menuDeleteContainer.Text, MessageBoxButtons.YesNo) != DialogResult.Yes) return; 

                // удалить контейнер
                info.Store.DeleteContainer(info, GetAuthentication(info)); 

                // обновить список контейнеров
                FillContainers(); 
            }); 
        }
        // сменить язык интерфейса
        private void OnChangeLanguage(object sender, EventArgs e)
        {
            // переключить язык между русским и английским
            CultureInfo culture = (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "ru") ? 
                new CultureInfo("en-US") : new CultureInfo("ru-RU"); 

            // установить язык и загрузить строки
            Thread.CurrentThread.CurrentUICulture = culture; LoadStrings(); 
        }
    }
}
