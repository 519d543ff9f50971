namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// Result of checking a schedule's settings.
    /// </summary>
    public enum TaskValidationStatus
    {
        Correct,
        NoTimeSelected,
        RunOnceInPast,
        NoWeeklyDaySelected,
        NoMonthlySelected,
        NoMonthlyWeekSelected
    }
}
