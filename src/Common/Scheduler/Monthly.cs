/*
 * Computes the next monthly run: for the month of the given time and the month after, it finds the
 * first StartDay of the month, moves StartWeek weeks on, passes that date through At and returns
 * the first result later than after.
 */
using System;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// Runs each month on one weekday of one week: StartWeek 0 to 3 (first to fourth), StartDay 0
    /// to 6 (Sunday to Saturday), at StartHour:StartMinute.
    /// </summary>
    [Serializable]
    public class Monthly : BaseScheduler
    {
        public override ScheduleType ScheduleType
        {
            get { return ScheduleType.Monthly; }
        }

        public int StartWeek { get; set; }

        public int StartDay { get; set; }

        public override TaskValidationStatus IsValid
        {
            get
            {
                if (StartWeek < 0 || StartWeek > 3)
                {
                    return TaskValidationStatus.NoMonthlyWeekSelected;
                }
                return StartDay < 0 || StartDay > 6 ? TaskValidationStatus.NoMonthlySelected : TaskValidationStatus.Correct;
            }
        }

        public override DateTime GetNextStart(DateTime after)
        {
            DateTime month = new DateTime(after.Year, after.Month, 1);
            for (int i = 0; i < 2; i++, month = month.AddMonths(1))
            {
                // Days from the 1st to the first StartDay; e.g. a month starting on Wednesday (3)
                // with StartDay 1 gives (1 - 3 + 7) % 7 = 5, the 6th, and StartWeek 2 makes it the
                // 20th.
                int offset = (StartDay - (int)month.DayOfWeek + 7) % 7;
                DateTime run = At(month.AddDays(offset + 7 * StartWeek));
                if (run > after)
                {
                    return run;
                }
            }
            return DateTime.MaxValue;
        }
    }
}
