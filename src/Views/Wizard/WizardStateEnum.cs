namespace DalnoVan.Views.Wizard
{
    /// <summary>
    /// Whether the registration wizard is open, as the wizard reports it to UpdateRules.
    /// </summary>
    public enum WizardStateEnum
    {
        Closed,
        Opened
    }
}
