using System;
using System.Collections.Generic;

namespace DalnoVan.Reporter
{
    /// <summary>
    /// The kept reports.
    /// </summary>
    [Serializable]
    public class ReportEvents : List<ReportEvent>
    {
    }
}
