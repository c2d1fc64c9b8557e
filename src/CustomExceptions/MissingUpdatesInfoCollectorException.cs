/*
 * Exception type for failures while gathering missing update data. It always wraps an inner
 * exception, and its protected constructor supports runtime deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Radar.SystemCollector.CustomExceptions
{
    [Serializable]
    public class MissingUpdatesInfoCollectorException : Exception
    {
        public MissingUpdatesInfoCollectorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected MissingUpdatesInfoCollectorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
