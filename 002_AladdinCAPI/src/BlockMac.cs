/*
 * Computes a MAC by passing data through an IHashTransform block by block, with the final 1 to
 * blockSize bytes left untransformed until Finish hands them over. A derived class must call
 * Construct before use to set the transform and allocate the buffer. Init ignores its key and only
 * resets the buffered count, which is protected so derived classes can read or change it.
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
    // Имитозащита на основе базового алгоритма
    ///////////////////////////////////////////////////////////////////////////
    public abstract class BlockMac : IMac
    {
        // выделяемая память и трансформация блоков
        private IHashTransform algorithm;
        /// <summary>
        /// Fixed by Construct from the transform; all offsets in Update step by this amount.
        /// </summary>
        private int            blockSize;
        /// <summary>
        /// Only the first cbBuffer bytes are pending data.
        /// </summary>
        private byte[]         buffer;
        // текущая длина буфера
        protected int cbBuffer; 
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
        ///////////////////////////////////////////////////////////////////////
        // Допустимые размеры ключа
        ///////////////////////////////////////////////////////////////////////
        public virtual int[] KeySizes { get { return KeySize == -1 ? new int[0] : new int[1]{ KeySize }; } }
        ///////////////////////////////////////////////////////////////////////
        // Обновление состояния
        ///////////////////////////////////////////////////////////////////////
        public virtual void Init(IKey key) { cbBuffer = 0; }
        /// <summary>
        /// Example with blockSize 8, cbBuffer 3 and dataLen 10: 5 bytes complete the buffer, which
        /// is transformed; the other 5 give cbBlocks 0 and cbBuffer 5, so they are only stored.
        /// </summary>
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
                    Array.Copy(data, dataOff, buffer, cbBuffer, dataLen);
                    cbBuffer += dataLen;
                    return; 
                }
                // дополнить до полного блока
                Array.Copy(data, dataOff, buffer, cbBuffer, blockSize - cbBuffer);  
                dataOff  += blockSize - cbBuffer;
                dataLen  -= blockSize - cbBuffer; 
                // The remainder computed below replaces this value.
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
                // An exact multiple of blockSize would leave nothing pending, so one full block is
                // kept back for Finish instead of being transformed.
                cbBuffer	= blockSize; cbBlocks -= blockSize; 
            }
            // обработать полные блоки
            for (int i = 0; i < cbBlocks; i += blockSize)
            {
                // Transform reads only from buffer, so each block of data is copied there first.
                Array.Copy(data, dataOff + i, buffer, 0, blockSize);

                // обновить состояние
                algorithm.Transform(buffer, 0);
            }
            // скопировать остаток
            Array.Copy(data, dataOff + cbBlocks, buffer, 0, dataLen - cbBlocks);
        }
        ///////////////////////////////////////////////////////////////////////
        // Вычисление имитовставки
        ///////////////////////////////////////////////////////////////////////
        public virtual int Finish(byte[] buf, int bufOff) 
        {
            // The transform gets the pending cbBuffer bytes, which is zero only if no data was
            // given since Init, and writes the MAC into buf at bufOff.
            return algorithm.Finish(buffer, 0, cbBuffer, buf, bufOff);
        }
        public abstract int HashSize { get; }
        /// <summary>
        /// A value of -1 makes KeySizes return an empty array; any other value makes it return a
        /// one-element array holding that value.
        /// </summary>
        public abstract int KeySize  { get; }
    }
}
