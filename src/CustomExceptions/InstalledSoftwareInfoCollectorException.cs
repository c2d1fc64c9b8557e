/*
 * Exception type for failures while gathering installed software data. It carries only a message,
 * and its protected constructor lets the serialization runtime rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace Radar.SystemCollector.CustomExceptions
{
    [Serializable]
    public class InstalledSoftwareInfoCollectorException : Exception
    {
        public InstalledSoftwareInfoCollectorException(string message)
            : base(message)
        {
        }

        protected InstalledSoftwareInfoCollectorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
