/*
 * Defines markers for where stored data lives (shared Any, System and User instances, memory, a
 * directory or a registry subkey) and a memory stream backed by one binary registry value.
 * RegistryStream copies the value's bytes into memory when built, serves reads and writes from
 * memory, and writes the whole buffer back on Flush. Disposing flushes unsaved writes and closes
 * the key.
 */
using System;
using System.IO;
            
using Aladdin.Logging;

using Microsoft.Win32;

namespace Aladdin.CAPI
{
    public class Scope : IScope
    {
        /// <summary>
        /// The three instances carry no state and differ only by identity.
        /// </summary>
        public static readonly Scope Any = new Scope();

        public static readonly Scope System = new Scope();

        public static readonly Scope User = new Scope();
    }

    public class MemoryScope : IScope
    {
    }

    public class DirectoryScope : IScope
    {
        [Public]
        public DirectoryScope(string directory)
        {
            this.directory = directory;
        }
        [Public]
        public string Name { get { return directory; } }

        private string directory;
    }

    public class RegistryScope : IScope
    {
        [Public]
        public RegistryScope(RegistryKey key, string subKey)
        {
            this.key    = key;
            this.subKey = subKey;
        }

        [Public]
        public RegistryKey Key { get { return key; } }
        public string Name { get { return subKey; } }

        private Microsoft.Win32.RegistryKey key;
        private string subKey;
    }

    public class RegistryStream : MemoryStream, IDisposable
    {
        [Public]
        public RegistryStream(RegistryKey key, string value, bool canWrite)
        {
            this.key      = key;
            this.value    = value;
            this.canWrite = true;

            // A missing value reads as an empty array, so the stream starts empty; a value of
            // another type fails the cast.
            byte[] content = (byte[])key.GetValue(value, new byte[0]);

            base.Write(content, 0, content.Length);

            // Loading needs a writable base stream; the caller's mode applies from here on.
            this.canWrite = canWrite;

            // Rewinds so the first read starts at the loaded bytes.
            base.Position = 0;
        }
        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (disposed) return;

                if (disposing)
                {
                    // Unsaved writes reach the registry before the key is closed; a second dispose
                    // returns early.
                    if (!flushed) Flush();

                    key.Close();
                }

                disposed = true;
            }
        }
        [Public]
        public RegistryKey Key { get { return key; } }

        [Public]
        public string Value { get { return value; } }

        [Public]
        public override bool CanWrite { get { return canWrite; } }

        [Public]
        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (this)
            {
                if (!canWrite) throw new IOException();

                // Marks memory as differing from the stored value until the next Flush.
                base.Write(buffer, offset, count); flushed = false;
            }
        } 
        [Public]
        public override void WriteByte(byte value)
        {
            lock (this)
            {
                if (!canWrite) throw new IOException();

                base.WriteByte(value); flushed = false;
            }
        }
        [Public]
        public override void Flush()
        { 
            lock (this)
            {
                if (disposed) throw new ObjectDisposedException("key");

                if (!canWrite) throw new IOException();

                // GetBuffer can be longer than Length, so only Length bytes are copied; for
                // example, 5 bytes written into a 256-byte buffer store 5 bytes.
                byte[] content = new byte[Length]; 

                Array.Copy(GetBuffer(), 0, content, 0, content.Length);

                base.Flush();

                key.SetValue(value, (byte[])content);
                
                flushed = true;
            }
        }
        private RegistryKey key;
        private string      value;

        private bool canWrite;
        /// <summary>
        /// True while memory matches the registry value; the constructor's load counts as saved.
        /// </summary>
        private bool flushed  = true;
        private bool disposed;
    }
}
