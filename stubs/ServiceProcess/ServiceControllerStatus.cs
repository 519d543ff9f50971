// Stand-in for System.ServiceProcess.ServiceControllerStatus (Windows service control manager,
// which Mono lacks on Linux).
namespace System.ServiceProcess
{
    /// <summary>
    /// The state of a service, with the framework's values.
    /// </summary>
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        Running = 4
    }
}
