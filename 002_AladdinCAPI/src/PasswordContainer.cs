/*
 * Base for key containers that are unlocked by a password. Setting Password passes the value to
 * the owning store, which must be a PasswordProviderStore. SetPassword replaces the container's
 * authentication with one built from a fixed password.
 */
using System;
using Aladdin.Logging;

namespace Aladdin.CAPI
{
    //
    // Хранилище ключей, защищенное паролем
    //
    public abstract class PasswordContainer : Container
    {
        // конструктор
        public PasswordContainer(
            ContainerInfo info, Authentication authentication) : base(info, authentication) {}

        /// <summary>
        /// Wraps the callback in a PasswordAuthentication, so the password is obtained through the
        /// callback rather than given up front.
        /// </summary>
        public PasswordContainer(
            ContainerInfo info, PasswordCallback callback) : this(info, new PasswordAuthentication(callback)) {}

        // задать пароль
        public virtual String Password { set { ((PasswordProviderStore)Info.Store).SetPassword(this, value); } protected get { throw new NotSupportedException(); } }

        protected internal virtual void SetPassword(String password)
        {
            // Replaces any previous authentication object, so later Invoke calls authenticate with
            // this password.
            this.authentication = new PasswordAuthentication(password);
        }

        // сменить пароль
        public virtual void ChangePassword(
            String cur_pass, String new_pass) { throw new NotImplementedException(); }
    }
}
