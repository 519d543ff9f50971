using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DalnoVan.Common.Aero.Interop;

namespace DalnoVan.Common.Aero
{
    /// <summary>
    /// Progress on a form's taskbar button (Windows 7 taskbar); where the shell has no taskbar
    /// list, as under Mono, the button shows none.
    /// </summary>
    public static class TaskbarProgress
    {
        private static readonly ITaskbarList3 taskbar = Create();

        private static ITaskbarList3 Create()
        {
            try
            {
                ITaskbarList3 list = (ITaskbarList3)new TaskbarList();
                list.HrInit();
                return list;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Shows percent (0 to 100) of progress on the form's taskbar button.
        /// </summary>
        public static void SetTaskbarProgress(this Form form, int percent)
        {
            IntPtr handle = form.Handle;
            if (taskbar != null)
            {
                taskbar.SetProgressValue(handle, (ulong)percent, 100);
            }
        }

        public static void SetTaskbarProgressState(this Form form, ThumbnailProgressState state)
        {
            IntPtr handle = form.Handle;
            if (taskbar != null)
            {
                taskbar.SetProgressState(handle, state);
            }
        }

        [ComImport, Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ITaskbarList3
        {
            void HrInit();
            void AddTab(IntPtr hwnd);
            void DeleteTab(IntPtr hwnd);
            void ActivateTab(IntPtr hwnd);
            void SetActiveAlt(IntPtr hwnd);
            void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fullscreen);
            void SetProgressValue(IntPtr hwnd, ulong completed, ulong total);
            void SetProgressState(IntPtr hwnd, ThumbnailProgressState state);
        }

        [ComImport, Guid("56FDF344-FD6D-11d0-958A-006097C9A090"), ClassInterface(ClassInterfaceType.None)]
        private class TaskbarList
        {
        }
    }
}
