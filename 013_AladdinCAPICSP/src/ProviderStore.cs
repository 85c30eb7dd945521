using System;
using System.IO;
using System.Collections.Generic;

namespace Aladdin.CAPI.CSP
{
	////////////////////////////////////////////////////////////////////////////
	// Хранилище контейнеров криптопровайдера

	public class ProviderStore : PasswordProviderStore
	{
	// Флаги ключей хранилища
	private KeyFlags keyFlags;

	// Конструктор
	public ProviderStore(Provider provider, KeyFlags keyFlags, IPasswordCache cache)
		: base(provider, cache) { this.keyFlags = keyFlags; }

	// Флаги ключей хранилища
	public override KeyFlags KeyFlags { get { return keyFlags; } }

	// Провайдер и его описатель
	public new Provider Provider { get { return (Provider)base.Provider; } }
	protected ProviderHandle Handle { get { return Provider.Handle; } }

	// Перечислить контейнеры
	public override string[] EnumerateContainers(IScope scope)
		{
		return Handle.EnumerateContainers(0); 
		}
	// Создать контейнер (CRYPT_NEWKEYSET)
	public override Aladdin.CAPI.Container CreateContainer(ContainerInfo info, Authentication authentication)
		{
		ContainerHandle hContainer = Handle.AcquireContainer(info.UniqueName, 8); 

		return new Container(info, hContainer, 0, authentication); 
		}
	// Открыть контейнер
	public override Aladdin.CAPI.Container OpenContainer(
		ContainerInfo info, FileAccess mode, Authentication authentication)
		{
		ContainerHandle hContainer = Handle.AcquireContainer(info.UniqueName, 0); 

		return new Container(info, hContainer, 0, authentication); 
		}
	// Удалить контейнер
	public override void DeleteContainer(ContainerInfo info, Authentication authentication)
		{
		Handle.DeleteContainer(info.UniqueName, 0); base.DeleteContainer(info, authentication); 
		}
	// Ошибки, после которых операция повторяется с паролем
	public override bool AuthenticationRequired(Exception e)
		{
		// NTE_SILENT_CONTEXT, ошибки смарт-карты при неверном или отсутствующем пароле
		System.Security.Cryptography.CryptographicException ce = 
			e as System.Security.Cryptography.CryptographicException; if (ce == null) return false; 

		switch ((uint)ce.HResult)
			{
			case 0x80090022: case 0x8010002A: case 0x8010006B: case 0x8010006A: return true; 
			}
		return false; 
		}
	}

	////////////////////////////////////////////////////////////////////////////
	// Хранилище контейнеров на смарт-картах

	public class SCardStore : ProviderStore
	{
	// Конструктор
	public SCardStore(Provider provider, KeyFlags keyFlags, IPasswordCache cache)
		: base(provider, keyFlags, cache) {}

	// Установить контейнер по умолчанию (определяется провайдером)
	public virtual void SetDefaultContainer(ContainerHandle handle) {}

	// Перечислить контейнеры (полные имена \\.\<считыватель>\<контейнер>, CRYPT_FQCN)
	public override string[] EnumerateContainers(IScope scope)
		{
		// получить полные имена контейнеров
		string[] names = Handle.EnumerateContainers(0x10); 
		
		// выделить контейнеры считывателя
		IReader reader = scope as IReader; if (reader == null) return names; 

		// выделить контейнеры считывателя
		List<string> list = new List<string>(); string prefix = String.Format(@"\\.\{0}\", reader.Name); 

		foreach (string name in names) if (name.StartsWith(prefix)) list.Add(name); 

		return list.ToArray(); 
		}
	// Информация о контейнере по полному имени
	public override ContainerInfo GetContainerInfo(string name)
		{
		// выделить короткое имя
		int index = name.LastIndexOf('\\'); 

		return new ContainerInfo(this, name, Scope.System, name.Substring(index + 1)); 
		}
	// Создать контейнер и сделать его контейнером по умолчанию
	public override Aladdin.CAPI.Container CreateContainer(ContainerInfo info, Authentication authentication)
		{
		Aladdin.CAPI.Container container = base.CreateContainer(info, authentication); 

		// установить контейнер по умолчанию
		try { container.Invoke(new SetDefaultContainerAction().Invoke, true); } 
		catch { container.Dispose(); throw; } return container; 
		}
	}
}
