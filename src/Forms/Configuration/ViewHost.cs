namespace DalnoVan.Forms.Configuration
{
    /// <summary>
    /// The form that shows a view.
    /// </summary>
    internal enum ViewHost
    {
        Main,
        Wizard,
        RefactoredWizard
    }
}
