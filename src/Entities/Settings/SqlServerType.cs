namespace DalnoVan.Entities.Settings
{
    /// <summary>
    /// NotSet until the instance is found in this machine's registry.
    /// </summary>
    public enum SqlServerType
    {
        NotSet,
        SqlServer
    }
}
