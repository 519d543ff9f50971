/*
 * Builds a plain-text error report by joining sections: the program version, then either a full
 * system configuration or only the OS name, then the exception chain with stack traces, then the
 * running processes, and last the contents of four settings files. RetrieveErrorReport is the
 * public entry point. It calls the private section builders in a fixed order and separates the
 * sections with dashed rules. Most builders wrap their work in a try block with an empty catch, so
 * a failing section keeps whatever text it had already built and the rest of the report is still
 * produced. System details come from Win32 helpers and from WMI queries through System.Management.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.Windows.Forms;

using DalnoVan.Utils;
using DalnoVan.Utils.IO;
using DalnoVan.Utils.System;
using DalnoVan.Utils.Text;

namespace DalnoVan.Common.Utils
{
  /// <summary>
  /// Provides methods for error reporting.
  /// </summary>
  public class ErrorReportSystem
  {
    #region				Implementation
    /// <summary>
    /// Returns OS name.
    /// </summary>
    /// <returns></returns>
    private static string			GetOSName()
    {
      string						result = "";
      OSVersion					version = Win32.GetOSVersion();
      result += "\tOS Name: ";

      // Each listed version gets a fixed display name, and any other enum value falls to the
      // default case and prints as an unknown OS.
      switch (version)
      {
        case OSVersion.Win95:
          result += "Microsoft Windows 95 \r\n";
          break;

        case OSVersion.Win98:
          result += "Microsoft Windows 98 \r\n";
          break;

        case OSVersion.WinMilenium:
          result += "Microsoft Windows Milenium \r\n";
          break;

        case OSVersion.WinNT:
          result += "Microsoft Windows NT \r\n";
          break;

        case OSVersion.Win2K:
          result += "Microsoft Windows 2000 \r\n";
          break;

        case OSVersion.WinXP:
          result += "Microsoft Windows XP \r\n";
          break;

        case OSVersion.WinVista:
          result += "Microsoft Windows Vista \r\n";
          break;

        default:
          result += "Unknown OS \r\n";
          break;
      }
      // On systems outside the NT family the service pack text is empty, so for those the result
      // ends after the name line.
      result += GetSevicePacks();
      return result;
    }
    /// <summary>
    /// Returns OS name (.NET framework method).
    /// </summary>
    /// <returns></returns>
    private static string			GetOSName2()
    {
      string						result = string.Empty;
      
      // Unlike GetOSName, this takes the name straight from Win32.GetOsName and adds no service
      // pack lines.
      result += MessageFormat.DoFormat("OS Name: {0}\r\n", Win32.GetOsName());

      return result;
    }

    /// <summary>
    /// Get Windows Service Packs version.
    /// </summary>
    /// <returns></returns>
    private static string			GetSevicePacks()
    {
      string						Result = string.Empty;

      // WMI is queried only on the NT family, and every other system gets an empty string back.
      if (Win32.IsWinNTFamily() == false)
      {
        return Result;
      }

      try
      {
        ManagementObjectSearcher	Searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
        string						temp = "";

        // Each returned instance adds its own line, so more than one instance would give more than
        // one service pack line.
        foreach (ManagementObject	obj in Searcher.Get())
        {
          temp += MessageFormat.DoFormat("\tService Pack {0}\r\n", obj["ServicePackMajorVersion"].ToString());
        }
        
        // The lines build up in temp and reach Result only after the loop ends, so an exception
        // during the query or the formatting leaves Result empty rather than half filled.
        Result += temp;
      }
      catch
      {
      }

      return Result;
    }

    /// <summary>
    /// Return system processes information.
    /// </summary>
    /// <returns></returns>
    private static string			GetProcesses()
    {
      string						result = "System Processes: \r\n";
      string						priority;

      // One try block covers the whole loop, so an exception on any process stops the listing
      // there, and the entries already appended stay in the result.
      try
      {
        int						i = 1;
        int						basePriority;
        foreach (Process			proc in Process.GetProcesses())
        {
          result += "Process #" + i.ToString() + "\r\n";
          result += "\t ProcessName: " + proc.ProcessName + "\r\n";

          basePriority = proc.BasePriority;
          // Only the four listed base priority values get names, and any other value is printed as
          // Unknown.
          switch (basePriority)
          {
            case 4:
              priority = "Idle";
              break;

            case 8:
              priority = "Normal";
              break;

            case 13:
              priority = "High";
              break;

            case 24:
              priority = "RealTime";
              break;

            default:
              priority = "Unknown";
              break;
          }

          result += "\t Priority: " + priority + " \r\n";
          // Memory sizes are added only on the NT family, while the name, priority and responding
          // lines are written on every system.
          if (Win32.IsWinNTFamily())
          {
            result += "\t Physical memory usage: " + proc.WorkingSet.ToString() + "\r\n";
            result += "\t Virtual memory usage: " + proc.VirtualMemorySize.ToString() + "\r\n";
          }
          result += "\t Responding: " + proc.Responding.ToString() + "\r\n";
          result += "\r\n";
          i++;
        }
      }
      catch
      {
      }

      return result;
    }

    /// <summary>
    /// Return report about Program accessible files.
    /// </summary>
    /// <returns></returns>
    private static string			GetSettings()
    {
      string						Result = string.Empty;

      // The four files are read one after another inside one try, so if one read throws, the later
      // files are skipped and the headers and contents already appended are kept.
      try
      {
        // The file names in the headers are literal text and do not come from the paths that
        // FilePathProvider returns.
        Result += string.Format("Content of <{0}> file: \r\n", "Logs.xml");
        Result += Win32.LoadStringFromFile(FilePathProvider.LogsFilePath) + "\r\n";
        Result += string.Format("Content of <{0}> file: \r\n", "Schedule.xml");
        Result += Win32.LoadStringFromFile(FilePathProvider.ShedulerFilePath) + "\r\n";
        Result += string.Format("Content of <{0}> file: \r\n", "ServiceSettings.xml");
        Result += Win32.LoadStringFromFile(FilePathProvider.ServiceSettingsFilePath) + "\r\n";
        Result += string.Format("Content of <{0}> file: \r\n", "ClientSettings.xml");
        Result += Win32.LoadStringFromFile(FilePathProvider.ClientSettingsFilePath) + "\r\n";
      }
      catch
      {
      }

      return Result;
    }

    /// <summary>
    /// Returns version and build information of DalnoVan program.
    /// </summary>
    /// <returns></returns>
    private static string			GetVersionInfo()
    {
      string						Result = string.Empty;

      try
      {
        // If reading the product version throws, this section is left empty and the report starts
        // directly with the dashed rule.
        Result += "DalnoVan Version: " + Application.ProductVersion + "\r\n";
      }
      catch
      {
      }

      return Result;
    }

    /// <summary>
    /// Returns OS memory information.
    /// </summary>
    /// <returns></returns>
    private static string			GetMemoryInfo()
    {
      string						result = "Memory: \r\n";
      result += string.Empty;
      // Outside the NT family no WMI query is made, and only an unknown line follows the header.
      if (Win32.IsWinNTFamily())
      {
        try
        {
          // MemoryType is used as an index into this table. For example, the value 3 selects
          // "Synchronous DRAM", and any value at or beyond the table length takes the else branch
          // below.
          string[]					memoryType = { "Unknown", "Other", "DRAM", "Synchronous DRAM", "Cache DRAM", "EDO", "EDRAM", "VRAM", "SRAM", "RAM", "ROM", "Flash", "EEPROM", "FEPROM", "EPROM", "CDRAM", "3DRAM", "SDRAM", "SGRAM", "RDRAM", "DDR" };
          ManagementClass			mc = new ManagementClass("Win32_PhysicalMemory");

          int						i = 1;
          foreach (ManagementObject mo in mc.GetInstances())
          {
            result += MessageFormat.DoFormat("\tMemory #{0}\r\n", i);
            result += MessageFormat.DoFormat("\t\tDescription:\t{0}\r\n", mo["Description"]);
            result += MessageFormat.DoFormat("\t\tCapacity:\t{0} Bytes\r\n", mo["Capacity"]);
            // This unboxing cast needs the property to hold a ushort. A null or a differently
            // typed value throws, the empty catch absorbs it, and the loop ends with the modules
            // listed so far kept.
            ushort					u32MemType = (ushort)mo["MemoryType"];
            if (u32MemType < memoryType.Length)
            {
              result += MessageFormat.DoFormat("\t\tMemory Type:\t{0}\r\n", memoryType[u32MemType]);
            }
            else
              result += "\t\tMemoryType:\t Unknown\r\n";
            result += MessageFormat.DoFormat("\t\tSpeed:\t{0} nanoseconds\r\n", mo["Speed"]);
            i++;
          }
        }
        catch
        {
        }
      }
      else
      {
        result += MessageFormat.DoFormat("\t\tUnknown\r\n", "Unknown");
      }
      return result;
    }

    /// <summary>
    /// Gets operating system info.
    /// </summary>
    /// <returns></returns>
    private static string			GetOperationSystemInfo()
    {
      string						result = "Operation System: \r\n";
      // The name and service pack lines come first and sit outside the try, so they appear even
      // when the WMI query below fails.
      result += GetOSName();
      try
      {
        ManagementClass				mc = new ManagementClass("Win32_OperatingSystem");

        foreach (ManagementObject	mo in mc.GetInstances())
        {
          result += MessageFormat.DoFormat("\tBuild Number:\t{0}\r\n", mo["BuildNumber"]);
          result += MessageFormat.DoFormat("\tCurrent Time Zone:\t{0}\r\n", mo["CurrentTimeZone"]);
          result += MessageFormat.DoFormat("\tFree Physical Memory: \t{0} KB\r\n", mo["FreePhysicalMemory"]);
          result += MessageFormat.DoFormat("\tFree Space In Paging Files:\t{0} KB\r\n", mo["FreeSpaceInPagingFiles"]);
          result += MessageFormat.DoFormat("\tFree Virtual Memory:\t{0} KB\r\n", mo["FreeVirtualMemory"]);
          result += MessageFormat.DoFormat("\tCSD Version:\t{0}\r\n", mo["CSDVersion"]);
		  // InstallDate alone is passed through ToString, so a null value throws here and the
		  // catch drops this line and the remaining lines for that instance.
		  result += MessageFormat.DoFormat("\tInstall Date:\t{0}\r\n", mo["InstallDate"].ToString());
          result += MessageFormat.DoFormat("\tTotal Swap SpaceSize:\t{0} KB\r\n", mo["TotalSwapSpaceSize"]);
          result += MessageFormat.DoFormat("\tTotal Virtual Memory Size:\t{0} KB\r\n", mo["TotalVirtualMemorySize"]);
          result += MessageFormat.DoFormat("\tVersion:\t{0}\r\n", mo["Version"]);
        }
      }
      catch
      {
      }

      return result;
    }

    /// <summary>
    /// Returns network configuration.
    /// </summary>
    /// <returns></returns>
    private static string			GetNetworkConnectionInfo()
    {
      string						result = "Network Adapters: \r\n";
      try
      {
        ManagementClass				mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

        int							i = 1;
        // Every adapter configuration instance is listed and numbered from 1 by i. The whole loop
        // shares one try, so a failure keeps the adapters already written.
        foreach (ManagementObject	mo in mc.GetInstances())
        {
          result += MessageFormat.DoFormat("\tAdapter #{0}\r\n", i);
          result += MessageFormat.DoFormat("\t\tDescription:\t{0}\r\n", mo["Description"]);
          result += MessageFormat.DoFormat("\t\tKeepAliveInterval:\t{0}\r\n", mo["KeepAliveInterval"]);
          result += MessageFormat.DoFormat("\t\tKeepAliveTime:\t{0}\r\n", mo["KeepAliveTime"]);
          result += MessageFormat.DoFormat("\t\tDefaultTTL:\t{0}\r\n", mo["DefaultTTL"]);
          i++;
        }

      }
      catch
      {
      }
      return result;
    }

    /// <summary>
    /// Return processor info.
    /// </summary>
    /// <returns></returns>
    private static string			GetProcessorInfo()
    {
      string						result = "Processor: \r\n";
      try
      {
        ManagementClass				mc = new ManagementClass("Win32_Processor");
        ManagementObjectCollection	instances = mc.GetInstances();
        
        // Family is used as an index into this table. For example, family 2 gives "8086", and
        // values at or beyond the table length take the else branch.
        string[]					familyNames = { "Other", "Unknown", "8086", "80286", "80386", "80486", "8087", "80287", "80387", "80487", "Pentium Family", "Pentium Pro", "Pentium II", "Pentium MMX", "Celeron", "Pentium II Xeon", "Pentium III", "M1 Family", "M2 Family", "K5 Family", "K6 Family", "K6-2", "K6-III", "Athlon", "Power PC Family", "Power PC 601", "Power PC 603", "Power PC 603+", "Power PC 604", "Alpha Family", "MIPS Family", "SPARC Family", "68040", "68xxx Family", "68000", "68010", "68020", "68030", "Hobbit Family", "Weitek", "PA-RISC Family", "V30 Family", "Pentium III Xeon", "AS400 Family", "IBM390 Family", "i860", "i960", "SH-3", "SH-4", "ARM", "StrongARM", "6x86", "MediaGX", "MII", "WinChip" };

        foreach (ManagementObject	mo in instances)
        {
          result += MessageFormat.DoFormat("\tCaption :\t{0}\r\n", mo["Caption"]);
          result += MessageFormat.DoFormat("\tDescription:\t{0}\r\n", mo["Description"]);
		  // As in GetMemoryInfo, the property must be boxed as a ushort, or else the cast throws
		  // and the catch ends the processor listing.
		  ushort				family = (ushort)mo["Family"];
		  if (family < familyNames.Length)
		  {
              // Both the numeric family code and its name from the table are printed.
              result += MessageFormat.DoFormat("\tFamily:\t {0}, {1}\r\n", family, familyNames[family]);
		  }
		  else
          {
              result += "Family:\t Unknown\r\n";
          }
		  result += MessageFormat.DoFormat("\tName:\t{0}\r\n", mo["Name"]);
          result += MessageFormat.DoFormat("\tVersion:\t{0}\r\n", mo["Version"]);
        }
      }
      catch
      {
      }
      return result;
    }

    /// <summary>
    /// Returns system configuration information.
    /// </summary>
    /// <returns></returns>
    private static string			GetSystemConfiguration()
    {
      // The four sections are joined in a fixed order with blank lines between them. Each
      // sub-builder handles its own failures, so one failing section does not remove the others.
      string						result = "Computer Information: \r\n";
      result += GetOperationSystemInfo();
      result += "\r\n";
      result += GetProcessorInfo();
      result += "\r\n";
      result += GetMemoryInfo();
      result += "\r\n";
      result += GetNetworkConnectionInfo();

      return result;
    }
    #endregion			Implementation
    #region				Public
    /// <summary>
    /// Retrieves ErrorReport to be sent to the program autor.
    /// </summary>
    /// <param name="e">Exception occured during executing program.</param>
    /// <returns>ErrorReport to be sended.</returns>
    public static string			RetrieveErrorReport(Exception e)
    {
      string						result = "";
      result += GetVersionInfo();
      result += "------------------------------------------------------------------------\r\n";
      // Only an OS reported exactly as WinNT gets the short GetOSName2 section. Every other value,
      // unknown ones included, gets the full configuration with its WMI queries.
      if (Win32.GetOSVersion() != OSVersion.WinNT)
      {
        result += GetSystemConfiguration();
        result += "------------------------------------------------------------------------\r\n";
      }
      else
      {
        result += GetOSName2();
        result += "------------------------------------------------------------------------\r\n";
      }
      // The outer exception is written as its full type name and message, followed by its stack
      // trace.
      result += String.Format("{0}: {1}\n", e.GetType().ToString(), e.Message);
      result += "Stack Trace: \r\n" + e.StackTrace + "\r\n";
      
      // This walks the InnerException chain until it reaches null and writes the type, message and
      // stack trace of each level. For example, if e has an inner exception that itself has an
      // inner exception, two Inner Exception blocks are added in order from outer to inner.
      Exception					innerException = e.InnerException;
      while (innerException != null)
      {
        result += String.Format("Inner Exception {0}: {1}\n", innerException.GetType().ToString(), innerException.Message);
        result += "Stack Trace: \r\n" + innerException.StackTrace + "\r\n";

        innerException = innerException.InnerException;
      }
      result += "------------------------------------------------------------------------\r\n";
      // The process list and the settings file contents come after the exception details. Both do
      // their own error handling, so the exception section above is always kept.
      result += GetProcesses();
      result += "------------------------------------------------------------------------\r\n";
      result += GetSettings();

      return result;
    }
    #endregion			Public
  }
}
