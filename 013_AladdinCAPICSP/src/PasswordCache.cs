using System;
using System.Collections.Generic;
using Aladdin.CAPI;

using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.CSP
{
	// Кэш паролей
	public class PasswordCache : Aladdin.CAPI.IPasswordCache, IPasswordCache, IDisposable
	{
	// Закрыть кэш
	~PasswordCache() { m_Cache.Clear(); }

	// Кэш по адресу
	private readonly Dictionary<ContainerInfo, string> m_Cache =
		new Dictionary<ContainerInfo, string>();

	// Стереть пароль
	public virtual void ClearPassword(PasswordProviderStore store, ContainerInfo info)
		{
		// The store argument is ignored because entries are keyed by container info alone;
		// removing a missing entry does nothing.
		m_Cache.Remove(info);
		}

	// Сохранить пароль
	public virtual void SetPassword(PasswordProviderStore store, ContainerInfo info, string password)
		{
		// Adds a new entry or overwrites an existing one, so the last password set wins.
		if (!m_Cache.ContainsKey(info))
			m_Cache.Add(info, password);
		else
			m_Cache[info] = password;
		}

	// Стереть все
	public virtual void Clear()
		{
		m_Cache.Clear();
		}

	// Стереть пароли для считывателя
	public virtual void RemoveByReaderName(string name)
		{
		// Matching keys are collected first, since removing from the dictionary while enumerating
		// its keys would throw.
		List<ContainerInfo> keys = new List<ContainerInfo>();

		// Выделить считыватель
		foreach (ContainerInfo key in m_Cache.Keys)
			if (key.Scope is IReader && ((IReader)key.Scope).Name == name) keys.Add(key);

		// Стереть паролт для считывателя
		foreach (ContainerInfo key in keys) m_Cache.Remove(key); 
		}

	// Пустой кэш
	public virtual bool IsEmpty()
		{
		return (m_Cache.Count == 0);
		}

	#region Реализация интерфейса IDisposable
	// Закрыть кеш
	protected virtual void Dispose(bool disposing)
		{
		if (disposing) m_Cache.Clear();
		}
	
	// Закрыть кэш
	public void Dispose()
		{
		Dispose(true); GC.SuppressFinalize(this);
		}
	#endregion
		}
}
