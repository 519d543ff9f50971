/*
 * Holds one ILogging taken from the remote objects factory in the static constructor, which runs
 * once before first use, and returns it through Instance.
 */
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Diagnostics.Main;

namespace DalnoVan
{
	public class Logging
	{
		#region Attributes
		static private ILogging logging;
		#endregion

		#region Methods-C/D-Tors

		static Logging()
		{
			logging = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.Logging;
		}
		#endregion

		#region Methods-Properties

		static public ILogging Instance
		{
			get { return logging; }
		}
		#endregion
	}
}
