/*
 * Declares the kinds of action, the user or admin behaviour passed when an action begins, a
 * handler that begins, steps and finishes an action by exchanging client and server data, and two
 * sync timeout settings.
 */
using MelmeLin.Admin.Interfaces.UserInput;
using MelmeLin.Common.Crypto;
using MelmeLin.Common.Tokens;
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions
{
  public enum ActionType
  {
    None = 0,
    Enroll,
    Sync,
    WorkstationSync,
    TokenCleanup,
  }

  /// <summary>
  /// No member is 0, so default(ActionBehaviourType) has no name. User is 1 and Admin is 2.
  /// </summary>
  [DataContract]
  public enum ActionBehaviourType
  {
    [EnumMember]
    User = 1,

    [EnumMember]
    Admin,
  }

  public interface IActionHandler
  {
    ActionDataToClient BeginAction(ActionParams actionParams, ActionBehaviourType actionBehaviourType);
    bool ProcessAction(ActionDataToServer dataToServer, out ActionDataToClient dataToClient);
    ActionType FinishAction(ActionDataToServer dataToServer);
  }

  public interface ISyncTokenConfig
  {
    int CheckSyncTimeout { get; }
    int TotalSyncTimeout { get; }
  }
}
