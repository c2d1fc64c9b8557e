/*
 * Fills the inherited hardware fields at construction from WMI classes (processor, computer
 * system, disk drive) and from the BIOS registry key. Only an empty processor list raises an
 * exception; every other value is stored as returned. The private constructor lets the JSON
 * serializer build an empty instance and set the fields itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using NLog;
using Radar.SystemCollector.IXRITRA.Entities;
using Radar.SystemCollector.IXRITRA.Entities.Windows;
using Radar.SystemCollector.Utilities.ManagementObject.Implementation;
using Radar.SystemCollector.Utilities.RegistryEntry.Implementation;

namespace Radar.SystemCollector.Windows.Rea.Implementation
{
	public sealed class WindowsHardwareInfoCollector : WindowsHardwareInfo
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		public WindowsHardwareInfoCollector()
		{
			Log.Info("Hardware data collection started...");
			// One name per Win32_Processor instance; this list's count is what the check and log
			// below report.
			Processors = ManagementObjectUtilities.GetClassValues("Win32_Processor", "Name").ToList();
			SystemManufacturer = ManagementObjectUtilities.GetClassSingleValue("Win32_ComputerSystem", "Manufacturer");
			SystemModel = ManagementObjectUtilities.GetClassSingleValue("Win32_ComputerSystem", "Model");
			SystemType = ManagementObjectUtilities.GetClassSingleValue("Win32_ComputerSystem", "SystemType");
			TotalPhysicalMemory = ManagementObjectUtilities.GetClassSingleValue("Win32_ComputerSystem", "TotalPhysicalMemory");
			BiosVendor = RegistryUtilities.GetValueFromRegistry(@"HARDWARE\DESCRIPTION\System\BIOS", 
				"BIOSVendor");
			BiosVersion = RegistryUtilities.GetValueFromRegistry(@"HARDWARE\DESCRIPTION\System\BIOS", 
				"BIOSVersion");
			BiosReleaseDate = RegistryUtilities.GetValueFromRegistry(@"HARDWARE\DESCRIPTION\System\BIOS", 
				"BIOSReleaseDate");
			// Order matters here: the initializer below reads these names back by index.
			// Reordering this array without changing the indexes would put values into the wrong
			// disk fields.
			var propertiesToGet = new[]
            {
                "Manufacturer",
                "Model",
                "MediaType",
                "Size",
                "SerialNumber",
                "FirmwareRevision",
                "InterfaceType"
            };
            // Each element maps a property name from propertiesToGet to its value for one disk
            // drive. Size is stored as CapacityInBytes.
            var multipleInstancesValues = ManagementObjectUtilities.GetClassMultipleInstancesValues("Win32_DiskDrive", propertiesToGet);
            PhysicalDisks.AddRange(multipleInstancesValues.Select(d =>
				new PhysicalDisk
				{
					Manufacturer = d[propertiesToGet[0]],
					Model = d[propertiesToGet[1]], 
					MediaType = d[propertiesToGet[2]], 
					CapacityInBytes = d[propertiesToGet[3]], 
					SerialNumber = d[propertiesToGet[4]], 
					FirmwareRevision = d[propertiesToGet[5]], 
					InterfaceType = d[propertiesToGet[6]]
                }));
			// The check comes last, so every WMI and registry read above has already run when it
			// throws.
			var countOfProcessorsFound = Processors.Count;
			if(countOfProcessorsFound < 1)
			{
				Log.Warn("No processors have been found - gathering has failed. See previous logs for details");
				throw new InvalidOperationException();
			}
			Log.Info($" Detected {countOfProcessorsFound} physical processors.");
			Log.Info("Hardware data collection ended.");
		}

		/// <summary>
		/// The bool is unused. It only gives this constructor a signature distinct from the public
		/// one.
		/// </summary>
		[JsonConstructor]
		// ReSharper disable once UnusedParameter.Local - constructor is used by Newtonsoft JSON .NET serializer
		private WindowsHardwareInfoCollector([UsedImplicitly]bool isBeingDeserialized)
		{
		}
	}
}
