/*
 * Minimal contract for a collection mode, exposing which mode type it is.
 */
using Radar.SystemCollector.IXRITRA.Entities;

namespace Radar.SystemCollector.Modes
{
    public interface IMode
    {
        AuthModeType ModeType { get; }
    }
}
