// Stand-in for the online backup web service: answers the SOAP 1.1 document/literal requests of
// /DalnoVanServices/BAWebService.asmx on 127.0.0.1. The operations and their messages are read from the
// client proxy BAWebService2; each call is checked against the WS-Security user name and password.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using DalnoVan.WebService.BAService;

namespace BAWebService
{
    public class SoapServer
    {
        public const string ServicePath = "/DalnoVanServices/BAWebService.asmx";
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        private readonly HttpListener listener = new HttpListener();
        private readonly DataStore store;
        private readonly Dictionary<string, Operation> operations = new Dictionary<string, Operation>();
        private readonly int port;

        public SoapServer(int port, DataStore store)
        {
            this.port = port;
            this.store = store;
            foreach (MethodInfo method in typeof(BAWebService2).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                SoapDocumentMethodAttribute soap = (SoapDocumentMethodAttribute)Attribute.GetCustomAttribute(method, typeof(SoapDocumentMethodAttribute));
                if (soap != null)
                {
                    Operation operation = new Operation(method, soap);
                    operations.Add(operation.RequestElement, operation);
                }
            }
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/DalnoVanServices/");
        }

        public string ServiceUrl
        {
            get { return "http://127.0.0.1:" + port + ServicePath; }
        }

        public void Start()
        {
            listener.Start();
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                if (string.Equals(context.Request.Url.AbsolutePath, FileReceiver.Path, StringComparison.OrdinalIgnoreCase) && context.Request.HttpMethod == "POST")
                {
                    new FileReceiver(store).Receive(context);
                    return;
                }
                if (!string.Equals(context.Request.Url.AbsolutePath, ServicePath, StringComparison.OrdinalIgnoreCase) || context.Request.HttpMethod != "POST")
                {
                    response.StatusCode = 404;
                    return;
                }
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                string body;
                try
                {
                    body = Answer(request);
                }
                catch (Exception ex)
                {
                    Exception cause = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                    body = Fault(cause is SoapFault ? "soap:Client" : "soap:Server", cause.Message);
                    response.StatusCode = 500;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                response.ContentType = "text/xml; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        private string Answer(XmlDocument request)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("soap", SoapNamespace);
            ns.AddNamespace("wsse", WsseNamespace);
            XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);
            Operation operation;
            if (call == null || call.NamespaceURI != BAWebService2.ServiceNamespace || !operations.TryGetValue(call.LocalName, out operation))
            {
                throw new SoapFault("Unknown operation");
            }
            XmlNode token = request.SelectSingleNode("/soap:Envelope/soap:Header/wsse:Security/wsse:UsernameToken", ns);
            // The version is asked for before sign-in (RegistrationWizardModel.WebServiceVersion).
            bool anonymous = call.LocalName == "GetVersion";
            if (token == null && !anonymous)
            {
                throw new SoapFault("BAWS015001: No user name token in the request");
            }

            object[] arguments = (object[])operation.Request.Deserialize(new XmlNodeReader(call));
            object result;
            lock (store)
            {
                XElement account = token == null ? null : store.Authenticate(token.SelectSingleNode("wsse:Username", ns).InnerText, PasswordOf(token, ns));
                WebMethods methods = new WebMethods(store, account);
                MethodInfo implementation = typeof(WebMethods).GetMethod(operation.Method.Name, operation.ParameterTypes);
                result = implementation.Invoke(methods, arguments);
            }

            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("soap", "Envelope", SoapNamespace);
                writer.WriteStartElement("soap", "Body", SoapNamespace);
                operation.Response.Serialize(writer, operation.Method.ReturnType == typeof(void) ? new object[0] : new object[] { result });
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + text;
        }

        private static string PasswordOf(XmlNode token, XmlNamespaceManager ns)
        {
            XmlNode password = token.SelectSingleNode("wsse:Password", ns);
            return password == null ? null : password.InnerText;
        }

        private static string Fault(string code, string message)
        {
            XNamespace soap = SoapNamespace;
            XElement envelope = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", SoapNamespace),
                new XElement(soap + "Body",
                    new XElement(soap + "Fault",
                        new XElement("faultcode", code),
                        new XElement("faultstring", message),
                        new XElement("detail"))));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + envelope.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>One web method: its request and response messages as the proxy defines them.</summary>
        private class Operation
        {
            public readonly MethodInfo Method;
            public readonly string RequestElement;
            public readonly Type[] ParameterTypes;
            public readonly XmlSerializer Request;
            public readonly XmlSerializer Response;

            public Operation(MethodInfo method, SoapDocumentMethodAttribute soap)
            {
                Method = method;
                RequestElement = string.IsNullOrEmpty(soap.RequestElementName) ? method.Name : soap.RequestElementName;
                string responseElement = string.IsNullOrEmpty(soap.ResponseElementName) ? RequestElement + "Response" : soap.ResponseElementName;

                ParameterInfo[] parameters = method.GetParameters();
                ParameterTypes = new Type[parameters.Length];
                List<XmlReflectionMember> requestMembers = new List<XmlReflectionMember>();
                for (int i = 0; i < parameters.Length; i++)
                {
                    ParameterTypes[i] = parameters[i].ParameterType;
                    requestMembers.Add(new XmlReflectionMember { MemberName = parameters[i].Name, MemberType = parameters[i].ParameterType });
                }

                List<XmlReflectionMember> responseMembers = new List<XmlReflectionMember>();
                if (method.ReturnType != typeof(void))
                {
                    XmlElementAttribute name = (XmlElementAttribute)Attribute.GetCustomAttribute(method.ReturnParameter, typeof(XmlElementAttribute));
                    responseMembers.Add(new XmlReflectionMember
                    {
                        MemberName = name != null ? name.ElementName : RequestElement + "Result",
                        MemberType = method.ReturnType
                    });
                }

                XmlReflectionImporter importer = new XmlReflectionImporter();
                XmlSerializer[] serializers = XmlSerializer.FromMappings(new XmlMapping[]
                {
                    importer.ImportMembersMapping(RequestElement, soap.RequestNamespace, requestMembers.ToArray(), true),
                    importer.ImportMembersMapping(responseElement, soap.ResponseNamespace, responseMembers.ToArray(), true)
                });
                Request = serializers[0];
                Response = serializers[1];
            }
        }
    }
}
