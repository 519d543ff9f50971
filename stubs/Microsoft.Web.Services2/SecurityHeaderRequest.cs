// Part of the stand-in for WSE 2.0 (Microsoft.Web.Services2): wraps the HTTP request of a proxy call,
// buffers the SOAP envelope the proxy writes and adds the wsse:Security header before sending it.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Microsoft.Web.Services2.Security.Tokens;

namespace Microsoft.Web.Services2
{
    internal class SecurityHeaderRequest : WebRequest
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string PasswordTextType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText";

        private readonly WebRequest inner;
        private readonly Security.Security security;

        public SecurityHeaderRequest(WebRequest inner, Security.Security security)
        {
            this.inner = inner;
            this.security = security;
        }

        public override string Method { get { return inner.Method; } set { inner.Method = value; } }
        public override string ContentType { get { return inner.ContentType; } set { inner.ContentType = value; } }
        /// <summary>
        /// The set value is ignored here, unlike WebRequest. Send sets the length itself, from the
        /// envelope after the security header has been added.
        /// </summary>
        public override long ContentLength { get { return inner.ContentLength; } set { } }
        public override WebHeaderCollection Headers { get { return inner.Headers; } set { inner.Headers = value; } }
        public override Uri RequestUri { get { return inner.RequestUri; } }
        public override int Timeout { get { return inner.Timeout; } set { inner.Timeout = value; } }
        public override ICredentials Credentials { get { return inner.Credentials; } set { inner.Credentials = value; } }
        public override bool UseDefaultCredentials { get { return inner.UseDefaultCredentials; } set { inner.UseDefaultCredentials = value; } }
        public override bool PreAuthenticate { get { return inner.PreAuthenticate; } set { inner.PreAuthenticate = value; } }
        public override IWebProxy Proxy { get { return inner.Proxy; } set { inner.Proxy = value; } }
        public override string ConnectionGroupName { get { return inner.ConnectionGroupName; } set { inner.ConnectionGroupName = value; } }

        public override Stream GetRequestStream()
        {
            return new EnvelopeBuffer(this);
        }

        public override WebResponse GetResponse()
        {
            return inner.GetResponse();
        }

        public override void Abort()
        {
            inner.Abort();
        }

        private void Send(byte[] envelope)
        {
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            document.Load(new MemoryStream(envelope));
            AddSecurityHeader(document);

            MemoryStream output = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(output, settings))
            {
                document.Save(writer);
            }
            byte[] bytes = output.ToArray();
            inner.ContentLength = bytes.Length;
            using (Stream stream = inner.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        private void AddSecurityHeader(XmlDocument document)
        {
            XmlElement envelope = document.DocumentElement;
            XmlElement header = (XmlElement)envelope.SelectSingleNode("*[local-name()='Header' and namespace-uri()='" + SoapNamespace + "']");
            if (header == null)
            {
                header = document.CreateElement("soap", "Header", SoapNamespace);
                envelope.PrependChild(header);
            }

            XmlElement securityElement = document.CreateElement("wsse", "Security", Security.Security.WsseNamespace);
            securityElement.SetAttribute("mustUnderstand", SoapNamespace, "1");
            header.AppendChild(securityElement);

            DateTime created = DateTime.UtcNow;
            XmlElement timestamp = AddChild(securityElement, "wsu", "Timestamp", Security.Security.WsuNamespace, null);
            AddChild(timestamp, "wsu", "Created", Security.Security.WsuNamespace, XmlConvert.ToString(created, XmlDateTimeSerializationMode.Utc));
            if (security.Timestamp.TtlInSeconds > 0)
            {
                AddChild(timestamp, "wsu", "Expires", Security.Security.WsuNamespace,
                    XmlConvert.ToString(created.AddSeconds(security.Timestamp.TtlInSeconds), XmlDateTimeSerializationMode.Utc));
            }

            // The password always goes out as PasswordText, whatever the token's PasswordOption.
            // WSE would send a digest with a nonce and creation time for
            // PasswordOption.SendHashed.
            foreach (UsernameToken token in security.Tokens)
            {
                XmlElement tokenElement = AddChild(securityElement, "wsse", "UsernameToken", Security.Security.WsseNamespace, null);
                AddChild(tokenElement, "wsse", "Username", Security.Security.WsseNamespace, token.Username);
                XmlElement password = AddChild(tokenElement, "wsse", "Password", Security.Security.WsseNamespace, token.Password);
                password.SetAttribute("Type", PasswordTextType);
            }
        }

        private static XmlElement AddChild(XmlElement parent, string prefix, string name, string ns, string text)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(prefix, name, ns);
            if (text != null)
            {
                element.InnerText = text;
            }
            parent.AppendChild(element);
            return element;
        }

        /// <summary>Collects the envelope; closing it sends the request with the header added.</summary>
        private class EnvelopeBuffer : MemoryStream
        {
            private SecurityHeaderRequest request;

            public EnvelopeBuffer(SecurityHeaderRequest request)
            {
                this.request = request;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && request != null)
                {
                    SecurityHeaderRequest owner = request;
                    request = null;
                    owner.Send(ToArray());
                }
                base.Dispose(disposing);
            }
        }
    }
}
