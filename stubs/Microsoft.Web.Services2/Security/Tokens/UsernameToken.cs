// Stand-in for WSE 2.0's Microsoft.Web.Services2.Security.Tokens.UsernameToken: a user name and
// password sent in the WS-Security header.
namespace Microsoft.Web.Services2.Security.Tokens
{
    public class UsernameToken
    {
        private readonly string username;
        private readonly string password;
        /// <summary>
        /// Only stored; unlike WSE, no nonce, creation time or password digest is made.
        /// </summary>
        private readonly PasswordOption passwordOption;

        public UsernameToken(string username, string password, PasswordOption passwordOption)
        {
            this.username = username;
            this.password = password;
            this.passwordOption = passwordOption;
        }

        public string Username
        {
            get { return username; }
        }

        public string Password
        {
            get { return password; }
        }

        public PasswordOption PasswordOption
        {
            get { return passwordOption; }
        }
    }
}
