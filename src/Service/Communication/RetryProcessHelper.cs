using System;
using System.Net;
using System.Threading;
using DalnoVan.WebService.BAService;

namespace DalnoVan.Service.Communication
{
    /// <summary>
    /// Web service calls that are tried again when the connection fails.
    /// </summary>
    public static class RetryProcessHelper
    {
        private const int Attempts = 3;
        private const int PauseMilliseconds = 1000;

        /// <summary>
        /// Version of the web service, e.g. "4.1.0.0".
        /// </summary>
        public static string GetWebserviceVersion(BAWebService2 webService)
        {
            return Retry(delegate { return webService.GetVersion(); });
        }

        /// <summary>
        /// Runs the call up to three times while it fails with a WebException (no connection,
        /// timeout); a SOAP fault or the third WebException goes to the caller.
        /// </summary>
        private static T Retry<T>(Func<T> call)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    return call();
                }
                catch (WebException)
                {
                    if (attempt == Attempts)
                    {
                        throw;
                    }
                    Thread.Sleep(PauseMilliseconds);
                }
            }
        }
    }
}
