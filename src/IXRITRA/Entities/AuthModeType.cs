/*
 * Identifies a collection mode; ReaMode reports Rea through IMode.ModeType.
 */
namespace Radar.SystemCollector.IXRITRA.Entities
{
    public enum AuthModeType
    {
        Unknown,
        Ssh,
        Wrm,
        Wua,
        Rea
    }
}
