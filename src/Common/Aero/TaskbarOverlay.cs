using System;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common.Aero.Interop;

namespace DalnoVan.Common.Aero
{
    /// <summary>
    /// The overlay icon of a form's Windows 7 taskbar button. Where the shell's TaskbarList is
    /// missing (before Windows 7, or not Windows), the button is left as it is.
    /// </summary>
    public static class TaskbarOverlay
    {
        /// <summary>The shell's taskbar list, made on first use; null where it is missing.</summary>
        internal static readonly Lazy<ITaskbarList3> Taskbar = new Lazy<ITaskbarList3>(Create);

        private static ITaskbarList3 Create()
        {
            OperatingSystem os = Environment.OSVersion;
            if (os.Platform != PlatformID.Win32NT || os.Version < new Version(6, 1))
            {
                return null;
            }
            try
            {
                ITaskbarList3 list = (ITaskbarList3)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("56FDF344-FD6D-11d0-958A-006097C9A090")));
                list.HrInit();
                return list;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Shows the icon over the button, or removes the overlay when icon is null.
        /// </summary>
        public static void SetTaskbarOverlayIcon(this Form form, Icon icon, string description)
        {
            if (Taskbar.Value != null && form.IsHandleCreated)
            {
                Taskbar.Value.SetOverlayIcon(form.Handle, icon == null ? IntPtr.Zero : icon.Handle, description);
            }
        }
    }
}
