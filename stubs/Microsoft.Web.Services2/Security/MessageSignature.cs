// Stand-in for WSE 2.0's Microsoft.Web.Services2.Security.MessageSignature: asks that a message be
// signed with a token. The stand-in sends the token itself and computes no signature.
using Microsoft.Web.Services2.Security.Tokens;

namespace Microsoft.Web.Services2.Security
{
    public class MessageSignature
    {
        private readonly UsernameToken token;

        public MessageSignature(UsernameToken token)
        {
            this.token = token;
        }

        public UsernameToken SecurityToken
        {
            get { return token; }
        }
    }
}
