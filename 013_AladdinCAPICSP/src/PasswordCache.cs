using System;
using System.Collections.Generic;
using Aladdin.CAPI;

using Aladdin.CAPI.CSP;

namespace Aladdin.CAPI.CSP
{
	// Кэш паролей
	public class PasswordCache : Aladdin.CAPI.IPasswordCache, IDisposable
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

	// Выполнить функцию с паролем из кэша, пустым паролем или паролем от callback
	public virtual object ProbePassword(PasswordProviderStore store, ContainerInfo info, 
		PasswordCallback callback, PasswordFunction function, bool test)
		{
		// попытаться выполнить функцию без пароля или с сохраненным паролем
		string password; if (test || m_Cache.TryGetValue(info, out password)) 
			{
			try { return function(m_Cache.TryGetValue(info, out password) ? password : null); }
			catch (Exception e) { if (!store.AuthenticationRequired(e)) throw; m_Cache.Remove(info); }
			}
		// попытаться выполнить функцию с пустым паролем
		if (store.EmptyPasswordSupported && !test) 
			{
			try { return function(null); } catch {}
			}
		// запросить пароль
		if (callback == null) throw new UnauthorizedAccessException();

		// пароль сохраняется в кэше после успешного выполнения функции
		PwdFunc.ms_PasswordCache = this; PwdFunc.ms_store = store; 
		PwdFunc.ms_info = info; PwdFunc.ms_function = function; 

		return callback(info, PwdFunc.PasswordFunction);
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
