// Stands in for the Windows-only wrapper of the Volume Shadow Copy Service (VSS, vssapi.dll).
// It answers as that wrapper does on a machine without VSS: shadow copies are not available.
namespace DalnoVan.VSS.Wrappers
{
    public class VssClient
    {
        /// <summary>
        /// Whether shadow copies can be taken on this machine: never without VSS.
        /// </summary>
        public bool IsVssEnabled
        {
            get { return false; }
        }
    }
}
