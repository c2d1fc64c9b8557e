/*
 * Opens a real TCP listener and UDP socket on loopback and checks that the collector reports both
 * under the loopback address, each with its own protocol.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Radar.SystemCollector.Entities;
using Radar.SystemCollector.IXRITRA.Entities;
using Radar.SystemCollector.Windows.Rea.Implementation;
using Xunit;

namespace Radar.SystemCollector.Tests
{
    public class PortsInfoCollectorTests
    {
        [Fact]
        public void ListsTcpAndUdpListenersApartUnderTheirAddress()
        {
            // Port 0 lets the system pick a free port; the actual numbers are read back from the
            // bound endpoints.
            var tcpListener = new TcpListener(IPAddress.Loopback, 0);
            tcpListener.Start();
            try
            {
                using (var udpClient = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    var tcpPort = ((IPEndPoint)tcpListener.LocalEndpoint).Port;
                    var udpPort = ((IPEndPoint)udpClient.Client.LocalEndPoint).Port;

                    // Single also asserts that exactly one group exists for 127.0.0.1.
                    var loopbackPorts = new PortsInfoCollector().PortsCollection
                        .Single(p => p.IpAddress == "127.0.0.1").PortsBound.ToList();

                    Assert.Contains(new LimitedPortInfo(tcpPort, TransportProtocol.TCP), loopbackPorts);
                    Assert.Contains(new LimitedPortInfo(udpPort, TransportProtocol.UDP), loopbackPorts);
                    // The TCP port must not also appear as UDP, showing that the protocol is part
                    // of each entry.
                    Assert.DoesNotContain(new LimitedPortInfo(tcpPort, TransportProtocol.UDP), loopbackPorts);
                }
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                tcpListener.Stop();
            }
        }
    }
}
