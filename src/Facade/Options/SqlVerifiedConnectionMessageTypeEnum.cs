/*
 * The outcomes of a connection check, by which SqlVerifiedConnectionMessage picks its text and
 * colour.
 */
namespace DalnoVan.Facade.Options
{
    public enum SqlVerifiedConnectionMessageTypeEnum
    {
        Successful,
        Unsuccessful
    }
}
