/*
 * Password callback that hands the entered PIN back unchanged.
 */
namespace Aladdin.CAPI.SCard.Laser
{
	partial class CLaserPinProtocol
	{
		// ПИН-код, введенный пользователем
		private object InterceptPin(string password)
		{
			_log.Debug(@"InterceptPin");

			return password;
		}
	};
}
