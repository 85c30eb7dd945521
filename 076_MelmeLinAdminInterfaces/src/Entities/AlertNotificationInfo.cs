/*
 * Records when notification for a rule last ran. ToString gives RuleId=timestamp, for example 5=
 * followed by LastNotificationDate in the round-trip "O" format.
 */
using System;

namespace MelmeLin.Admin.Interfaces.Entities
{
	/// <summary>
	/// Информация о последней выполненной нотификации
	/// </summary>
	public class AlertNotificationInfo
	{
		public int RuleId { get; private set; }

		// ReSharper disable once UnusedAutoPropertyAccessor.Global
		public DateTime LastNotificationDate { get; set; }

		/// <summary>
		/// Leaves RuleId at 0 and the date at DateTime.MinValue.
		/// </summary>
		public AlertNotificationInfo()
		{
		}

		public AlertNotificationInfo(int ruleId, DateTime lastNotificationDate)
		{
			RuleId = ruleId;
			LastNotificationDate = lastNotificationDate;
		}

		public override string ToString()
		{
			return String.Format("{0}={1}", RuleId, LastNotificationDate.ToString("O"));
		}
	}
}
