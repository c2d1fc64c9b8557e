/*
 * Pairs an update's status, missing or reboot pending, with its details, and gives value equality
 * over both.
 */
using System;
using Radar.SystemCollector.IXRITRA.Entities.Windows;

namespace Radar.SystemCollector.Entities.Windows
{
    public sealed class MissingUpdatesInfo : IEquatable<MissingUpdatesInfo>
    {
        public MissingUpdatesInfo(UpdateStatus updateStatus, WindowsUpdateInfo windowsUpdateInfo)
        {
            UpdateStatus = updateStatus;
            WindowsUpdateInfo = windowsUpdateInfo;
        }

        public UpdateStatus UpdateStatus { get; }

        public WindowsUpdateInfo WindowsUpdateInfo { get; }

        /// <summary>
        /// Comparing the details defers to WindowsUpdateInfo.Equals, so list order inside the
        /// update does not affect the result.
        /// </summary>
        public bool Equals(MissingUpdatesInfo other) =>
            other != null && UpdateStatus == other.UpdateStatus && WindowsUpdateInfo.Equals(other.WindowsUpdateInfo);

        public override bool Equals(object obj) => Equals(obj as MissingUpdatesInfo);

        /// <summary>
        /// Combines the status with WindowsUpdateInfo's own hash, matching the fields that Equals
        /// compares.
        /// </summary>
        public override int GetHashCode() => (UpdateStatus, WindowsUpdateInfo).GetHashCode();
    }
}
