/*
 * Declares the base contract for data collectors: each one exposes the network interface
 * information it gathered.
 */
using System.Collections.Generic;
using Radar.SystemCollector.IXRITRA.Entities;

namespace Radar.SystemCollector.Common
{
    public interface IDataCollector
    {
        IEnumerable<NetworkInterfaceInfo> NetworkInterfacesInfoData { get; }
    }
}
