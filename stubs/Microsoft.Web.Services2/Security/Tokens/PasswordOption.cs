// Stand-in for WSE 2.0's Microsoft.Web.Services2.Security.Tokens.PasswordOption.
namespace Microsoft.Web.Services2.Security.Tokens
{
    public enum PasswordOption
    {
        SendPlainText
    }
}
