/*
 * Holds a fixed table of rules that forbid a wizard operation for a token in a given state. The
 * static constructor fills the table. AddRuleSet expands each group of states, wizard types and
 * user flags into one rule per combination. ValidateTokenState reduces the token's owner to a
 * three-valued flag, then returns the error of the first rule in insertion order that matches
 * state, wizard type and flag. When no rule matches, the operation is allowed.
 */
using System.Collections.Generic;
using System.Linq;

using MelmeLin.Admin.Interfaces;
using MelmeLin.Admin.Interfaces.Entities;
using Resources = MelmeLin.Common.UI.Localization.Resources;

namespace MelmeLin.Common.UI.Wizards.Tokens
{
	/// <summary>
	/// Правила доступа к мастерам, в заивисмости от состояния токена 
	/// </summary>
	internal class TokenOperationRule
	{
		private TokenStateMask m_State;
		private TokenWizardType m_WizardType;
		/// <summary>
		/// null means the token has no user, true means its user is the current user, and false
		/// means the token belongs to another user.
		/// </summary>
		private bool? m_UserId;
		private string m_Error;

		private TokenOperationRule(
			TokenStateMask state,
			TokenWizardType wizardType,
			bool? userId,
			string error)
		{
			m_State = state;
			m_WizardType = wizardType;
			m_UserId = userId;
			m_Error = error;
		}

		static TokenOperationRule()
		{
			m_Rules = new List<TokenOperationRule>();

			// The user flag is null here, so this rule matches a Registered token only when the
			// token has no user assigned.
			m_Rules.Add(new TokenOperationRule(
				TokenStateMask.Registered,
				TokenWizardType.Register,
				null,
				Resources.E_WIZARD_TOKEN_IS_REGISTERED
			));

			AddRuleSet(
				new[] 
				{
					TokenStateMask.Assigned,
				},
				new[] 
				{
					TokenWizardType.Register,
					TokenWizardType.Assign,
				},
				new bool?[] 
				{
					true,
				},
				Resources.E_WIZARD_TOKEN_IS_ASSIGNED
			);

			AddRuleSet(
				new[] 
				{
					TokenStateMask.InUsage,
					TokenStateMask.InUsage,
					TokenStateMask.InUsage,
				},
				new[] 
				{
					TokenWizardType.Register,
					TokenWizardType.Assign,
					TokenWizardType.Change,
				},
				new bool?[] 
				{
					true,
				},
				Resources.E_WIZARD_TOKEN_IS_IN_USAGE
			);

			AddRuleSet(
				new[] 
				{
					TokenStateMask.Assigned,
				},
				new[] 
				{
					TokenWizardType.Register,
					TokenWizardType.Assign,
				},
				new bool?[] 
				{
					false,
				},
				Resources.E_WIZARD_TOKEN_IS_ASSIGNED_TO_USER
			);

			AddRuleSet(
				new[] 
				{
					TokenStateMask.InUsage,
					TokenStateMask.InUsage,
					TokenStateMask.InUsage,
				},
				new[] 
				{
					TokenWizardType.Register,
					TokenWizardType.Assign,
				},
				new bool?[] 
				{
					false,
				},
				Resources.E_WIZARD_TOKEN_IS_IN_USAGE_BY_USER
			);

			AddRuleSet(
				new[] 
				{
					TokenStateMask.Assigned,
					TokenStateMask.InUsage,
					TokenStateMask.InUsage,
					TokenStateMask.InUsage,
				},
				new[] 
				{
					TokenWizardType.Publish,
					TokenWizardType.Change,
				},
				new bool?[] 
				{
					false,
				},
				Resources.E_WIZARD_TOKEN_IS_IN_USAGE_BY_USER
			);

			AddRuleSet(
				new[] 
				{
					TokenStateMask.InUsage,
					TokenStateMask.InUsage,
					TokenStateMask.InUsage,
				},
				new[] 
				{
					TokenWizardType.Publish,
				},
				new bool?[] 
				{
					true,
				},
				Resources.E_WIZARD_TOKEN_IS_IN_USAGE_SYNC
			);
		}

		/// <summary>
		/// For each state, each wizard type is added, and for each of those each user flag. Three
		/// states, two types and one flag give six rules, and repeated entries add identical rules.
		/// </summary>
		private static void AddRuleSet(
			TokenStateMask[] states,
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
						m_Rules.Add(new TokenOperationRule
						(
							state,
							wizardType,
							userId,
							error
						));
					}
				}
			}
		}

		public TokenStateMask State { get { return m_State; } }
		public TokenWizardType WizardType { get { return m_WizardType; } }
		public bool? UserId { get { return m_UserId; } }
		public string Error { get { return m_Error; } }

		/// <summary>
		/// Filled once by the static constructor and only read afterward.
		/// </summary>
		private static List<TokenOperationRule> m_Rules;

		public static bool ValidateTokenState(TokenWizardType wizardType, Token token, int currentUserId, out string error)
		{
			error = null;

			// Example: token UserId 7 and current user 5 gives false. An InUsage token with the
			// Publish wizard then matches the false-flag Publish/Change set, returning
			// E_WIZARD_TOKEN_IS_IN_USAGE_BY_USER and false.
			bool? userId = null;
			if (token.UserId != null)
			{
				userId = token.UserId == currentUserId;
			}

			// The state is compared by equality, so only a rule with exactly the token's state
			// matches.
			var rule = m_Rules.FirstOrDefault(
				r =>
					r.State == token.State &&
					r.WizardType == wizardType &&
					r.UserId == userId
			);

			if (rule != null)
			{
				error =rule.Error;
				return false;
			}
			return true;
		}
	}
}
