/*
 * Extends the base collector contract with metadata about the collection run and with bound port
 * lists grouped by IP address.
 */
using System.Collections.Generic;
using Radar.SystemCollector.Entities;

namespace Radar.SystemCollector.Common
{
    public interface IReaDataCollector : IDataCollector
    {
        CollectionInfo CollectionInfoData { get; }

        IEnumerable<PortsInfo> PortsInfoData { get; }
    }
}
