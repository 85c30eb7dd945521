using System;
using System.Linq;
using System.Collections.Generic;
using MelmeLin.Admin.Interfaces.Entities;
using MelmeLin.Common.UI.Localization;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
	/// <summary>
	/// Is used to determine whether selected card reader can be used in wizard context. Rule contains next properties:
    /// - card reader state. Can not be null value.
    /// - wizard type. Can not be null value.
    /// - user id. In cases when card reader is assigned to some user, this user id must be presented. If such rule exists,
    /// target card reader can be used only be specified user. If rule does not contain user id value and card reader is assigned to user,
    /// no such rule is found in rule set, and card reader can be used be any user as all rules are satisfied.
	/// </summary>
    internal class CardReaderOperationRule
    {
        private readonly CardReaderStateMask m_State;
        private readonly TokenWizardType m_WizardType;
        private readonly bool? m_UserId;
        private readonly string m_Error;

        /// <summary>
        /// The rule set is filled once by the static constructor and only read after that. Rules
        /// are checked in the order they were added, and the first match supplies the error.
        /// </summary>
        private static List<CardReaderOperationRule> m_Rules;
        static CardReaderOperationRule()
        {
            m_Rules = new List<CardReaderOperationRule>();
            // The null user value matches only readers that have no user assigned.
            m_Rules.Add(new CardReaderOperationRule(CardReaderStateMask.Registered, TokenWizardType.Register, null, Resources.E_WIZARD_CARD_READER_IS_REGISTERED));

            // The state mask must equal Registered | Assigned exactly, because rules are compared
            // with ==, not by testing flags.
            AddRuleSet(
                new CardReaderStateMask[] { CardReaderStateMask.Registered | CardReaderStateMask.Assigned }, 
                new TokenWizardType[] { TokenWizardType.Register, TokenWizardType.Assign },
                new bool?[] { true },
                Resources.E_WIZARD_CARD_READER_IS_ASSIGNED
            );

            AddRuleSet(
               new CardReaderStateMask[] { CardReaderStateMask.Registered | CardReaderStateMask.Assigned },
               new TokenWizardType[] { TokenWizardType.Register, TokenWizardType.Assign },
               new bool?[] { false },
               Resources.E_WIZARD_CARD_READER_IS_ASSIGNED_TO_USER
           );
        }

        private CardReaderOperationRule(CardReaderStateMask state, TokenWizardType wizardType, bool? userId, string error)
        {
            m_State = state;
            m_WizardType = wizardType;
            m_UserId = userId;
            m_Error = error;
        }

        /// <summary>
        /// Adds one rule for each combination of state, wizard type and user value. Two wizard
        /// types and one user value give two rules.
        /// </summary>
        private static void AddRuleSet(
            CardReaderStateMask[] states, 
            TokenWizardType[] wizardTypes, 
            bool?[] userIds,
            string error
        )
        {
            foreach (var state in states)
            {
                foreach (var wizardType in wizardTypes)
                {
                    foreach (var userId in userIds)
                    {
                        m_Rules.Add(new CardReaderOperationRule(state, wizardType, userId, error));
                    }
                }
            }
        }

        public CardReaderStateMask State
        {
            get { return m_State; }
        }

        public TokenWizardType WizardType
        {
            get { return m_WizardType; }
        }

        public Boolean? UserId
        {
            get { return m_UserId; }
        }

        public string Error
        {
            get { return m_Error; }
        }

        /// <summary>
        /// Returns false and a localized error when a rule forbids this operation, and true with a
        /// null error otherwise. The cardReader argument must not be null.
        /// </summary>
        public static bool ValidateCardReaderState(TokenWizardType wizardType, CardReader cardReader, int currentUserId, out string error)
        {
            error = null;

            // Null means the reader has no user, true means it belongs to the current user, false
            // means it belongs to someone else. For example, reader user 7 with current user 7
            // gives true, and with current user 9 gives false.
            bool? userId = null;
            if (cardReader.UserId != null)
            {
                userId = cardReader.UserId.Value == currentUserId;
            }

            // A reader is rejected only when a rule matches its exact state, this wizard type and
            // this ownership value; every reader with no matching rule passes.
            var rule = m_Rules.FirstOrDefault(r => 
                r.State == cardReader.State && r.WizardType == wizardType && r.UserId == userId
            );

            if (rule != null)
            {
                error = rule.Error;
                return false;
            }

            return true;
        }
    }
}
