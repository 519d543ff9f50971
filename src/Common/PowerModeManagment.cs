using Microsoft.Win32;

namespace DalnoVan.Common
{
    /// <summary>
    /// Notes when the machine was suspended, so that a lost connection to the service afterwards is
    /// taken for the suspend's doing.
    /// </summary>
    public class PowerModeManagment
    {
        private bool active;

        private PowerModeManagment()
        {
        }

        public bool WasSuspended { get; set; }

        /// <summary>
        /// Starts watching the power mode; later calls do nothing.
        /// </summary>
        public void Activate()
        {
            if (!active)
            {
                SystemEvents.PowerModeChanged += PowerModeChanged;
                active = true;
            }
        }

        private void PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                WasSuspended = true;
            }
        }
    }
}
