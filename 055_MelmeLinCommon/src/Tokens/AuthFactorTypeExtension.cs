/*
 * Tests an AuthFactorType by a case-sensitive substring of its enum member name, so any member
 * whose name contains Pin or Bio matches.
 */
namespace MelmeLin.Common.Tokens {
	
	public static class AuthFactorTypeExtension {

		public static bool ContainsPin(this AuthFactorType authFactorType) {
			return authFactorType.ToString().Contains("Pin");
		}

		public static bool ContainsBio(this AuthFactorType authFactorType) {
			return authFactorType.ToString().Contains("Bio");
		}

	}
}
