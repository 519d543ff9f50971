/*
 * Carries the WizardState a wizard changed to; the state is set once in the constructor and can
 * only be read afterwards.
 */
using System;

namespace DalnoVan.Views.Wizard
{
    public class WizardStateChangedEventArgs : EventArgs
    {
        private readonly WizardState state;

        public WizardStateChangedEventArgs(WizardState state)
        {
            this.state = state;
        }

        public WizardState State
        {
            get { return state; }
        }
    }
}
