using System.Security;
using System.Security.Cryptography;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Кэширование паролей
///////////////////////////////////////////////////////////////////////////
public interface IPasswordCache
{
	// Очистка пароля
	void ClearPassword(PasswordProviderStore store, ContainerInfo info);

	// Установка пароля
	void SetPassword(PasswordProviderStore store,
		ContainerInfo info, string password);

	// Запрос пароля
	object ProbePassword(PasswordProviderStore store, ContainerInfo info,
		PasswordCallback callback, PasswordFunction function, bool test);

	// Очистка всех паролей
	void Clear();
}
}
