namespace Aladdin.CAPI
{
	public class Key : IKey
	{
		// Создать симметричный ключ
		public static IKey FromBinary(byte[] value) { return new Key(value); }
		
		// Закрыть конструктор
		private Key(byte[] value) { this.value = value; }
		
		// Получить значение
		public byte[] Value { get { return value; } }
		
		/// <summary>
		/// Nothing is released or cleared.
		/// </summary>
		public void Dispose() {}
		
		//Значение
		private byte[] value;
	}
}
