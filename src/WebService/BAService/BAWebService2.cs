/*
 * Calls the online backup web service over SOAP. Each public method sends its arguments through
 * the inherited Invoke under an operation name, then casts the first element of the returned array
 * to its declared result type. The attributes bind every method to a document/literal wrapped
 * message whose action and element namespaces are built from ServiceNamespace. GetWebResponse
 * wraps each response so that, when TrackLogsFolder is set, one line per call is appended to a log
 * before the response is handed back for parsing. Besides the endpoint address, the log folder is
 * the only state an instance holds.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace DalnoVan.WebService.BAService
{
    /// <summary>
    /// Client proxy of the online backup web service (SOAP 1.1, document/literal).
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "BAWebService2Soap", Namespace = BAWebService2.ServiceNamespace)]
    public class BAWebService2 : Microsoft.Web.Services2.WebServicesClientProtocol
    {
        /// <summary>
        /// Prefixes every SOAPAction and message namespace below; changing it changes every message
        /// sent, so it has to match the server's namespace.
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        public BAWebService2(string url)
        {
            // Url is the endpoint that every Invoke posts to.
            this.Url = url;
        }

        /// <summary>Where each server response is noted; null for none.</summary>
        public string TrackLogsFolder { get; set; }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            // Logging happens only after the base call has returned a response.
            WebResponse response = base.GetWebResponse(request);
            if (!string.IsNullOrEmpty(TrackLogsFolder))
            {
                // A response that is not HTTP is logged with an empty status.
                HttpWebResponse http = response as HttpWebResponse;
                // CreateDirectory does nothing when the folder already exists, so running it on
                // every call is harmless.
                Directory.CreateDirectory(TrackLogsFolder);
                // Each line holds the current time in the universal sortable pattern, the
                // request's SOAPAction header, the status code and the content length; the length
                // is -1 when the server sends none.
                File.AppendAllText(Path.Combine(TrackLogsFolder, "ServerResponses.log"), string.Format("{0:u} {1} {2} {3}\r\n",
                    DateTime.Now, request.Headers["SOAPAction"], http == null ? string.Empty : http.StatusCode.ToString(), response.ContentLength));
            }
            return response;
        }

        /// <summary>
        /// The action and the Invoke name come from the string literals, not from the method name,
        /// so renaming the C# method alone leaves the message unchanged.
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CheckServer", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool CheckServer(string clientVersion)
        {
            // The wrapped response carries one result element, read as results[0]; a reply of
            // another type makes the cast throw InvalidCastException.
            object[] results = this.Invoke("CheckServer", new object[] { clientVersion });
            return (bool)results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "GetVersion", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetVersion()
        {
            // An empty argument array matches the operation's lack of parameters.
            object[] results = this.Invoke("GetVersion", new object[0]);
            return (string)results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "GetAccountInfo", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public AccountInfo GetAccountInfo(string userName)
        {
            object[] results = this.Invoke("GetAccountInfo", new object[] { userName });
            return (AccountInfo)results[0];
        }

        /// <summary>
        /// Overloads cannot share one message name, so this overload is sent as GetAccountInfo1
        /// with its own request, response and result element names, while the string overload keeps
        /// GetAccountInfo.
        /// </summary>
        [WebMethod(MessageName = "GetAccountInfo1")]
        [SoapDocumentMethod(ServiceNamespace + "GetAccountInfo1", RequestElementName = "GetAccountInfo1", RequestNamespace = ServiceNamespace, ResponseElementName = "GetAccountInfo1Response", ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("GetAccountInfo1Result")]
        public AccountInfo GetAccountInfo(bool checkEncryptionKey)
        {
            // Only the flag is sent; unlike the other overload, no user name goes with it.
            object[] results = this.Invoke("GetAccountInfo1", new object[] { checkEncryptionKey });
            return (AccountInfo)results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "AddComputer", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int AddComputer(string computerName)
        {
            // The server's integer reply is returned unchanged.
            object[] results = this.Invoke("AddComputer", new object[] { computerName });
            return (int)results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "ChangeDefaultLaungage", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ChangeDefaultLaungage(ClientLanguageType language)
        {
            // Void operations ignore the returned array; a SOAP fault is raised from Invoke as an
            // exception to the caller.
            this.Invoke("ChangeDefaultLaungage", new object[] { language });
        }

        [SoapDocumentMethod(ServiceNamespace + "ChangePassword", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void ChangePassword(string newPassword)
        {
            this.Invoke("ChangePassword", new object[] { newPassword });
        }

        [SoapDocumentMethod(ServiceNamespace + "StoreEncryptionKey", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void StoreEncryptionKey(string keyHash)
        {
            this.Invoke("StoreEncryptionKey", new object[] { keyHash });
        }

        [SoapDocumentMethod(ServiceNamespace + "StoreEncryptionKeyReminder", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void StoreEncryptionKeyReminder(string reminder)
        {
            this.Invoke("StoreEncryptionKeyReminder", new object[] { reminder });
        }

        [SoapDocumentMethod(ServiceNamespace + "VerifyEncryptionKey", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public DigiNotarKeyVerification VerifyEncryptionKey(string keyHash)
        {
            // The server's verification object is returned as cast from results[0].
            object[] results = this.Invoke("VerifyEncryptionKey", new object[] { keyHash });
            return (DigiNotarKeyVerification)results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "GetFolderObject", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RemoteMap GetFolderObject(string folderPath, string computerName)
        {
            // DeleteFolder takes back the same RemoteMap type this returns, together with the
            // computer name.
            object[] results = this.Invoke("GetFolderObject", new object[] { folderPath, computerName });
            return (RemoteMap)results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "DeleteFolder", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteFolder(RemoteMap folder, string computerName)
        {
            this.Invoke("DeleteFolder", new object[] { folder, computerName });
        }

        [SoapDocumentMethod(ServiceNamespace + "RetentionDeleteComputer", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void RetentionDeleteComputer(string computerName, DeleteCriteria criteria)
        {
            // Sends the computer name and the criteria object together in one message.
            this.Invoke("RetentionDeleteComputer", new object[] { computerName, criteria });
        }

        [SoapDocumentMethod(ServiceNamespace + "DeleteVersionEx", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteVersionEx(FileVersion version, bool deleteFileWithLastVersion)
        {
            // The flag is passed through unchanged, next to the version it applies to.
            this.Invoke("DeleteVersionEx", new object[] { version, deleteFileWithLastVersion });
        }

        [SoapDocumentMethod(ServiceNamespace + "DeleteExchangeStoreVersion", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteExchangeStoreVersion(FileVersion version)
        {
            this.Invoke("DeleteExchangeStoreVersion", new object[] { version });
        }

        [SoapDocumentMethod(ServiceNamespace + "StartFolderSizeCalculation", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void StartFolderSizeCalculation(string folderPath, string computerName)
        {
            // The three size-calculation calls share only the computer name; only this start call
            // names a folder.
            this.Invoke("StartFolderSizeCalculation", new object[] { folderPath, computerName });
        }

        [SoapDocumentMethod(ServiceNamespace + "StopFolderSizeCalculation", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void StopFolderSizeCalculation(string computerName)
        {
            this.Invoke("StopFolderSizeCalculation", new object[] { computerName });
        }

        [SoapDocumentMethod(ServiceNamespace + "GetFolderSizeCalculationResult", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public FolderSizeCalculationResult GetFolderSizeCalculationResult(string computerName)
        {
            // Reads the result object for the given computer name from the single result element.
            object[] results = this.Invoke("GetFolderSizeCalculationResult", new object[] { computerName });
            return (FolderSizeCalculationResult)results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "GetComputers", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetComputers()
        {
            object[] results = this.Invoke("GetComputers", new object[0]);
            return (string[])results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "GetFolders", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetFolders(string folderPath, string computerName)
        {
            // Folder names come back as a plain string array; the files of a folder come from
            // GetFiles.
            object[] results = this.Invoke("GetFolders", new object[] { folderPath, computerName });
            return (string[])results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "GetFiles", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RemoteFile[] GetFiles(string folderPath, string computerName)
        {
            object[] results = this.Invoke("GetFiles", new object[] { folderPath, computerName });
            return (RemoteFile[])results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "GetFileVersionData", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public byte[] GetFileVersionData(FileVersion version)
        {
            // The version's content arrives as one byte array, so the whole of it is held in
            // memory at once.
            object[] results = this.Invoke("GetFileVersionData", new object[] { version });
            return (byte[])results[0];
        }

        [SoapDocumentMethod(ServiceNamespace + "SetRetention", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetRetention(string fullName, int retentionValue)
        {
            // The retention value is sent as an integer next to the full name it applies to.
            this.Invoke("SetRetention", new object[] { fullName, retentionValue });
        }
    }
}
