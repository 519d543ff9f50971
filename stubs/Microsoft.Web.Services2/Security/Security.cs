// Stand-in for WSE 2.0's Microsoft.Web.Services2.Security.Security: the content of the WS-Security header.
using System.Collections.Generic;
using Microsoft.Web.Services2.Security.Tokens;
using Microsoft.Web.Services2.Security.Utility;

namespace Microsoft.Web.Services2.Security
{
    public class Security
    {
        public const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        public const string WsuNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        private readonly List<UsernameToken> tokens = new List<UsernameToken>();
        private readonly List<MessageSignature> elements = new List<MessageSignature>();
        private readonly Timestamp timestamp = new Timestamp();

        /// <summary>Tokens sent in the header.</summary>
        public List<UsernameToken> Tokens
        {
            get { return tokens; }
        }

        /// <summary>Signatures asked for; each names the token it is made with.</summary>
        public List<MessageSignature> Elements
        {
            get { return elements; }
        }

        public Timestamp Timestamp
        {
            get { return timestamp; }
        }
    }
}
