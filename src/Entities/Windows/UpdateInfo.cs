/*
 * Pairs an update status with Windows update details as an immutable value whose equality and hash
 * both depend on the two values together.
 */
using Radar.SystemCollector.IXRITRA.Entities.Windows;

namespace Radar.SystemCollector.Entities.Windows
{
    public sealed class UpdateInfo : System.IEquatable<UpdateInfo>
    {
        public UpdateInfo(UpdateStatus updateStatus, WindowsUpdateInfo windowsUpdateInfo)
        {
            UpdateStatus = updateStatus;
            WindowsUpdateInfo = windowsUpdateInfo;
        }

        public UpdateStatus UpdateStatus { get; }

        public WindowsUpdateInfo WindowsUpdateInfo { get; }

        public bool Equals(UpdateInfo other)
        {
            return other != null &&
                UpdateStatus == other.UpdateStatus &&
                WindowsUpdateInfo.Equals(other.WindowsUpdateInfo);
        }

        /// <summary>
        /// Any object that is not an UpdateInfo becomes null through "as", which the typed overload
        /// then answers with false.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as UpdateInfo);

        /// <summary>
        /// Hashes the same two values that Equals compares, so equal instances get equal hashes.
        /// </summary>
        public override int GetHashCode() => (UpdateStatus, WindowsUpdateInfo).GetHashCode();
    }
}
