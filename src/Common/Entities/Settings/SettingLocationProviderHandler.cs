using DalnoVan.Known.Objects.Framework;

namespace DalnoVan.Common.Entities.Settings
{
    /// <summary>
    /// Gives the function that returns the folder of a settings file.
    /// </summary>
    public delegate Function<string> SettingLocationProviderHandler();
}
