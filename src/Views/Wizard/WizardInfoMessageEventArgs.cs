/*
 * Event data holding one message string, which is set once in the constructor and is read-only
 * afterwards.
 */
using System;

namespace DalnoVan.Views.Wizard
{
	public class WizardInfoMessageEventArgs : System.EventArgs
	{
		#region properties
		private string message;
		public string Message
		{
			get { return message; }
		} 
		#endregion

		public WizardInfoMessageEventArgs(string message)
		{
			this.message = message;
		}
	}
}
