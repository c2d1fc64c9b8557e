/*
 * Lists active TCP and UDP listeners grouped by local address, producing one PortsInfo per address
 * with each port and its protocol. Unlike the other collectors it doesn't throw when nothing is
 * found. A NetworkInformationException is logged and leaves the collection null, which then counts
 * as zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using JetBrains.Annotations;
using Newtonsoft.Json;
using NLog;
using Radar.SystemCollector.Entities;
using Radar.SystemCollector.IXRITRA.Entities;

namespace Radar.SystemCollector.Windows.Rea.Implementation
{
	public sealed class PortsInfoCollector
	{
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Carries the protocol along with the endpoint, so TCP and UDP listeners can be merged
		/// into one sequence and still be told apart after grouping.
		/// </summary>
		private sealed class IpEndPointExtended : IPEndPoint
		{
			internal IpEndPointExtended(IPEndPoint iPEndpoint, TransportProtocol transportProtocol):base(iPEndpoint.Address, iPEndpoint.Port)
			{
				TransportProtocol = transportProtocol;
			}

			internal TransportProtocol TransportProtocol { get; }
		}

		public PortsInfoCollector()
		{
			Log.Info("Active listening ports data collection started...");
			try
			{
				var tcpEndPoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().AsEnumerable();
				var udpEndPoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners().AsEnumerable();

				PortsCollection = tcpEndPoints.Select(ipe => new IpEndPointExtended(ipe, TransportProtocol.TCP)).Concat(
						udpEndPoints.Select(ipe => new IpEndPointExtended(ipe, TransportProtocol.UDP)))
					.GroupBy(ipEp => ipEp.Address)
					.Select(gr => new PortsInfo(gr.Key.ToString(), gr.Select(p => new LimitedPortInfo(p.Port, p.TransportProtocol))));
			}
			catch (NetworkInformationException nie)
			{
				Log.Error(nie, $"Error ocurred while getting active port listeners with error code of {nie.ErrorCode}.");
			}
			// This counts groups, which means addresses rather than individual ports.
			var countOfActiveListeningPortsFound = PortsCollection?.Count() ?? 0;
			Log.Info(
				countOfActiveListeningPortsFound > 0
					? $"There are {countOfActiveListeningPortsFound} detected active listening ports."
					: "No active listening ports have been found.");
			Log.Info("Active listening ports data collection ended.");
		}

		[JsonConstructor]
		private PortsInfoCollector(IEnumerable<PortsInfo> portsCollection)
		{
			PortsCollection = portsCollection;
		}

		[NotNull]
		public IEnumerable<PortsInfo> PortsCollection { get; }
	}
}
