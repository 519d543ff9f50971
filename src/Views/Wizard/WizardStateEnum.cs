namespace DalnoVan.Views.Wizard
{
    /// <summary>
    /// Whether the registration wizard is open, as UpdateRules records it.
    /// </summary>
    public enum WizardStateEnum
    {
        Closed,
        Opened
    }
}
