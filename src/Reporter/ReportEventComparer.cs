using System;
using System.Collections.Generic;

namespace DalnoVan.Reporter
{
    /// <summary>
    /// Orders reports newest first; of two with the same date, the one added later to the list
    /// comes first.
    /// </summary>
    public class ReportEventComparer : IComparer<ReportEvent>
    {
        private readonly Dictionary<ReportEvent, int> order = new Dictionary<ReportEvent, int>();

        public ReportEventComparer(ReportEvents entries)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                order[entries[i]] = i;
            }
        }

        public int Compare(ReportEvent x, ReportEvent y)
        {
            int result = DateTime.Compare(y.EventDate, x.EventDate);
            return result != 0 ? result : order[y].CompareTo(order[x]);
        }
    }
}
