namespace DalnoVan.Common.Aero.Interop
{
    /// <summary>
    /// State of the progress shown on the taskbar button (the TBPFLAG values).
    /// </summary>
    public enum ThumbnailProgressState
    {
        NoProgress = 0,
        Normal = 2
    }
}
