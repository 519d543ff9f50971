// Stand-in for the online backup web service: a refused call, answered as a SOAP fault (soap:Client).
using System;

namespace BAWebService
{
    public class SoapFault : Exception
    {
        public SoapFault(string message)
            : base(message)
        {
        }
    }
}
