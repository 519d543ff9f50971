/*
 * Finds the earliest next run among MultiTimes: each time is put on the date of after, moved to
 * the next day when not later than after, and the smallest result wins.
 */
using System;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// Runs every day at each of the MultiTimes.
    /// </summary>
    [Serializable]
    public class MultipleDaily : BaseScheduler
    {
        public MultipleDaily()
        {
            MultiTimes = new TimeList();
        }

        public override ScheduleType ScheduleType
        {
            get { return ScheduleType.MultipleDaily; }
        }

        public TimeList MultiTimes { get; set; }

        public override TaskValidationStatus IsValid
        {
            get { return MultiTimes.Count == 0 ? TaskValidationStatus.NoTimeSelected : TaskValidationStatus.Correct; }
        }

        public override DateTime GetNextStart(DateTime after)
        {
            // An empty list returns MaxValue.
            DateTime next = DateTime.MaxValue;
            foreach (Time time in MultiTimes)
            {
                DateTime run = after.Date.AddHours(time.Hour).AddMinutes(time.Minute);
                // <= means a run exactly at after moves to tomorrow; e.g. after 19:00 with 09:00
                // and 18:00 gives 09:00 tomorrow.
                if (run <= after)
                {
                    run = run.AddDays(1);
                }
                if (run < next)
                {
                    next = run;
                }
            }
            return next;
        }
    }
}
