/*
 * Transport protocol used by a bound port in LimitedPortInfo.
 */
namespace Radar.SystemCollector.IXRITRA.Entities
{
    public enum TransportProtocol
    {
        TCP = 0,
        UDP = 1
    }
}
