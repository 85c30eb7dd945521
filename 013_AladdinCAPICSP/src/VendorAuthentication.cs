using System;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Аутентификация средствами криптопровайдера (провайдер сам запрашивает пароль)

	public class VendorAuthentication : Authentication
	{
	// Аутентификацию выполняет провайдер при обращении к ключу
	public override void Authenticate(Aladdin.CAPI.Container container) {}
	}

	////////////////////////////////////////////////////////////////////////////
	// Удаление контейнера

	public class DeleteContainerAction
	{
	public object Invoke(Aladdin.CAPI.Container container)
		{
		// удалить контейнер через описатель провайдера
		ContainerInfo info = container.Info; ((Provider)info.Store.Provider).Handle.DeleteContainer(
			info.UniqueName, ((Container)container).Mode
		);
		return null;
		}
	}
}
