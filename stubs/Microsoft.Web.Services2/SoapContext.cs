// Stand-in for WSE 2.0's Microsoft.Web.Services2.SoapContext: the per-message context of a proxy.
namespace Microsoft.Web.Services2
{
    public class SoapContext
    {
        private readonly Security.Security security = new Security.Security();

        public Security.Security Security
        {
            get { return security; }
        }
    }
}
