/*
 * Declares the handler signature for events carrying a WizardInfoMessageEventArgs.
 */
namespace DalnoVan.Views.Wizard
{
    public delegate void WizardInfoMessageEventHandler(object sender, WizardInfoMessageEventArgs e);
}
