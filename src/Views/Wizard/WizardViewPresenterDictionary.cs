using System.Collections;

namespace DalnoVan.Views.Wizard
{
    /// <summary>
    /// The presenters of the wizard's steps by view name.
    /// </summary>
    public class WizardViewPresenterDictionary : DictionaryBase
    {
        public IWizardPresenter this[string viewName]
        {
            get { return (IWizardPresenter)Dictionary[viewName]; }
            set { Dictionary[viewName] = value; }
        }

        public bool Contains(string viewName)
        {
            return Dictionary.Contains(viewName);
        }
    }
}
