/*
 * Handlers for exceptions the client cannot recover from, and each failure is written to the
 * Windows Application event log under one fixed source. An unreachable service leads either to
 * re-registration after a suspend or to a one-time warning and exit. A type initialisation failure
 * is passed on through its inner exception. Other fatal errors show a message or an error report
 * before diagnostics and the application are shut down.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Management;
using System.Diagnostics;
using DalnoVan.Common;
using DalnoVan.Exceptions;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Properties;
using DalnoVan.Remoting.Client.Exceptions;

namespace DalnoVan
{
    public static class ExceptionHandlersStorage
    {
        /// <summary>
        /// Set on the first unreachable-service warning, so later failures exit without a second
        /// dialog; nothing here resets it.
        /// </summary>
        private static bool seriveNotAvailibleShown = false;

        private static void WriteEventLogEntry(Exception e)
        {
            ExceptionHandlersStorage.WriteEventLogEntry(e.Message);
        }

        private static void WriteEventLogEntry(string message)
        {
            // Creating an event source needs administrative rights. Every failure while logging is
            // swallowed, so logging never throws out of the handlers.
            try
            {
                if (!EventLog.SourceExists("Online Backup System"))
                    EventLog.CreateEventSource("Online Backup System", "Application");

                EventLog myLog = new EventLog();
                myLog.Source = "Online Backup System";
                // Written as an error entry with event id 9999.
                myLog.WriteEntry(message, EventLogEntryType.Error, 9999);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Destinations is unreachable.
        /// </summary>
        /// <param name="exceptionInstance">The exception that occured.</param>
        /// <param name="message">The message.</param>
        /// <param name="args">Additional arguments.</param>
        public static void DestinationIsUnreachableHandler(Exception exceptionInstance, string message, params object[] args)
        {
            ExceptionHandlersStorage.WriteEventLogEntry(exceptionInstance);

            // After a suspend the lost connection is treated as expected: remote client objects
            // are registered again and the flag is cleared, so the next failure takes the
            // warning-and-exit path.
            if (DalnoVan.Known.Objects.Framework.Singleton<PowerModeManagment>.Instance.WasSuspended)
            {
                DalnoVan.Known.Objects.Framework.Singleton<DalnoVan.Remoting.Client.Factory.FactoryManager>.Instance.CFManager.RegistrateRemoteClientObjectsOnServer();
                DalnoVan.Known.Objects.Framework.Singleton<PowerModeManagment>.Instance.WasSuspended = false;
            }
            else
            {
                if (!ExceptionHandlersStorage.seriveNotAvailibleShown)
                {
                    ExceptionHandlersStorage.seriveNotAvailibleShown = true;

                    string text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("SERVICE_IS_NOT_ACCESSIBLE");
                    ExceptionHandlersStorage.WriteEventLogEntry(text);

                    // The main form becomes the owner only when some form is open; otherwise the
                    // warning has no owner.
                    DalnoVan.Utils.System.MessageDialogs.ShowWarningMessageForOwner(Application.OpenForms.Count > 0 ? DalnoVan.Forms.Controller.MainForm : null, text);
                }

                // Exit is requested on every failure outside a suspend, even when the warning was
                // already shown.
                Application.Exit();
            }
        }

        public static void TypeInitializationExceptionHandler(Exception exceptionInstance, string message, params object[] args)
        {
            // The inner exception holds the real cause of a failed static constructor, so it goes
            // back to ExceptionHandler.Catch and the application is not closed here.
            if( exceptionInstance.InnerException != null )
            {
                DalnoVan.Common.ExceptionHandling.ExceptionHandler.Catch(exceptionInstance.InnerException, message, args);

                return;
            }

            ExceptionHandlersStorage.ShowExceptionAndExitHandler(exceptionInstance, message, args);
        }

        /// <summary>
        /// Displays message and Exits with MessageBox.
        /// </summary>
        /// <param name="exceptionInstance"></param>
        /// <param name="message"></param>
        /// <param name="args"></param>
        public static void ShowExceptionAndExitHandler(Exception exceptionInstance, string message, params object[] args)
        {
            // The type must match exactly, so subclasses of SettingsNotFoundException go to the
            // error report dialog instead.
            if (exceptionInstance.GetType() == typeof(DalnoVan.Utils.System.Win32.SettingsNotFoundException))
            {
                String namefile = "Settings.xml";
                DalnoVan.Utils.System.Win32.SettingsNotFoundException exburik = (DalnoVan.Utils.System.Win32.SettingsNotFoundException)exceptionInstance;
                // Listed file names replace the default name; two files give "a.xml, b.xml".
                if (exburik.IsFileNamesProvided)
                    namefile = string.Join(", ", exburik.SettingFiles.ToArray());

                MessageBox.Show(
                    String.Format(
                    "Nederlands: Kan {0} niet vinden. Herinstalleer en probeer opnieuw.\r\n\r\n" +
                    "English: Could not find {0}. Please reinstall and try again.\r\n\r\n" +
                    "Deutsch: XML-Einstellungen nicht gefunden, bitte neu installieren.\r\n\r\n" +
                    "Español: No encuentra {0}. Reiniciar.\r\n\r\n" +
                    "Polski: Nie może odnaleźć pliku {0}. Proszę przeinstalować program.\r\n\r\n" +
                    "Français: N'a pas pu trouver le fichier {0}. Réinstallez s’il vous plait.\r\n\r\n" +
                    "Italiano: Impossibile trovare {0}. Reinstallare.\r\n\r\n"
                    , namefile),
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                DalnoVan.Dialogs.ErrorReportDlg.CreateInstance(exceptionInstance);
            }

            // Diagnostics are shut down before Application.Exit on both branches.
            DalnoVan.Diagnostics.Interfaces.DiagnosticsService.GetDiagnosticsService().Exit();

            Application.Exit();
        }
    }
}
