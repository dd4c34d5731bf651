/*
 * Shapes the JSON body of a log upload as a device description plus a list of LogRecord entries.
 * Device is a lazily built singleton, so every upload reuses the hardware details read the first
 * time Instance is used.
 */
using DalmeVel.Models;
using DalmeVel.Utilities;
using System.Collections.Generic;

namespace DalmeVel.Services.Models
{
    public class LogRecordInfoRequest
    {
        public Device device { get; set; }
        public List<LogRecord> logs { get; set; }
    }

    public class Device
    {
        private static readonly object LockHelper = new object();
        private static volatile Device instance = null;

        /// <summary>
        /// Reads version and machine details once. deviceId and mac both come from GetMacAddress,
        /// and brand and model are not set here.
        /// </summary>
        private Device()
        {
            appVersion = AppData.LocalVersion;
            browser = ComputerInformationHelper.GetDefaultWebBrowser();
            cpu = ComputerInformationHelper.GetCpuName();
            deviceId = ComputerInformationHelper.GetMacAddress();
            mac = ComputerInformationHelper.GetMacAddress();
            memory = ComputerInformationHelper.GetTotalPhysicalMemory();
            osVersion = ComputerInformationHelper.GetSystemType();
            resolution = ComputerInformationHelper.GetSystemResolution();
        }

        public string appVersion { get; set; }
        public string browser { get; set; }
        public string brand { get; set; }
        public string model { get; set; }
        public string cpu { get; set; }
        public string deviceId { get; set; }
        public string mac { get; set; }
        public string memory { get; set; }
        public string osVersion { get; set; }
        public string resolution { get; set; }

        /// <summary>
        /// Uses double-checked locking: the volatile field lets later reads skip the lock, and the
        /// second null check inside the lock stops two threads from both constructing a Device.
        /// </summary>
        public static Device Instance {
            get 
            {
                if (instance == null)
                {
                    lock (LockHelper)
                    {
                        if (instance == null)
                        { 
                            instance = new Device(); 
                        }
                    }
                }
                return instance; 
            }
        }
    }
}
