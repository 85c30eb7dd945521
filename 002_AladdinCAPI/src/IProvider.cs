using System;

namespace Aladdin.CAPI
{
///////////////////////////////////////////////////////////////////////////
// Провайдер
///////////////////////////////////////////////////////////////////////////
public interface IProvider : IAlgorithms, IDisposable
{
	// Параметры функционирования
	IFactory Factory {get;}
	/// <summary>
	/// GetStore looks a store up by name, while GetStores lists the stores visible within a scope.
	/// </summary>
	string Name {get;}

	// Генератор случайных последовательностей
	IRand GetRand(RandType type);

	// Генератор ключей
	IKeyPairGenerator CreateGenerator(IKeyFactory keyFactory);

	// Хранилища ключей
	ProviderStore[] GetStores(IScope scope);
	ProviderStore GetStore(string name);

	// Получение версии провайдера
	uint GetVersion();
}

public interface IProviderInfo
{
	// Свойства формата информации о пользователе
	string CultureOid {get;}

	// Свойства длин ключей
	int KeySizeStep {get;}
	/// <summary>
	/// Valid key sizes run from MinKeySize to MaxKeySize in steps of KeySizeStep.
	/// </summary>
	int MinKeySize {get;}
	int MaxKeySize {get;}

	// Свойства формата контейнера
	int MinContainerNameLength {get;}
	
	// Свойства резервного копирования ключей
	bool KeyBackupSupported {get;}
	/// <summary>
	/// This is only meaningful when KeyBackupSupported is true.
	/// </summary>
	bool KeyBackupNotExportable {get;}
}
}
