using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace Aladdin.CAPI.SCard.Applets.Tests
{
    // A card the test makes: answers the commands in order with the hex answers it is given and
    // keeps the commands it was sent.
    class FakeCard : IReaderSession
    {
        readonly Queue<string> answers;
        public readonly List<string> Commands = new List<string>();
        bool locked;

        public FakeCard(params string[] answers) { this.answers = new Queue<string>(answers); }

        public IReader Reader { get; set; }
        public void Lock() { locked = true; }
        public void Unlock() { locked = false; }
        public bool IsLocked() { return locked; }
        public byte[] SendControl(int code, byte[] data, int max) { throw new NotSupportedException(); }
        public byte[] SendCommand(byte[] data, int max)
        {
            Commands.Add(new SoapHexBinary(data).ToString());
            return SoapHexBinary.Parse(answers.Dequeue()).Value;
        }
    }
}
