namespace DalnoVan.Utils.System
{
	/// <summary>
	/// Windows versions told apart by Win32.GetOSVersion; Unknown for any other system or later version.
	/// </summary>
	public enum OSVersion
	{
		Unknown,
		Win95,
		Win98,
		WinMilenium,
		WinNT,
		Win2K,
		WinXP,
		WinVista,
		WINDOWS_SERVER_2008
	}
}
