/*
 * Exposes a read-only parent object id and a write-only parent object name that is set from
 * outside.
 */
namespace MelmeLin.Admin.Interfaces.Accounts
{
  public interface IParentObjectNameTranslator
  {
    string ParentObjectId { get; }
    string ParentObjectName { set; }
  }
}
