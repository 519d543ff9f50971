// Stand-in for System.ServiceProcess.TimeoutException (Windows service control manager, which Mono
// lacks on Linux).
namespace System.ServiceProcess
{
    /// <summary>
    /// Thrown by ServiceController.WaitForStatus when the state is not reached in time.
    /// </summary>
    public class TimeoutException : SystemException
    {
        public TimeoutException(string message) : base(message)
        {
        }
    }
}
