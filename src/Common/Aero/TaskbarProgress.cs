using System;
using System.Windows.Forms;
using DalnoVan.Common.Aero.Interop;

namespace DalnoVan.Common.Aero
{
    /// <summary>
    /// Progress on a form's taskbar button (Windows 7 taskbar), through the taskbar list that
    /// TaskbarOverlay uses; where the shell has none, as under Mono, the button shows none.
    /// </summary>
    public static class TaskbarProgress
    {
        /// <summary>
        /// Shows percent (0 to 100) of progress on the form's taskbar button.
        /// </summary>
        public static void SetTaskbarProgress(this Form form, int percent)
        {
            IntPtr handle = form.Handle;
            if (TaskbarOverlay.Taskbar.Value != null)
            {
                TaskbarOverlay.Taskbar.Value.SetProgressValue(handle, (ulong)percent, 100);
            }
        }

        public static void SetTaskbarProgressState(this Form form, ThumbnailProgressState state)
        {
            IntPtr handle = form.Handle;
            if (TaskbarOverlay.Taskbar.Value != null)
            {
                TaskbarOverlay.Taskbar.Value.SetProgressState(handle, (int)state);
            }
        }
    }
}
