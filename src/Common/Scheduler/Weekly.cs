/*
 * Finds the next weekly run by trying the date of after and the following seven days through At,
 * taking the first later than after whose weekday is in StartDays.
 */
using System;
using System.Collections.Generic;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// Runs on the StartDays of each week (1 = Monday ... 7 = Sunday) at StartHour:StartMinute.
    /// </summary>
    [Serializable]
    public class Weekly : BaseScheduler
    {
        public Weekly()
        {
            StartDays = new List<int> { 1, 2, 3, 4, 5, 6, 7 };
        }

        public override ScheduleType ScheduleType
        {
            get { return ScheduleType.Weekly; }
        }

        public List<int> StartDays { get; set; }

        public override TaskValidationStatus IsValid
        {
            get { return StartDays.Count == 0 ? TaskValidationStatus.NoWeeklyDaySelected : TaskValidationStatus.Correct; }
        }

        public override DateTime GetNextStart(DateTime after)
        {
            // Eight days, so the same weekday a week on is reached when today's time has passed.
            for (int i = 0; i <= 7; i++)
            {
                DateTime run = At(after.AddDays(i));
                // Renumbers Sunday from 0 to 7 to match the 1 to 7 numbering.
                int day = run.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)run.DayOfWeek;
                if (run > after && StartDays.Contains(day))
                {
                    return run;
                }
            }
            return DateTime.MaxValue;
        }
    }
}
