namespace Aladdin.CAPI.GOST.NortaVio.GOST28147
{
    ////////////////////////////////////////////////////////////////////////////
    // Симметричное шифрование
    ////////////////////////////////////////////////////////////////////////////
   
    ////////////////////////////////////////////////////////////////////////////
    // Шифрование в режиме CBC
    ////////////////////////////////////////////////////////////////////////////
    internal class EncryptionCBC : CAPI.EncryptionCBC
    {
        // Конструктор
        public EncryptionCBC(IBlockEngine engine, IKey key, byte[] iv)
			: base(engine, key, iv) {}

	    // выработать ключ
	    protected override void Init(IKey key)
	    {
		    // выработать ключ
		    base.Init(key); length = 0;
	    }

	    // выработать ключ и обработать блок
	    protected override IKey BlockTransform(IKey key, byte[] data, int dataOff, byte[] buf, int bufOff)
	    {
		    // выработать ключ и обработать блок
		    base.BlockTransform(key, data, dataOff, buf, bufOff); 
		    		
		    // увеличить размер обработанных данных
		    length += BlockSize; 

		    // обновить ключ
		    if (length % 1024 == 0)
		    {
			    // извлечь новый ключ
			    key = Primitives.KeyMeshing(BlockEngine, key, iv);

			    // установить зашифрование
			    encryption = BlockEngine.GetEncryption(key);
		    }

		    // вернуть ключ
            return key;
	    }

	    // размер обработки
	    private int length;
    }
}
