using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalnoVan.Options
{
	/// <summary>
	/// Base of the options pages: reports changes made on the page through OptionsChanged.
	/// </summary>
	public class BaseOptionsForm : UserControl
	{
		public event OptionsChangedEventHandler OptionsChanged;

		protected virtual void OnOptionsChanged()
		{
			if (OptionsChanged != null)
			{
				OptionsChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Scales the page's top-level controls by the ratio of the auto-scale size of an 8.25
		/// point font to that of the page's font, as ScaledForm does for forms.
		/// </summary>
		protected void ScaleControls()
		{
			SizeF original = Form.GetAutoScaleSize(new Font(Font.Name, 8.25F));
			SizeF current = Form.GetAutoScaleSize(Font);
			float xScale = original.Width / current.Width;
			float yScale = original.Height / current.Height;
			if (xScale == 1.0F && yScale == 1.0F)
			{
				return;
			}
			foreach (Control control in Controls)
			{
				control.Scale(xScale, yScale);
			}
		}
	}
}
