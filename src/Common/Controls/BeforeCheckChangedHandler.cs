/*
 * A check-state change handler that vetoes the change by setting cancel.
 */
using System.Windows.Forms;

namespace DalnoVan.Common.Controls
{
    public delegate void BeforeCheckChangedHandler(object sender, CheckState oldState, CheckState newState, ref bool cancel);
}
