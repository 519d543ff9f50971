namespace DalnoVan.Views.Wizard
{
    /// <summary>
    /// Where the active step lies in the wizard.
    /// </summary>
    public enum WizardState
    {
        FirstStep,
        InProgress,
        LastStep
    }
}
