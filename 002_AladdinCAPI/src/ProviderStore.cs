using System;
using System.Linq;

namespace Aladdin.CAPI
{
    #region ProviderStore

    /// <summary>
    /// Dispose does nothing in this class, so the provider passed to the constructor is not
    /// released here.
    /// </summary>
    public abstract class ProviderStore : IDisposable
    {
        #region Constructor
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="provider"></param>
        public ProviderStore(IProvider provider)
        {
            // . save parameters
            this.provider = provider;
        }

        // Implementation
        private IProvider provider;

        #endregion

        #region Methods

        /// <summary>
        /// Освобождает ресурсы.
        /// </summary>
        public virtual void Dispose() {}

        /// <summary>
        /// Хранилище.
        /// </summary>
        public IProvider Provider 
        { 
            // Returns the provider exactly as passed to the constructor, which does not check it
            // for null.
            get { return provider; } 
        }

        /// <summary>
        /// Перечисляет контейнеры. 
        /// </summary>
        /// 
        /// <param name="scope">Область видимости ключевых контейнеров.</param>
        /// <returns>Список описателей ключевых контейнеров.</returns>
        /// 
        public abstract string[] EnumerateContainers(IScope scope);

        /// <summary>
        /// Создает контейнер.
        /// </summary>
        /// 
        /// <param name="authentication">интерфейс доступа к функциям аутентификации.</param>
        /// <param name="info">описатель ключевого контейнера.</param>
        /// <returns>Контейнер.</returns>
        /// 
        public abstract Container CreateContainer( ContainerInfo info, Authentication authentication );

        /// <summary>
        /// Открывает контейнер.
        /// </summary>
        /// 
        /// <param name="authentication">интерфейс доступа к функциям аутентификации.</param>
        /// <param name="info">описатель ключевого контейнера.</param>
        /// <returns>Контейнер.</returns>
        /// 
        public abstract Container OpenContainer( ContainerInfo info, System.IO.FileAccess mode, Authentication authentication ); 

        /// <summary>
        /// Удаляет контейнер.
        /// </summary>
        /// 
        /// <param name="info">описатель ключевого контейнера.</param>
        /// <param name="authentication">интерфейс доступа к функциям аутентификации.</param>
        /// 
        public abstract void DeleteContainer( ContainerInfo info, Authentication authentication );

        /// <summary>
        /// <para>Параметры ключа контейнера.</para>
        /// <para>Корректная декларация флагов позволяет корректно разрешить доступ в контекст
        /// программы в режиме <i>User Context</i>. При этом флаги <see cref="KeyFlags.NonPersistent"/>
        /// и <see cref="KeyFlags.LocalMachine"/> не могуть быть декларированы одновременно. Если ни
        /// один из флагов <see cref="KeyFlags.NonPersistent"/> и <see cref="KeyFlags.LocalMachine"/>
        /// не декларирован, то разрешен доступ в обе программные сессии: в <i>User Context</i>
        /// и <i>Local System Context</i>. Если хранилище не поддерживает указанный способ контроля
        /// доступа, то флаги игнорируются.</para>
        /// </summary>
        /// 
        public virtual KeyFlags KeyFlags 
        { 
            // By default only Exportable is declared. Neither NonPersistent nor LocalMachine is
            // set, so stores that enforce these flags allow both user and local system contexts.
            get { return KeyFlags.Exportable; } 
        }
        
        /// <summary>
        /// Проверяет тип исключения на <b>Resource Unavailable</b>, при котором возможно
        /// повторение попытки операции после ввода нового пароля.
        /// </summary>
        /// 
        /// <param name="e">исключение.</param>
        /// <returns>признак ошибки.</returns>
        /// 
        public virtual Boolean AuthenticationRequired(Exception e)
        {
            // The default never treats an exception as needing authentication, so callers do not
            // retry with a new password unless a store overrides this.
            return false;
        }

        /// <summary>
        /// Ищет контейнер по имени с заданным способом сравнения строк.
        /// </summary>
        /// 
        /// <param name="name">имя.</param>
        /// <returns>"найелнный" контейнер</returns>
        /// 
        public virtual String FindContainer(IScope scope, String name, StringComparison comparison)
        {
            // Only the part after the last backslash of each enumerated name is compared, so
            // "\\.\Reader\Key1" matches "Key1", and a name with no backslash is compared whole.
            // The short name is returned, not the full enumerated one. The result is null when
            // nothing matches, when the list is empty, or when name is null.
            return EnumerateContainers(scope).
                Select(i => i.Split('\\').LastOrDefault()).
                FirstOrDefault(i => i.Equals(name, comparison));
        }

        /// <summary>
        /// Разбирает имя контейнера.
        /// </summary>
        /// 
        /// <param name="name">строка для разбора.</param>
        /// <returns>информация о контейнере.</returns>
        /// 
        public virtual ContainerInfo GetContainerInfo(String name)
        {            
            // вернуть информацию
            return new ContainerInfo(this, name, Scope.System, name);
        }

        /// <summary>
        /// Формирует полное имя контейнера.
        /// </summary>
        /// 
        /// <param name="nameSpec">спецификация имени контейнера.</param>
        /// <returns>полное имя контейнера</returns>
        /// 
        public virtual String MakeContainerName(IContainerNameSpecification nameSpec)
        {
            // проверить спецификацию контейнера
            ContainerNameSpecification spec = nameSpec as ContainerNameSpecification;

            // проверить спецификацию контейнера
            if (spec == null) throw new ArgumentException(
                string.Format(Localization.Message.E_UNCORRECT_PARAMETER_TYPE, nameSpec.GetType(), ContainerNameSpecificationType), 
                    nameof(nameSpec));

            // сформировать имя контейнера
            return string.Format(@"\\.\{0}\{1}", spec.ReaderName, spec.ContainerName);
        }

        /// <summary>
        /// Тип спецификации имени контейнера. 
        /// </summary>
        /// 
        public virtual Type ContainerNameSpecificationType 
        {
            // MakeContainerName reports this type in its error message when the specification
            // cannot be cast. Subclasses that accept another specification type should override
            // both members together.
            get { return typeof(ContainerNameSpecification); ; }
        }
        #endregion
    }

    #endregion
}
