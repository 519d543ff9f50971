namespace DalnoVan.Forms
{
    /// <summary>
    /// A view that does background work when the application is idle and it is the active view.
    /// </summary>
    public interface IViewIdle
    {
        void DoIdle();
    }
}
