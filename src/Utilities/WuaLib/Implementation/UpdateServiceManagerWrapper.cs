namespace Radar.SystemCollector.Utilities.WuaLib.Implementation
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using NLog;
    using Radar.SystemCollector.Entities.Windows;
    using WUApiLib;

    /// <summary>
    /// Provides capabilities for Windows update services integration.
    /// </summary>
    public sealed class UpdateServiceManagerWrapper : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateServiceManagerWrapper"/> class.
        /// </summary>
        public UpdateServiceManagerWrapper()
        {
            try
            {
                Manager = (IUpdateServiceManager)Activator.CreateInstance(Type.GetTypeFromProgID("Microsoft.Update.ServiceManager"));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Unable to create Windows updates service manager instance.");
            }

            // Computed once here; it does not change later, even after Dispose clears Manager.
            this.IsServiceManagerAvailable = Manager != null;
        }

        /// <summary>
        /// Gets an instance of <see cref="IUpdateServiceManager" /> class.
        /// </summary>
        public IUpdateServiceManager Manager { get; private set; }

        /// <summary>
        /// Gets a value indicating whether service manager is available (<see langword="true" />) or not (<see langword="false" />).
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if available; otherwise, <see langword="false" />.
        /// </value>
        public bool IsServiceManagerAvailable { get; }

        /// <summary>
        /// Gets a value indicating whether service was added temporarily (<see langword="true" />) - otherwise <see langword="false" />.
        /// </summary>
        public bool IsServiceAddedTemporarily { get; private set; }

        /// <summary>
        /// Gets current Windows update service status.
        /// </summary>
        /// <param name="serviceId">ID of the update service.</param>
        /// <returns>Update service status.</returns>
        public UpdateServiceStatus GetServiceStatus(Guid serviceId)
        {
            IUpdateServiceCollection updateServices;
            try
            {
                // A failure while reading the service list gives Unknown, which keeps it apart
                // from a confirmed Absent.
                updateServices = this.Manager.Services;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Cannot obtain services from update service manager.");
                return UpdateServiceStatus.Unknown;
            }

            // Each ServiceID string is parsed to a Guid before comparing, so letter case and brace
            // formatting do not affect the match.
            bool isServiceExists = updateServices.Cast<IUpdateService>()
                                                 .Select(us => us.ServiceID)
                                                 .Any(g => new Guid(g).Equals(serviceId));

            return isServiceExists ? UpdateServiceStatus.Present : UpdateServiceStatus.Absent;
        }

        /// <summary>
        /// Adds the service temporarily; <see cref="IsServiceAddedTemporarily" /> tells whether it was registered.
        /// </summary>
        /// <param name="serviceId">The service identifier.</param>
        /// <param name="isAdminRun">Whether the run has administrative privileges, which adding the service needs.</param>
        public void AddService(Guid serviceId, bool isAdminRun)
        {
            IsServiceAddedTemporarily = ((UpdateServiceManager)Manager).TryAddService(serviceId, isAdminRun);
        }

        /// <summary>
        /// Removes temporarily added service.
        /// </summary>
        /// <param name="serviceId">The service identifier.</param>
        public void RemovesServiceIfNecessary(Guid serviceId)
        {
            // Only a service marked as added temporarily is removed; otherwise this call does
            // nothing.
            if (!IsServiceAddedTemporarily)
            {
                return;
            }

            string stringId = serviceId.ToString();

            try
            {
                this.Manager.RemoveService(stringId);
            }
            catch (Exception ex)
            {
                // A failed removal is logged as a warning and not thrown, so cleanup never stops
                // the caller.
                Log.Warn(ex, $"Unable to remove service with id of: {stringId} from the Update service manager.");
                return;
            }

            Log.Debug($"Service with id of {stringId} removed from the Update service manager successfully.");
        }

        /// <inheritdoc />
        /// <summary>
        /// Releases all resources used by this <see cref="UpdateServiceManagerWrapper"/> instance.
        /// </summary>
        public void Dispose()
        {
            // Manager is cleared after release, so calling Dispose twice does nothing.
            if (Manager == null)
            {
                return;
            }

            Marshal.FinalReleaseComObject(Manager);
            Manager = null;
        }

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    }
}
