/*
 * Says why an update is listed: not yet installed, or installed and waiting for a restart.
 */
namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    public enum UpdateStatus
    {
        Missing = 0,
        RebootPending = 1
    }
}
