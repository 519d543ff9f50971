/*
 * Singleton that holds the web service connection settings and the BAWebService2 proxy built from
 * them. InitCommunicationService replaces the settings and drops the proxy, so the next Service
 * read builds a new one. RefreshService can rebuild it on demand and then checks the server with
 * the client's assembly version. Both lock the single instance, so they always share one proxy.
 */
using System;
using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.WebService.BAService;
using Microsoft.Web.Services2.Security;
using Microsoft.Web.Services2.Security.Tokens;

namespace DalnoVan.Service.Communication
{
    /// <summary>
    /// Holds the client's connection to the online backup web service: the proxy, signed in with the
    /// account of the settings, and what it needs to be made anew.
    /// </summary>
    public class CommunicationService
    {
        private static readonly CommunicationService instance = new CommunicationService();

        private string userName;
        private string password;
        private int timeout;
        private string url;
        private string trackLogsFolder;
        private bool trackServerResponse;
        private BAWebService2 service;

        public static CommunicationService Instance
        {
            get { return instance; }
        }

        /// <summary>The web service proxy; made on first use from the values of InitCommunicationService.</summary>
        public static BAWebService2 Service
        {
            get
            {
                lock (instance)
                {
                    if (instance.service == null)
                    {
                        instance.service = instance.CreateService();
                    }
                    return instance.service;
                }
            }
        }

        public static void InitCommunicationService(string userName, string password, int timeout, string url,
            string trackLogsFolder, bool trackServerResponse)
        {
            lock (instance)
            {
                instance.userName = userName;
                instance.password = password;
                instance.timeout = timeout;
                instance.url = url;
                instance.trackLogsFolder = trackLogsFolder;
                instance.trackServerResponse = trackServerResponse;
                // The proxy is only cleared, not rebuilt. Callers still holding the old proxy keep
                // using the old credentials.
                instance.service = null;
            }
        }

        /// <summary>
        /// Makes the proxy anew when asked to (or when there is none) and checks that the server answers.
        /// </summary>
        public bool RefreshService(bool recreate)
        {
            try
            {
                BAWebService2 current;
                lock (this)
                {
                    if (recreate || service == null)
                    {
                        service = CreateService();
                    }
                    current = service;
                }
                // CheckServer runs outside the lock, so a slow server does not block callers of
                // Service. Any exception, including one from CreateService, is logged with the url
                // and gives false.
                return current.CheckServer(typeof(CommunicationService).Assembly.GetName().Version.ToString());
            }
            catch (Exception ex)
            {
                DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(
                    DiagnosticLevel.Error, new object[] { url }, "RefreshService failed", ex.Message);
                return false;
            }
        }

        private BAWebService2 CreateService()
        {
            BAWebService2 result = new BAWebService2(url);
            result.Timeout = timeout;
            result.RequestSoapContext.Security.Timestamp.TtlInSeconds = -1;
            // With no user name the proxy goes out with neither token nor signature.
            if (!string.IsNullOrEmpty(userName))
            {
                // The password is carried in the token as plain text, and the message is signed
                // with that token.
                UsernameToken token = new UsernameToken(userName, password, PasswordOption.SendPlainText);
                result.RequestSoapContext.Security.Tokens.Add(token);
                result.RequestSoapContext.Security.Elements.Add(new MessageSignature(token));
            }
            result.TrackLogsFolder = trackServerResponse ? trackLogsFolder : null;
            return result;
        }
    }
}
