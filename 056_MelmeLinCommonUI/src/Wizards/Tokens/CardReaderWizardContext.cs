using MelmeLin.Admin.Interfaces.Entities;
using SYRERIX.WizardFramework;
using System.ServiceModel;
using MelmeLin.Common.Tokens;
using MelmeLin.Admin.Interfaces.Actions;
using MelmeLin.Admin.Interfaces;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
    /// <summary>
    /// Context for card reader wizards. Because this is a subclass, TokenEntityType on this context
    /// reports CardReader.
    /// </summary>
    public class CardReaderWizardContext : TokenWizardContext
    {
		/// <summary>
		/// Returns target card reader
		/// </summary>
		public CardReader CardReader { get; set; }

		/// <summary>
		/// Returns array of valid card reader states depending on wizard type.
		/// </summary>
		public CardReaderStateMask[] ValidCardReaderStates 
        {
            // A new array is built on every read, so callers may change the result without
            // affecting the context.
            get { 
                // Wizard types not handled below get an empty array, not null.
                CardReaderStateMask[] validCardReaderStates = new CardReaderStateMask[0];
                switch (TokenWizardType) {
                    case TokenWizardType.Register:
                    case TokenWizardType.Assign:
                        validCardReaderStates = new CardReaderStateMask[] { CardReaderStateMask.Registered };
                        break;
                    case TokenWizardType.Publish:
                        break;
                    case TokenWizardType.Revoke:
                        break;
                    case TokenWizardType.Change:
                        break;
                    case TokenWizardType.Sync:
                        break;
                }

                return validCardReaderStates;
            }
        }
    }
}
