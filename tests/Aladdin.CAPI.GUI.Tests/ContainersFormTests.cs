/*
 * Drives the container manager window through its menu items. Each test builds a fresh
 * environment, adds a private temporary folder as a store, then generates, imports, shows,
 * re-certifies, requests or deletes containers. TestForm replaces the file/folder and confirmation
 * prompts, so a test queues paths and answers before the click that needs them. Other dialogs are
 * answered by actions a test queues on Dialogs with Then before the opening click. WithForm runs
 * everything inside Ui.Run and afterwards fails if Dialogs recorded errors or still reports
 * pending work. Results are checked through the tree, the keys list, files on disk and reopened
 * containers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Aladdin.CAPI.GUI.Tests
{
    // The container manager's window, with the file/folder dialogs and the confirmation prompt
    // answered by the test; every other dialog is the real one, answered through Dialogs.
    internal class TestForm : ContainersForm
    {
        /// <summary>
        /// Consumed in order by every file or folder dialog; Dequeue on an empty queue throws, so
        /// each click that opens such a dialog needs a path queued first.
        /// </summary>
        public readonly Queue<string> Paths = new Queue<string>();
        /// <summary>
        /// Every confirmation text shown, in order, so a test can assert the exact wording.
        /// </summary>
        public readonly List<string> Questions = new List<string>();
        /// <summary>
        /// Returned to confirmations in order; like Paths, one answer must be queued per prompt.
        /// </summary>
        public readonly Queue<DialogResult> Answers = new Queue<DialogResult>();

        public TestForm(ICryptoEnvironment environment, AuthCallback callback, List<IProvider> providers)
            : base(environment, callback, providers) { }

        /// <summary>
        /// A folder dialog gets SelectedPath; any other dialog is cast to FileDialog and gets
        /// FileName. Either way the result is always OK, without showing anything.
        /// </summary>
        protected override DialogResult ShowDialog(CommonDialog dialog)
        {
            if (dialog is FolderBrowserDialog) ((FolderBrowserDialog)dialog).SelectedPath = Paths.Dequeue();
            else ((FileDialog)dialog).FileName = Paths.Dequeue();
            return DialogResult.OK;
        }

        /// <summary>
        /// Records the prompt text and returns the next queued answer instead of showing a message
        /// box; caption and buttons are ignored.
        /// </summary>
        protected override DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons)
        {
            Questions.Add(text); return Answers.Dequeue();
        }

        public TreeView Tree { get { return Ui.Find<TreeView>(this, "treeContainers"); } }
        public ListView Keys { get { return Ui.Find<ListView>(this, "listKeys"); } }

        /// <summary>
        /// Clicks a top-level menu item by its control name, for example menuGenerateKeyPair, so
        /// its handler runs before this call returns.
        /// </summary>
        public void Click(string item) { MainMenuStrip.Items[item].PerformClick(); }

        /// <summary>
        /// Walks the tree one level per path element, matching node text. For example, (PKCS12
        /// provider name, dir, "x.pfx") reaches a container under the added folder. It returns null
        /// as soon as a level has no match, and SingleOrDefault throws if two siblings share a
        /// text.
        /// </summary>
        public TreeNode Node(params string[] path)
        {
            TreeNode node = null; TreeNodeCollection nodes = Tree.Nodes;
            foreach (string text in path)
            {
                node = nodes.Cast<TreeNode>().SingleOrDefault(n => n.Text == text);
                if (node == null) return null;
                nodes = node.Nodes;
            }
            return node;
        }

        /// <summary>
        /// Selecting a path that does not exist sets SelectedNode to null.
        /// </summary>
        public void Select(params string[] path) { Tree.SelectedNode = Node(path); }
    }

    /// <summary>
    /// Each test instance gets its own uniquely named folder under the temp path, created by the
    /// field initializer and deleted with all its contents by Dispose.
    /// </summary>
    public class ContainersFormTests : IDisposable
    {
        private const string PKCS12 = "PKCS12 Cryptographic Provider";
        private const string PBE = "PBE Cryptographic Provider";
        private const string Password = "pass-1234";

        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "capi-gui-" + Guid.NewGuid())).FullName;

        public void Dispose() { Directory.Delete(dir, true); }

        // The environment and providers as Entry builds them.
        internal static CryptoEnvironment Environment()
        {
            // Loads the store configuration from beside the test assembly rather than from the
            // current directory, so changing the current directory does not affect it.
            return new CryptoEnvironment(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Aladdin.CAPI.Store.config"), null);
        }

        internal static List<IProvider> Providers(CryptoEnvironment environment)
        {
            // Configured providers come first and the PKCS12 and PBE file providers last;
            // Window_ListsProvidersScopesAndAddedDirectory checks the last two tree roots in that
            // order.
            var providers = new List<IProvider>(environment.Factories.Providers.Values);
            providers.Add(new Aladdin.CAPI.PKCS12.Provider(environment.Factories));
            providers.Add(new Aladdin.CAPI.PBE.Provider(environment.Factories));
            return providers;
        }

        /// <summary>
        /// Answers every authentication request with the fixed test password, so containers made
        /// under it can later be reopened with a PasswordAuthentication of the same value.
        /// </summary>
        private static readonly AuthCallback Known = (hwnd, info) => new PasswordAuthentication(Password);

        // Opens the window (Known password, or the PIN dialog when callback is null) and runs the steps.
        private void WithForm(AuthCallback callback, Action<TestForm, Dialogs> steps)
        {
            Ui.Run(() =>
            {
                var environment = Environment();
                using (var form = new TestForm(environment, callback, Providers(environment)))
                using (var dialogs = new Dialogs())
                {
                    // Show followed by DoEvents lets the form load before the first click. Adding
                    // dir through the folder dialog gives each test a store node named by the
                    // folder's full path.
                    form.Show(); Application.DoEvents();
                    form.Paths.Enqueue(dir); form.Click("menuAddDirectory");
                    steps(form, dialogs);
                    // Reached only when the steps finish without throwing; an unexpected error
                    // dialog or an unused queued action fails the test here.
                    Assert.Empty(dialogs.Errors);
                    Assert.Equal(0, dialogs.Pending);
                }
            });
        }

        /// <summary>
        /// Returns a dialog action that fills the common-name box and presses OK; every key-pair
        /// generation reuses it.
        /// </summary>
        private static Action<Form> Subject(string commonName)
        {
            return form =>
            {
                Ui.Find<TextBox>(form, "textCommonName").Text = commonName;
                Ui.Find<Button>(form, "buttonOK").PerformClick();
            };
        }

        // Generate key pair on a store node: a new container named after the common name.
        private void Generate(TestForm form, Dialogs dialogs, string provider, string commonName)
        {
            // Selects the folder's store node under the given provider, then queues the Subject
            // action for the dialog the menu opens. The tests expect the container file to be
            // named from the common name plus .pfx for PKCS12 or .pbe for PBE.
            form.Select(provider, dir);
            dialogs.Then(Subject(commonName));
            form.Click("menuGenerateKeyPair");
        }

        private static string[] Subjects(TestForm form)
        {
            // Reads the second column of each key row, or null for a row with a single column;
            // tests expect one entry such as CN= followed by the common name.
            return form.Keys.Items.Cast<ListViewItem>().Select(i => i.SubItems.Count > 1 ? i.SubItems[1].Text : null).ToArray();
        }

        [Fact]
        public void Window_ListsProvidersScopesAndAddedDirectory()
        {
            // A file that is not a container is placed in the folder, and the store node must
            // still list no children.
            File.WriteAllBytes(Path.Combine(dir, "other.txt"), new byte[0]);
            WithForm(Known, (form, dialogs) =>
            {
                var providers = form.Tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                // Only the last two roots are checked, because the configuration may add other
                // providers before them.
                Assert.Equal(new[] { PKCS12, PBE }, providers.Skip(providers.Length - 2));
                var stores = form.Node(PKCS12).Nodes.Cast<TreeNode>().Select(n => n.Text);
                // The scopes Any, System and User come before the added folder, which is listed by
                // its full path.
                Assert.Equal(new[] { "Any", "System", "User", dir }, stores);
                Assert.Empty(form.Node(PKCS12, dir).Nodes);
            });
        }

        [Fact]
        public void GenerateKeyPair_RefusesEmptyCommonName_ThenMakesContainerWithCertificate()
        {
            WithForm(Known, (form, dialogs) =>
            {
                string error = null;
                form.Select(PKCS12, dir);
                // A blank common name must leave DialogResult at None, keeping the dialog open
                // with an error label. The same dialog is then completed with a valid name.
                dialogs.Then(f =>
                {
                    Ui.Find<TextBox>(f, "textCommonName").Text = " ";
                    Ui.Find<Button>(f, "buttonOK").PerformClick();
                    error = Ui.Find<Label>(f, "labelError").Text;
                    Assert.Equal(DialogResult.None, f.DialogResult);
                    Subject("Alice")(f);
                });
                form.Click("menuGenerateKeyPair");

                // The error text is captured inside the handler and checked only after the click
                // returns.
                Assert.Equal("Should insert the permanent 'CN' in attribute value.", error);
                Assert.True(File.Exists(Path.Combine(dir, "Alice.pfx")));
                form.Select(PKCS12, dir, "Alice.pfx");
                form.Click("menuShowContainer");
                Assert.Equal(new[] { "CN=Alice" }, Subjects(form));
            });
        }

        [Fact]
        public void ShowCertificate_ShowsTheContainedCertificate()
        {
            WithForm(Known, (form, dialogs) =>
            {
                Generate(form, dialogs, PBE, "Bob");
                form.Select(PBE, dir, "Bob.pbe");
                string text = null, title = null;
                // Captures the viewer's title and certificate text, then closes it so the click
                // can return.
                dialogs.Then(f => { title = f.Text; text = Ui.Find<TextBox>(f, "textCertificate").Text; f.Close(); });
                form.Click("menuShowCertificate");
                Assert.Equal("CN=Bob", title);
                Assert.Contains("CN=Bob", text);
            });
        }

        [Fact]
        public void ImportKeyPair_FromPkcs12File_IntoAnotherProvidersContainer()
        {
            WithForm(Known, (form, dialogs) =>
            {
                Generate(form, dialogs, PKCS12, "Carol");
                form.Select(PBE, dir);
                // The import's file dialog takes the PKCS12 file; the password callback answers
                // for both the source and the target. The test then expects a .pbe container of
                // the same base name.
                form.Paths.Enqueue(Path.Combine(dir, "Carol.pfx"));
                form.Click("menuImportKeyPair");

                form.Select(PBE, dir, "Carol.pbe");
                form.Click("menuShowContainer");
                Assert.Equal(new[] { "CN=Carol" }, Subjects(form));
            });
        }

        [Fact]
        public void ChangeCertificate_FromCerFile_ReplacesTheKeysCertificate()
        {
            WithForm(Known, (form, dialogs) =>
            {
                Generate(form, dialogs, PKCS12, "Dave");
                // Tree nodes carry their ContainerInfo in Tag, which the test uses to open the
                // container directly.
                var container = (ContainerInfo)form.Node(PKCS12, dir, "Dave.pfx").Tag;

                // Another self-signed certificate for the same key.
                string file = Path.Combine(dir, "renamed.cer");
                // Opened read-only with the known password to read the key and its certificate;
                // the using block releases it before the form works on the file.
                using (var opened = container.Store.OpenContainer(container, FileAccess.Read, new PasswordAuthentication(Password)))
                {
                    byte[] keyID = opened.GetKeyIDs(KeyUsage.none)[0];
                    var old = opened.GetCertificate(keyID);
                    var privateKey = opened.GetPrivateKey(keyID);
                    var environment = Environment();
                    var culture = environment.Culture(old.PublicKey.KeyFactory.Oid);
                    // Builds a self-signed certificate for the same public key, validity and key
                    // usage, but with a different subject and a random serial. It is signed with
                    // the container's private key using the culture's sign parameters for that
                    // key's algorithm.
                    var renamed = PKI.CreateSelfSignedCertificate(container.Store.Provider.Factory, Rand.Instance,
                        Rand.Generate(Rand.Instance, 63), PKI.EncodeDistinguishedName("CN=Dave Renamed"), old.PublicKey,
                        old.NotBefore, old.NotAfter, old.KeyUsage, null, culture.SignParameters(old.PublicKey.KeyFactory.Oid, Rand.Instance), privateKey);
                    File.WriteAllBytes(file, renamed.Encoded);
                }
                form.Select(PKCS12, dir, "Dave.pfx");
                form.Paths.Enqueue(file);
                // Change certificate reads the queued .cer file, and the keys list must then show
                // the new subject.
                form.Click("menuChangeCertificate");

                form.Click("menuShowContainer");
                Assert.Equal(new[] { "CN=Dave Renamed" }, Subjects(form));
            });
        }

        [Fact]
        public void CreateRequest_SavesPkcs10ForTheContainersKey()
        {
            WithForm(Known, (form, dialogs) =>
            {
                Generate(form, dialogs, PBE, "Erin");
                form.Select(PBE, dir, "Erin.pbe");
                string file = Path.Combine(dir, "erin.csr");
                form.Paths.Enqueue(file);
                form.Click("menuCreateRequest");

                // Parses the saved file as a certificate request and compares its public key and
                // subject with the container's first certificate.
                var request = new CertificateRequest(File.ReadAllBytes(file));
                var container = (ContainerInfo)form.Tree.SelectedNode.Tag;
                var certificate = Crypto.EnumerateCertificates(container, KeyUsage.none, null)[0];
                Assert.Equal(certificate.PublicKeyInfo, request.PublicKeyInfo);
                Assert.Equal("CN=Erin", request.SubjectName);
            });
        }

        [Fact]
        public void DeleteContainer_OnlyAfterConfirmation()
        {
            WithForm(Known, (form, dialogs) =>
            {
                Generate(form, dialogs, PKCS12, "Frank");
                string file = Path.Combine(dir, "Frank.pfx");

                form.Select(PKCS12, dir, "Frank.pfx");
                // Answering No must leave the file in place. The second click, answered Yes,
                // removes both the file and its tree node, and the first recorded prompt is
                // checked for its wording.
                form.Answers.Enqueue(DialogResult.No);
                form.Click("menuDeleteContainer");
                Assert.True(File.Exists(file));

                form.Answers.Enqueue(DialogResult.Yes);
                form.Click("menuDeleteContainer");
                Assert.False(File.Exists(file));
                Assert.Null(form.Node(PKCS12, dir, "Frank.pfx"));
                Assert.Equal("Do you really want remove container with name 'Frank.pfx'?", form.Questions[0]);
            });
        }

        [Fact]
        public void ChangeLanguage_SwitchesUICulture_AndReloadsMenuStrings()
        {
            WithForm(Known, (form, dialogs) =>
            {
                var before = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                // Blanking the item's text shows that the language switch reloads menu strings,
                // rather than leaving them untouched.
                form.MainMenuStrip.Items["menuShowContainer"].Text = null;
                form.Click("menuChangeLanguage");

                var culture = Thread.CurrentThread.CurrentUICulture;
                // The switch must land on a different language, either ru or en; a second click
                // must change it again.
                Assert.NotEqual(before, culture.TwoLetterISOLanguageName);
                Assert.Contains(culture.TwoLetterISOLanguageName, new[] { "ru", "en" });
                Assert.Equal("Show container", form.MainMenuStrip.Items["menuShowContainer"].Text);
                form.Click("menuChangeLanguage");
                Assert.NotEqual(culture.TwoLetterISOLanguageName, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
            });
        }

        [Fact]
        public void PinDialog_AsksThePassword_WhenAContainerNeedsOne()
        {
            // With a null callback the form shows the PIN dialog, so two actions are chained. The
            // first names the container; the second answers the password prompt, whose title is
            // the new container's file name.
            WithForm(null, (form, dialogs) =>
            {
                string title = null;
                form.Select(PBE, dir);
                dialogs.Then(Subject("Grace")).Then(f =>
                {
                    title = f.Text;
                    Assert.IsType<PinDialog>(f);
                    Ui.Find<TextBox>(f, "textPassword").Text = Password;
                    Ui.Find<Button>(f, "buttonOK").PerformClick();
                });
                form.Click("menuGenerateKeyPair");
                Assert.Equal("Grace.pbe", title);

                // The password the dialog took opens the container.
                var container = (ContainerInfo)form.Node(PBE, dir, "Grace.pbe").Tag;
                // Reopening with the same password and finding a private key shows that the
                // password entered in the dialog protects the container.
                using (var opened = container.Store.OpenContainer(container, FileAccess.Read, new PasswordAuthentication(Password)))
                    Assert.NotNull(opened.GetPrivateKey(opened.GetKeyIDs(KeyUsage.none)[0]));
            });
        }
    
        [Fact]
        public void CertificatesDialog_PicksACertificateAndItsKey()
        {
            WithForm(Known, (form, dialogs) =>
            {
                // The User scope lies outside the test folder, so a unique name avoids clashes,
                // and the finally block deletes the container even when an assert fails.
                string name = "gui-" + Guid.NewGuid().ToString("N");
                form.Select(PBE, "User");
                dialogs.Then(Subject(name));
                form.Click("menuGenerateKeyPair");
                var container = (ContainerInfo)form.Node(PBE, "User").Nodes.Cast<TreeNode>().Single(n => n.Text == name).Tag;
                try
                {
                    dialogs.Then(f =>
                    {
                        var list = Ui.Find<ListView>(f, "listCertificates");
                        list.Items.Cast<ListViewItem>().Single(i => i.Text == "CN=" + name).Selected = true;
                        Ui.Find<Button>(f, "buttonOK").PerformClick();
                    });
                    CertificatesDialog.ItemInfo picked = null;
                    // The dialog lists keyEncipherment certificates across all providers. The
                    // callback receives the chosen item and must return its key, here taken from
                    // the first key ID matching the certificate's public key.
                    object key = CertificatesDialog.Show(IntPtr.Zero, null, Providers(Environment()), KeyUsage.keyEncipherment, (owner, info) =>
                    {
                        picked = info;
                        using (var opened = info.Info.Store.OpenContainer(info.Info, FileAccess.Read, new PasswordAuthentication(Password)))
                            return opened.GetPrivateKey(opened.GetKeyIDs(info.Certificate.PublicKeyInfo)[0]);
                    });
                    Assert.IsAssignableFrom<IPrivateKey>(key);
                    // Matching UniqueName confirms that the picked item is the container just
                    // generated.
                    Assert.Equal(container.UniqueName, picked.Info.UniqueName);
                }
                finally { container.Store.DeleteContainer(container, null); }
            });
        }

        [Fact]
        public void HandlerFailure_ShowsErrorDialog_WithTheActionsCaption()
        {
            WithForm(Known, (form, dialogs) =>
            {
                Generate(form, dialogs, PKCS12, "Heidi");
                string file = Path.Combine(dir, "broken.cer");
                // A text file that is not a certificate makes the handler fail, and the error
                // dialog's text must start with the action's caption. Errors is then cleared so
                // WithForm's empty check passes.
                File.WriteAllText(file, "not a certificate");
                form.Select(PKCS12, dir, "Heidi.pfx");
                form.Paths.Enqueue(file);
                form.Click("menuChangeCertificate");
                Assert.StartsWith("Change certificate: ", Assert.Single(dialogs.Errors));
                dialogs.Errors.Clear();
            });
        }

        [Fact]
        public void Entry_ShowsAStartupFailureInTheErrorDialog()
        {
            // Started from a folder without Aladdin.CAPI.Store.config, the program can't load its environment.
            string current = System.Environment.CurrentDirectory;
            // Switches the current directory to the empty temp folder and restores it in finally,
            // so later code sees the original directory.
            System.Environment.CurrentDirectory = dir;
            try
            {
                Ui.Run(() =>
                {
                    using (var dialogs = new Dialogs())
                    {
                        // Main is a private static method found by reflection. The test passes
                        // only if the startup failure is reported in an error dialog captured by
                        // Dialogs, rather than thrown out of Invoke.
                        Type.GetType("Aladdin.CAPI.Entry, Aladdin.CAPI.Store", true).GetMethod("Main", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
                        string error = Assert.Single(dialogs.Errors);
                        Assert.StartsWith("CAPI: ", error);
                        Assert.Contains("SectionNotFoundException", error);
                    }
                });
            }
            finally { System.Environment.CurrentDirectory = current; }
        }
    }
}
