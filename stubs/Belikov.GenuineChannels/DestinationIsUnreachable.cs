// Stand-in for the DestinationIsUnreachable exception of the third-party Genuine Channels remoting
// library, which Bootstrap registers with the exception handler.
using System;
using System.Runtime.Serialization;

namespace Belikov.GenuineChannels.GenuineExceptions
{
    /// <summary>
    /// The remote host could not be reached.
    /// </summary>
    [Serializable]
    public class DestinationIsUnreachable : OperationException
    {
        public DestinationIsUnreachable(string message) : base(message)
        {
        }

        protected DestinationIsUnreachable(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
