// Stand-in for the OperationException of the third-party Genuine Channels remoting library, which
// Bootstrap registers with the exception handler. The client itself uses .NET Remoting.
using System;
using System.Runtime.Serialization;

namespace Belikov.GenuineChannels
{
    /// <summary>
    /// A failed remoting operation.
    /// </summary>
    [Serializable]
    public class OperationException : Exception
    {
        public OperationException(string message) : base(message)
        {
        }

        protected OperationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
