/*
 * A check box that works out its next state on click, offers the old and proposed states to
 * BeforeCheckChanged so a handler can veto the change, and only then applies it. The base click
 * then runs with AutoCheck off so it cannot advance the state a second time.
 */
using System.Windows.Forms;

namespace DalnoVan.Common.Controls
{
    public class BACheckBox : CheckBox
    {
        public BACheckBox()
        {

        }

        private BeforeCheckChangedHandler beforeCheckChanged;
        public event BeforeCheckChangedHandler BeforeCheckChanged
        {
            add
            {
                beforeCheckChanged += value;
            }
            remove
            {
                beforeCheckChanged -= value;
            }
        }

        protected override void OnClick(System.EventArgs e)
        {
            ProcessCheckState();
            // Base OnClick toggles the state itself when AutoCheck is on. Switching it off for
            // that call keeps the Click event but leaves the state set above in place, and the
            // saved setting is then restored.
            bool tempAutoCheck = AutoCheck;
            AutoCheck = false;
            base.OnClick( e );
            AutoCheck = tempAutoCheck;
        }

        protected virtual void ProcessCheckState()
        {
            CheckState currentValue = CheckState.Unchecked;
            // Order of states: Unchecked goes to Checked, Checked goes to Indeterminate when
            // ThreeState is set and to Unchecked otherwise, and Indeterminate goes to Unchecked.
            switch( CheckState )
            {
                case CheckState.Unchecked:
                    currentValue = CheckState.Checked;
                    break;

                case CheckState.Checked:
                    if( ThreeState )
                        currentValue = CheckState.Indeterminate;
                    else
                        currentValue = CheckState.Unchecked;
                    break;

                default:
                    currentValue = CheckState.Unchecked;
                    break;
            }

            // A handler sets cancel to true to keep the current state.
            bool cancel = false;
            if( beforeCheckChanged != null )
                beforeCheckChanged( this, CheckState, currentValue, ref cancel );
            if( !cancel )
                CheckState = currentValue;

        }
    }
}
