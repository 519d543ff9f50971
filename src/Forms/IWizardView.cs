namespace DalnoVan.Forms
{
    /// <summary>
    /// A wizard step; Enter moves to the next step unless the focus is already on Next.
    /// </summary>
    public interface IWizardView
    {
        void NextView();
        bool IsFocusOnNext();
    }
}
