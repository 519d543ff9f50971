namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// How often a task runs. Daily is the name the lists show for MultipleDaily.
    /// </summary>
    public enum ScheduleType
    {
        Once,
        Weekly,
        Monthly,
        MultipleDaily,
        Daily = MultipleDaily
    }
}
