/*
 * Reads an older JSON shape for port data, in which the ports form one flat array, and turns it
 * into the current list grouped by address. Only reading is supported, because CanWrite is false
 * and WriteJson throws.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Radar.SystemCollector.Entities;

namespace Radar.SystemCollector.Converters
{
    public class PortsObsoleteFormatConverter : JsonConverter
    {
        private const string MainIpAddressLabel = "all";

        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => objectType == typeof(IEnumerable<PortsInfo>);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The whole flat array is bound to LimitedPortInfo items and wrapped in a single
            // PortsInfo labelled "all", so the result always holds exactly one entry.
            var portsInfo = new PortsInfo(MainIpAddressLabel, JArray.Load(reader).ToObject<IEnumerable<LimitedPortInfo>>(serializer));

            return new[] { portsInfo };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
            throw new NotSupportedException();
    }
}
