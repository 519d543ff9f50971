/*
 * Numeric up-down box that rewrites its text from Value once validated, so the shown number
 * matches the stored one after typing.
 */
using System.Windows.Forms;
using System;

namespace DalnoVan.Common.Controls
{
    public class BANumericUpDown : NumericUpDown
    {
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            UpdateEditText();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
        }
    }
}
