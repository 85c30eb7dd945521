namespace Aladdin.CAPI.SCard.Laser
{
	// Тип ключевого объекта аутентификации апплета Laser
	enum TLaserKOType
	{
		UnknownKO = 0,
		// ПИН-код
		LaserPINKO = 1,
		// ПИН-код с вызовом-ответом (3DES-ключ администратора)
		LaserPINChallengeResponseKO = 2,
		// 3DES-ключ
		Laser3DESKO = 3
	}
}
