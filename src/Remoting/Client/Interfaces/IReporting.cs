using DalnoVan.Reporter;

namespace DalnoVan.Remoting.Client.Interfaces
{
    public delegate void ReportItemAddedHandler(ReportEvent report);

    /// <summary>
    /// The reports the service keeps, one per backup or restore run.
    /// </summary>
    public interface IReporting
    {
        ReportEvents GetItems();

        event ReportItemAddedHandler ReportItemAdded;
    }
}
