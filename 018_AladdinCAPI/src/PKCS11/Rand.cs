using System;

////////////////////////////////////////////////////////////////////////////
// Rand.cs

namespace Aladdin.CAPI.PKCS11
{
    ////////////////////////////////////////////////////////////////////////////
    // Random bits generator

    public class Rand : IRand, IDisposable
    {
		// конструктор
        public Rand(Token token, byte[] seed)
        {
			// The session is opened here and owned by this object, so each Generate call uses the
			// same token session; a null seed skips seeding and the token generator is used as is.
			session = new Session(token, 0);

			// если инициализатор указан
			if (seed != null)

				// установить инициализатор генератора
				session.SeedRandom(seed, 0, (uint)seed.Length);
        }


		// закрыть открытую сессию
		private void Detach() { if (session != null) session.Dispose(); }


        ////////////////////////////////////////////////////////////////////////
        // IRand members

        // сгенерировать случайные данные
		public virtual void Generate(byte[] bytes, int start, int len)
		{
			// сгенерировать случайные данные
			session.GenerateRandom(bytes, (uint)start, (uint)len);
		}

		////////////////////////////////////////////////////////////////////////
		// IDisposable members

		// освободить ресурс
		protected virtual void Dispose(bool disposing)
		{
			// удалить объекты
			if (disposing) Detach();
		}

		// освободить ресурс
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }


		/// <summary>
		/// Closed only through Dispose, since no finalizer is declared; an undisposed object leaves
		/// the session open.
		/// </summary>
		private Session	   session; // сессия
    }
}
