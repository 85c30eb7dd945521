/*
 * Each test hands a body to ProgramHost.Run and compares the returned string with the text that
 * the body builds for ProgramHost.Return. LoadClientUI lists which registrars the ExtensionManager
 * found. It also reports which concrete types the manager resolves for three extension interfaces.
 * DoCommands drives one command executer through a fixed list of codes while the token is not
 * online. It then sends an unknown code once the token is online, and that outcome is seen only
 * through the OnStateChanged event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Client.UI.Extensibility;
using MelmeLin.Common;
using Xunit;

namespace Aladdin.EMS.Client.UI.Tests
{
    public class ClientUIExtensionTests
    {
        [Fact]
        public void ClientUILoaderFindsTheRegistrarAndGetsTheCommandExecuter()
        {
            // The expected text is built as file ":" registrars, with modules joined by ";". The
            // concrete type names of the three extensions follow, each after a "|". A module with
            // a single registrar has no comma.
            Assert.Equal("Aladdin.EMS.Client.UI.dll:Aladdin.EMS.Client.UI.ClientUIRegistrar|Aladdin.EMS.Client.UI.Extensions.ClientSTSCommandExecuterExtension|Aladdin.EMS.Client.UI.ClientSTSUiTokenControlMenuExtension|Aladdin.EMS.Client.UI.Extensions.SyncTokenClientConfig",
                ProgramHost.Run(LoadClientUI));
        }

        private static void LoadClientUI()
        {
            var manager = new ExtensionManager("ClientUI");
            // Registrars are sorted so the text does not depend on their load order. Modules keep
            // the order GetLoadedModulesInfo gives them.
            var modules = manager.GetLoadedModulesInfo().Select(m => m.File + ":" + string.Join(",", m.Registrars.OrderBy(r => r)));
            ProgramHost.Return(string.Join(";", modules)
                + "|" + manager.GetExtension<IClientSTSCommandExecuterExtension>().GetType().FullName
                + "|" + manager.GetExtension<IClientSTSUiTokenControlMenuExtension>().GetType().FullName
                + "|" + manager.GetExtension<ISyncTokenConfig>().GetType().FullName);
        }

        [Fact]
        public void ServerCommandCodesNeedTheServerConnectionAndAnUnknownCodeIsOnlyReported()
        {
            // Every listed code fails with the same message, so Distinct leaves one part before
            // the bar. The part after it is the state text reported for the unknown code.
            Assert.Equal("ExecuterExtension_DoCommandFailedWithoutConnection|ExecuterExtension_DoCommandPattern", ProgramHost.Run(DoCommands));
        }

        private static void DoCommands()
        {
            var executer = new ExtensionManager("ClientUI").GetExtension<IClientSTSCommandExecuterExtension>();
            // A token the server knows, seen while the server is not reachable.
            var token = new MetaToken(new Token { GlobalId = "0123456789", TokenModel = new TokenModel { GlobalId = "JaCarta" } });
            var results = new List<string>();
            // A code that does not throw is added by name, so any success would appear in the
            // joined result next to the failure message.
            foreach (var code in new[] { "CODE_TEMPORARY_BLOCK", "CODE_REVOKE", "CODE_SYNC", "CODE_MANUAL_ENROLL", "CODE_AUTO_ENROLL", "CODE_REPLACE",
                "CODE_CHANGE_TOKEN_CREDENTIALS", "CODE_MANUAL_ASSIGN_CARD_READER", "CODE_AUTO_REGISTER_CARD_READER", "CODE_AUTO_ASSIGN_CARD_READER" })
            {
                try
                {
                    executer.DoCommand(token, code, ECommandSource.UiCall, null, null);
                    results.Add(code);
                }
                catch (Exception e)
                {
                    results.Add(e.Message);
                }
            }

            // text is written by whoever raises OnStateChanged, and it is read only after the
            // event has been waited on.
            string text = null;
            var reported = new ManualResetEvent(false);
            executer.OnStateChanged += (sender, e) => { text = e.Text; reported.Set(); };
            // The token goes online only now, so the unknown code is not turned away for lack of a
            // connection and its outcome arrives through the event.
            token.ConnectedState = TokenClientState.Online;
            executer.DoCommand(token, "CODE_UNKNOWN", ECommandSource.UiCall, null, null);
            // The wait is at most 10 s. If the event never fires, text stays null and the
            // concatenation leaves an empty part after the bar.
            reported.WaitOne(10000);
            ProgramHost.Return(string.Join(",", results.Distinct()) + "|" + text);
        }
    }
}
