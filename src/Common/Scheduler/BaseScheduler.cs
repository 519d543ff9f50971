using System;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// A task's schedule: when it runs next and when it last ran.
    /// </summary>
    [Serializable]
    public abstract class BaseScheduler
    {
        protected BaseScheduler()
        {
            LastStart = DateTime.MinValue;
        }

        public abstract ScheduleType ScheduleType { get; }

        public int StartHour { get; set; }

        public int StartMinute { get; set; }

        /// <summary>
        /// When the task last started; DateTime.MinValue when it never ran.
        /// </summary>
        public DateTime LastStart { get; set; }

        public abstract TaskValidationStatus IsValid { get; }

        /// <summary>
        /// The first run after the given moment; DateTime.MaxValue when there is none.
        /// </summary>
        public abstract DateTime GetNextStart(DateTime after);

        /// <summary>
        /// The day at StartHour:StartMinute.
        /// </summary>
        protected DateTime At(DateTime day)
        {
            return day.Date.AddHours(StartHour).AddMinutes(StartMinute);
        }
    }
}
