// Stand-in for WSE 2.0's Microsoft.Web.Services2.Security.Utility.Timestamp: the wsu:Timestamp of a message.
namespace Microsoft.Web.Services2.Security.Utility
{
    public class Timestamp
    {
        private int ttlInSeconds = 300;

        /// <summary>Lifetime of a message; zero or less means it never expires (no Expires element).</summary>
        public int TtlInSeconds
        {
            get { return ttlInSeconds; }
            set { ttlInSeconds = value; }
        }
    }
}
