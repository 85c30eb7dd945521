/*
 * Abstract base for external-object profiles that adds only a flag, which ExternalCaProfile fills
 * from the stored key "IgnoreCaProfiles".
 */
using MelmeLin.Common.Entity;

namespace Aladdin.EMS.Common.Profiles
{
	public abstract class ExternalProfile : Profile
	{
		public bool IgnoreObjectEnrollProfiles { get; set; }
	}
}
