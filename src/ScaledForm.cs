using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace DalnoVan
{
    public class ScaledForm:Form
    {
        public ScaledForm()
        {
            this.Load += new EventHandler(ScaledForm_Load); 
        }

        void ScaledForm_Load(object sender, System.EventArgs e)
        {
            MakeScale();
        }

        /// <summary>
        /// Application.Exit raises FormClosing alone on .NET Framework; Mono's raises the obsolete
        /// Closing event too (holding the lock of Application.OpenForms), where a handler that
        /// cancels the close would stop the exit. There, as on .NET Framework, Closing is not raised.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!Monitor.IsEntered(Application.OpenForms))
                base.OnClosing(e);
        }

        public void MakeScale()
        {
            // Ratio of the auto-scale size at 8.25 points to that of the form's font: 6 wide
            // versus 12 wide gives xScale 0.5.
            float orgSize = 8.25F;
            Font bigFont = new Font(Font.Name, orgSize);
            SizeF currentAutoScale = Form.GetAutoScaleSize(bigFont);
            SizeF desiredAutoscale = Form.GetAutoScaleSize(Font);

            float xScale = currentAutoScale.Width / desiredAutoscale.Width;
            float yScale = currentAutoScale.Height / desiredAutoscale.Height;
            foreach (Control ctl in this.Controls)
            {
                // Only top-level controls are scaled here; skipped when both ratios are exactly 1.
                if ((xScale != 1.0F) || (yScale != 1.0F))
                    ctl.Scale(xScale, yScale);
            }
        }
    }
}
