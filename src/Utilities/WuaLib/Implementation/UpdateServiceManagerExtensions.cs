/*
 * Queries, registers and unregisters Windows Update services by GUID through the
 * IUpdateServiceManager2 interface of a service manager, turning COM failures into logged status
 * values or false results. TryAddService attempts registration only when the caller reports an
 * administrator run. TryRemoveService does nothing unless its isServiceAdded flag is true, so
 * passing it TryAddService's result removes only a service that call registered.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using NLog;
using Radar.SystemCollector.Entities.Windows;
using WUApiLib;

namespace Radar.SystemCollector.Utilities.WuaLib.Implementation
{
    public static class UpdateServiceManagerExtensions
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public static UpdateServiceStatus GetServiceStatus(this UpdateServiceManager updateServiceManager, Guid serviceId)
        {
            IUpdateServiceCollection services;
            try
            {
                // The cast and the Services read both sit inside the try, so a manager without
                // this interface yields Unknown rather than an exception.
                services = ((IUpdateServiceManager2)updateServiceManager).Services;
            }
            catch (Exception e)
            {
                Log.Error(e, "Cannot obtain services from update service manager.");
                return UpdateServiceStatus.Unknown;
            }

            // Present when any registered service ID parses to a GUID equal to serviceId; Absent
            // otherwise, including for an empty collection.
            return services.Cast<IUpdateService>()
                           .Select(us => us.ServiceID)
                           .Any(g => new Guid(g).Equals(serviceId)) ? UpdateServiceStatus.Present : UpdateServiceStatus.Absent;
        }
        
        public static bool TryAddService(this UpdateServiceManager updateServiceManager, Guid serviceId, 
                                         bool isAdminRun = false)
        {
            var id = serviceId.ToString();

            if (!isAdminRun)
            {
                Log.Debug($"Not enough privileges to employ service with id of: {id} properly.");
                Log.Info($"Run with insufficient privileges, thus some findings could be missing.");
                return false;
            }

            IUpdateServiceRegistration serviceRegistration = null;
            try
            {
                // Registers with online registration allowed and an empty authorization cab path;
                // on an exception serviceRegistration stays null and the method returns false.
                serviceRegistration = ((IUpdateServiceManager2)updateServiceManager).AddService2(id,
                                                                       (int)AddServiceFlag.asfAllowOnlineRegistration,
                                                                       string.Empty);
            }
            catch (Exception e)
            {
                Log.Warn(e, $"Unable to add service with id of: {id} to the Update service manager.");
                // Only an ExternalException whose message contains this specific error code gets
                // the extra restart advice.
                if (e is ExternalException && e.Message.Contains("0x80248014"))
                {
                    Log.Warn($"Some findings could be missing. If this warning message continues to occur please, restart " +
                              "Windows Update service (or simply a machine itself).");
                }
            }

            // True only when the registration reports usrsRegistered; a null registration or any
            // other state returns false.
            if (serviceRegistration?.RegistrationState != UpdateServiceRegistrationState.usrsRegistered)
                return false;

            Log.Debug($"Service with id of {id} added to the Update service manager successfully.");
            return true;
        }

        public static bool TryRemoveService(this UpdateServiceManager updateServiceManager, Guid serviceId, 
            bool isServiceAdded = false)
        {
            // Without a prior successful add, no removal is attempted and the result is false.
            if (!isServiceAdded)
                return false;

            var id = serviceId.ToString();
            try
            {
                ((IUpdateServiceManager2)updateServiceManager).RemoveService(id);
            }
            catch (Exception e)
            {
                Log.Warn(e, $"Unable to remove service with id of: {id} from the Update service manager.");
                return false;
            }
            Log.Debug($"Service with id of {id} removed from the Update service manager successfully.");
            return true;
        }
    }
}
