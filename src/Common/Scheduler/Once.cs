using System;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// Runs once, on RunOnceDate at StartHour:StartMinute.
    /// </summary>
    [Serializable]
    public class Once : BaseScheduler
    {
        public Once()
        {
            RunOnceDate = DateTime.Today;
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
