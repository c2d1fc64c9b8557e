/*
 * An immutable pair of port number and transport protocol with value equality, so two instances
 * with the same number and protocol compare equal.
 */
using System;
using Radar.SystemCollector.IXRITRA.Entities;

namespace Radar.SystemCollector.Entities
{
    public sealed class LimitedPortInfo : IEquatable<LimitedPortInfo>
    {
        public LimitedPortInfo(int number, TransportProtocol transportProtocol)
        {
            Number = number;
            TransportProtocol = transportProtocol;
        }

        public int Number { get; }

        public TransportProtocol TransportProtocol { get; }

        public override bool Equals(object obj) => Equals(obj as LimitedPortInfo);

        public bool Equals(LimitedPortInfo other) =>
            other != null && Number == other.Number && TransportProtocol == other.TransportProtocol;

        /// <summary>
        /// Hashes the same two fields that Equals compares, which keeps hash sets and dictionary
        /// lookups consistent with equality.
        /// </summary>
        public override int GetHashCode() => (Number, TransportProtocol).GetHashCode();
    }
}
