using System;
using System.Collections.Generic;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// The times of day of a MultipleDaily schedule.
    /// </summary>
    [Serializable]
    public class TimeList : List<Time>
    {
        public TimeList()
        {
        }

        private TimeList(IEnumerable<Time> times) : base(times)
        {
        }

        /// <summary>
        /// A new list with the same times.
        /// </summary>
        public TimeList Clone()
        {
            return new TimeList(this);
        }
    }
}
