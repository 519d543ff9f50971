namespace DalnoVan.Backuper
{
    /// <summary>
    /// Why a running job is cancelled.
    /// </summary>
    public enum BackuperCancelReason
    {
        SystemRequest,
        ClientClosed
    }
}
