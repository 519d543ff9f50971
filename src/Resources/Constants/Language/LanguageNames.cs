using System.Globalization;
using DalnoVan.Utils;

namespace DalnoVan.Resources.Constants.Language
{
	/// <summary>
	/// Names of the client's languages as their speakers write them.
	/// </summary>
	public static class LanguageNames
	{
		/// <summary>
		/// The native name of the culture of a language code, e.g. "PL" gives "Polski (Polska)".
		/// </summary>
		public static string GetName(string language)
		{
			CultureInfo culture = new CultureInfo(Languages.GetCultureInfo(language));
			string name = culture.NativeName;
			return name.Length == 0 ? name : char.ToUpper(name[0], culture) + name.Substring(1);
		}
	}
}
