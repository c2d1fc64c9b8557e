/*
 * Reads the name, MAC address and unicast IP addresses of every network interface at construction,
 * and throws when none can be read. The private constructor lets the JSON serializer restore a
 * saved list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using JetBrains.Annotations;
using Newtonsoft.Json;
using NLog;
using Radar.SystemCollector.IXRITRA.Entities;
using Radar.SystemCollector.Utilities.IXRITRA;

namespace Radar.SystemCollector.Windows.Rea.Implementation
{
	public sealed class NetworkInterfacesInfoCollector
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		public NetworkInterfacesInfoCollector()
		{
			Log.Info("Network interfaces data collection started...");
			try
			{
				// The second IpAddressInfo argument is true unless the address prefix came from
				// manual configuration, and the raw PrefixOrigin is also kept as an int. The MAC
				// is formatted by GetHexMacAddress with a colon separator.
				NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
				// Read at once, so an error reading an interface is caught below.
				NetworkInterfacesCollection =
					networkInterfaces.Select(
						n => new NetworkInterfaceInfo
						{
							Name = n.Name,
							MacAddress = n.GetPhysicalAddress().GetHexMacAddress(true, ":"),
							IpAddresses = n.GetIPProperties().UnicastAddresses.Select(
								info => new IpAddressInfo(
									info.Address?.ToString(),
									info.PrefixOrigin != PrefixOrigin.Manual) { PrefixOrigin = (int)info.PrefixOrigin }).ToList()
						}).ToList();
			}
			catch (NetworkInformationException nie)
			{
				// After this error the property stays null, and the count below treats null as
				// zero.
				Log.Error(nie, $"Error ocurred while getting network interfaces with error code of {nie.ErrorCode}.");
			}
            // Null and empty both end in InvalidOperationException, so an instance built by the
            // public constructor always holds at least one interface.
            var detectedNetworkInterfacesCount = NetworkInterfacesCollection?.Count() ?? 0;
			if(detectedNetworkInterfacesCount < 1)
			{
				Log.Warn("No network interfaces have been found - gathering has failed. See previous logs for details");
				throw new InvalidOperationException();
			}
			Log.Info($"There are {detectedNetworkInterfacesCount} detected network interfaces");
			Log.Info("Network interfaces data collection ended.");
		}

		[JsonConstructor]
		private NetworkInterfacesInfoCollector(
			IEnumerable<NetworkInterfaceInfo> networkInterfacesCollection)
		{
			NetworkInterfacesCollection = networkInterfacesCollection;
		}

		[NotNull]
		public IEnumerable<NetworkInterfaceInfo> NetworkInterfacesCollection { get; }
	}
}
