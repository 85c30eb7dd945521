/*
 * Feeds input of any length to an IHashTransform in whole blocks, buffering bytes between Update
 * calls. A derived class must call Construct first to set the transform and allocate a one-block
 * buffer. Update holds back the last bytes received (1 to blockSize of them once any data has
 * arrived), so Finish gives the transform a non-empty final block, or zero bytes if nothing was
 * fed.
 */
using System;

using Aladdin.Math;
using Aladdin.ASN1;
using Aladdin.ASN1.ISO;
using Aladdin.CAPI;

using PostSharp;
using PostSharp.Aspects;
using PostSharp.Extensibility;
using PostSharp.Aspects.Advices;

namespace Aladdin.CAPI
{
    ///////////////////////////////////////////////////////////////////////////
    // Хэш-функция
    ///////////////////////////////////////////////////////////////////////////
    public abstract class BlockHash : IHash
    {
        // выделяемая память и трансформация блоков
        private IHashTransform algorithm; 
        /// <summary>
        /// Every Transform call consumes exactly this many bytes from buffer at offset 0.
        /// </summary>
        private int            blockSize;  
        private byte[]         buffer;     
        ///////////////////////////////////////////////////////////////////////
        // Конструкторы
        ///////////////////////////////////////////////////////////////////////
        protected void Construct(IHashTransform algorithm)
        {
            // настроить параметры
            this.algorithm = algorithm;
            blockSize      = algorithm.BlockSize; 
            // выделить память
            buffer = new byte[blockSize];
        }
        public virtual int BlockSize { get { return blockSize; }}
        // текущая длина буфера
        private int cbBuffer;
        ///////////////////////////////////////////////////////////////////////
        // Обновление состояния
        ///////////////////////////////////////////////////////////////////////
        public virtual void Init() 
        { 
            // Only the buffered count is cleared; old buffer bytes are overwritten later.
            cbBuffer = 0; // сбросить
        }
        public virtual void Update(byte[] data, int dataOff, int dataLen)
        {            
            // проверить длину данных
            if (dataLen == 0) return;

            // данные в буфере
            if (cbBuffer != 0)
            {
                // скопировать нужное количество байт
                if (cbBuffer + dataLen <= blockSize) 
                {
                    // This also covers filling the block exactly; that full block is kept until
                    // more data or Finish.
                    Array.Copy(data, dataOff, buffer, cbBuffer, dataLen);
                    cbBuffer += dataLen;
                    return; 
                }
                // дополнить до полного блока
                Array.Copy(data, dataOff, buffer, cbBuffer, blockSize - cbBuffer);  
                // If the buffer was already full, zero bytes are copied and the held block is
                // transformed now that more data follows.
                dataOff  += blockSize - cbBuffer;
                dataLen  -= blockSize - cbBuffer; 
                cbBuffer	= blockSize; // полный блок

                // обновить состояние
                algorithm.Transform(buffer, 0);
            }
            // длина полных блоков
            int cbBlocks = (dataLen / blockSize) * blockSize;    
            // длина неполноценного блока
            cbBuffer     = dataLen % blockSize; 
            // остаток не должен быть нулевым
            if (cbBuffer == 0) 
            { 
                // A whole-block remainder is held back: with blockSize 8 and dataLen 16, one block
                // is transformed and the other 8 bytes stay with cbBuffer 8.
                cbBuffer	= blockSize; cbBlocks -= blockSize; 
            }
            // обработать полные блоки
            for (int i = 0; i < cbBlocks; i += blockSize)
            {
                Array.Copy(data, dataOff + i, buffer, 0, blockSize);

                // обновить состояние
                algorithm.Transform(buffer, 0);
            }
            // скопировать остаток
            Array.Copy(data, dataOff + cbBlocks, buffer, 0, dataLen - cbBlocks);
        }
        ///////////////////////////////////////////////////////////////////////
        // Вычисление хэш-функции
        ///////////////////////////////////////////////////////////////////////
        public virtual int Finish(byte[] buf, int bufOff) 
        {
            // The held tail of cbBuffer bytes goes to the transform, which writes the result to
            // buf at bufOff.
            return algorithm.Finish(buffer, 0, cbBuffer, buf, bufOff);
        }
        public abstract int HashSize { get; }
    }
}
