using System;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// Runs once, on RunOnceDate at StartHour:StartMinute.
    /// </summary>
    [Serializable]
    public class Once : BaseScheduler
    {
        /// <summary>
        /// A new schedule starts 15 minutes from now.
        /// </summary>
        public Once()
        {
            DateTime start = DateTime.Now.AddMinutes(15);
            RunOnceDate = start.Date;
            StartHour = start.Hour;
            StartMinute = start.Minute;
        }

        public override ScheduleType ScheduleType
        {
            get { return ScheduleType.Once; }
        }

        public DateTime RunOnceDate { get; set; }

        /// <summary>
        /// Set once the run took place.
        /// </summary>
        public bool RunOnceDone { get; set; }

        public override TaskValidationStatus IsValid
        {
            get { return !RunOnceDone && At(RunOnceDate) < DateTime.Now ? TaskValidationStatus.RunOnceInPast : TaskValidationStatus.Correct; }
        }

        public override DateTime GetNextStart(DateTime after)
        {
            DateTime run = At(RunOnceDate);
            return RunOnceDone || run <= after ? DateTime.MaxValue : run;
        }
    }
}
