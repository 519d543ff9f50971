/*
 * Builds one splash window, sets its title, logo, icon and an initialization message, and places
 * it 10 pixels in from the bottom-right corner of the primary screen's working area. ShowSplash
 * and HideSplash show and hide that same instance without disposing it.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DalnoVan.Resources;
using DalnoVan.Facade.Dialogs;

namespace DalnoVan.Facade
{
	public class SplashFormProviderService
	{
		#region Attributes
		private frmInitDisplay splashForm;
		#endregion

		#region Methods
        public SplashFormProviderService()
		{
            splashForm = new frmInitDisplay();
			
			splashForm.Text = BAResources.Instance.Title;
            splashForm.StartPosition = FormStartPosition.Manual;
            splashForm.picBackImage.Image = BAResources.Instance.Get40pxLogo();
            splashForm.Icon = BAResources.Instance.GetTrayIcon("App.ico");
            // With a 1024-pixel-wide working area and a 300-pixel-wide form, the left edge lands
            // at 1024 - 300 - 10 = 714.
            splashForm.Location = new System.Drawing.Point(Screen.PrimaryScreen.WorkingArea.Width - splashForm.Width - 10, Screen.PrimaryScreen.WorkingArea.Height - splashForm.Height - 10);
            splashForm.txtDisplayInfo.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("INITILIZE_APPLICATION");
		}

		public void ShowSplash()
		{
            splashForm.Show();
		}

		public void HideSplash()
		{
            splashForm.Hide();
		}
		#endregion
	}
}
