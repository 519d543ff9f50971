/*
 * Carries one settable string, TempDir, with no other state or logic.
 */
namespace DalnoVan.Plugins.SystemState
{
    public class SystemStateConfig
    {
        public string TempDir { get; set; }
    }
}
