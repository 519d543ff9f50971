namespace DalnoVan.Known.Objects
{
    /// <summary>
    /// How grave a logged event is.
    /// </summary>
    public enum Severity
    {
        Information,
        Warning,
        Error
    }
}
