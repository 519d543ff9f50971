namespace DalnoVan.Entities.Progress
{
    /// <summary>
    /// A step of a job that is not the transfer of one file; None while a file is transferred.
    /// </summary>
    public enum SharedAction
    {
        None,
        Start,
        UploadingBatchFile,
        DownloadingBatchFile,
        MapNetworkSource,
        UnmapNetworkSource,
        PreScriptRunning,
        PostScriptRunning,
        RepatchingResource,
        ShadowCopy,
        UnzippingFile,
        VssServiceStart,
        VssSnapshotCreate,
        VssSnapshotDelete
    }
}
