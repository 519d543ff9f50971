/*
 * Declares the handler signature for events carrying a WizardStateChangedEventArgs.
 */
namespace DalnoVan.Views.Wizard
{
    public delegate void WizardStateChangedEventHandler(object sender, WizardStateChangedEventArgs e);
}
