using System;

namespace DalnoVan.Options
{
	/// <summary>
	/// Raised by an options page after the user changed one of its settings.
	/// </summary>
	public delegate void OptionsChangedEventHandler(object sender, EventArgs e);
}
