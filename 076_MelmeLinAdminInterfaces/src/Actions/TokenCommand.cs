/*
 * Abstract data-contract base for token commands, named after their runtime type.
 */
using System.Runtime.Serialization;

namespace MelmeLin.Admin.Interfaces.Actions {
	[DataContract]
	public abstract class TokenCommand {
		[IgnoreDataMember]
		public virtual string Name {
			get { return GetType().Name; }
		}
	}
}
