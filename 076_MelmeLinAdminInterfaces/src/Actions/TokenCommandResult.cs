/*
 * Abstract data-contract base for token command results, named after their runtime type.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions {
	[DataContract]
	public abstract class TokenCommandResult {
		[IgnoreDataMember]
		public virtual string Name {
			get { return GetType().Name; }
		}
	}
}
