// Stand-in for WSE 2.0's Microsoft.Web.Services2.WebServicesClientProtocol: a SOAP client protocol whose
// requests carry a WS-Security header built from RequestSoapContext (timestamp and username tokens).
using System;
using System.Net;
using System.Web.Services.Protocols;

namespace Microsoft.Web.Services2
{
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        private readonly SoapContext requestSoapContext = new SoapContext();

        /// <summary>Security settings applied to every request sent through this proxy.</summary>
        public SoapContext RequestSoapContext
        {
            get { return requestSoapContext; }
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            return new SecurityHeaderRequest(base.GetWebRequest(uri), requestSoapContext.Security);
        }
    }
}
