using System.Windows.Forms;

namespace DalnoVan.Views.Wizard
{
    /// <summary>
    /// The form around the registration wizard's steps: title, Back, Next/Finish and Cancel.
    /// </summary>
    public interface IWizardMainView
    {
        WizardMainViewPresenter Presenter { set; }

        /// <summary>Ends the form's ShowDialog with the result, unless it is None.</summary>
        void SetDialogResult(DialogResult result);

        /// <summary>Title of the active step.</summary>
        string InfoMessage { set; }

        /// <summary>Back works after the first step; Next becomes Finish on the last.</summary>
        void UpdateNavigation(WizardState state);
    }
}
