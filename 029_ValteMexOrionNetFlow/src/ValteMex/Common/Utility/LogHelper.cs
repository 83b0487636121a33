/*
 * Writes a snapshot of the host to the log: Windows product, version and service pack, processor
 * architecture, time zone, memory sizes and processor names, read from the registry and WMI.
 * LogGeneralInformation runs the four probes in sequence. Each probe catches every exception and
 * logs only its message, so a failing registry read or WMI query loses just that entry while the
 * remaining probes still run.
 */
using System;
using System.Management;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.Common.Utility
{
    public static class LogHelper
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Writes general information about the application and system into the log. 
        /// </summary>
        public static void LogGeneralInformation()
        {
            _log.Info("Logging general information");
            LogWindowsVersion();
            LogTimeZone();
            LogMemoryInfo();
            LogProcessorInfo();
        }

        /// <summary>
        /// Logs the Windows OS Version and Service Pack version 
        /// </summary>
        public static void LogWindowsVersion()
        {
            try
            {
                // OpenSubKey returns null when the key is missing, and the NullReferenceException
                // from GetValue then lands in the catch. A missing value, such as CSDVersion on a
                // system without a service pack, returns null and prints as empty.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion", false);
                String productName = (String) key.GetValue("ProductName");
                String curVer = (String)key.GetValue("CurrentVersion");
                String svcPack = (String)key.GetValue("CSDVersion");
                key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment", false);
                // The architecture comes from the machine-wide environment stored in the registry,
                // not from this process's own environment variables.
                String architecture = (String)key.GetValue("PROCESSOR_ARCHITECTURE");
                _log.InfoFormat("Windows Version: {0} {1}({2}) Architecture = {3}", productName, curVer, svcPack, architecture);
            }
            catch (Exception exc)
            {
                _log.ErrorFormat("Unable to log windows version. Exception: {0}", exc.Message);
            }
        }


        /// <summary>
        /// Logs current time zone name
        /// </summary>
        public static void LogTimeZone()
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\TimeZoneInformation", false);
                // StandardName is the zone's standard-time name, and it is logged even while
                // daylight saving time is in effect.
                String timeZone = (String)key.GetValue("StandardName");
                _log.InfoFormat("Current Time Zone: {0}", timeZone);
            }
            catch (Exception exc)
            {
                _log.ErrorFormat("Unable to log current timezone. Exception: {0}", exc.Message);
            }
        }

        /// <summary>
        /// Logs the names of the server's processors
        /// </summary>
        public static void LogProcessorInfo()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                "select Name from Win32_Processor");

                foreach (ManagementObject queryObj in searcher.Get())
                {
                    // One line is logged per returned Win32_Processor instance. A null Name throws
                    // on ToString, and the catch then skips any remaining processors.
                    _log.InfoFormat("Processor: {0}", queryObj["Name"].ToString());
                }
            }
            catch (Exception exc)
            {
                _log.ErrorFormat("Unable to log processor information. Exception: {0}", exc.Message);
            }
        }

        /// <summary>
        /// Logs the server's virtual memory and physical memory size and availability
        /// </summary>
        public static void LogMemoryInfo()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                "select FreePhysicalMemory, FreeVirtualMemory, TotalVirtualMemorySize, TotalVisibleMemorySize from Win32_OperatingSystem");

                foreach (ManagementObject queryObj in searcher.Get())
                {
                    // Win32_OperatingSystem reports these four sizes in kilobytes, and they are
                    // logged as raw numbers without conversion.
                    _log.InfoFormat("Physical Memory: {0} (Free: {1})", queryObj["TotalVisibleMemorySize"].ToString(), queryObj["FreePhysicalMemory"].ToString());
                    _log.InfoFormat("Virtual Memory: {0} (Free: {1})", queryObj["TotalVirtualMemorySize"].ToString(), queryObj["FreeVirtualMemory"].ToString());
                }
            }
            catch (Exception exc)
            {
                _log.ErrorFormat("Unable to log processor information. Exception: {0}", exc.Message);
            }
        }
    }
}
