// Stand-in for System.ServiceProcess.ServiceControllerPermission (Windows service control manager,
// which Mono lacks on Linux). Code access security is not enforced here, as under Mono.
namespace System.ServiceProcess
{
    public enum ServiceControllerPermissionAccess
    {
        Control = 6
    }

    /// <summary>
    /// Describes access to a service on a machine; nothing demands it.
    /// </summary>
    public class ServiceControllerPermission
    {
        public ServiceControllerPermission(ServiceControllerPermissionAccess permissionAccess, string machineName, string serviceName)
        {
        }
    }
}
