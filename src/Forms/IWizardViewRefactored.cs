using DalnoVan.Views.Wizard;

namespace DalnoVan.Forms
{
    /// <summary>
    /// A step of the refactored wizard: its logic is in its presenter.
    /// </summary>
    public interface IWizardViewRefactored
    {
        IWizardPresenter Presenter { get; }
    }
}
