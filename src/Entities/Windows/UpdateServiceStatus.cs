/*
 * Tells whether the update service was found, not found, or not determined.
 */
namespace Radar.SystemCollector.Entities.Windows
{
    public enum UpdateServiceStatus
    {
        Unknown,
        Present,
        Absent
    }
}
