namespace Radar.SystemCollector.Utilities.ManagementObject.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management;
    using NLog;

    /// <summary>
    /// Provides an ability to get values from Windows Management Objects.
    /// </summary>
    public static class ManagementObjectUtilities
    {
        /// <summary>
        /// This method allows to get multiple values of multiple instances of a class.
        /// </summary>
        /// <param name="className">Management class name.</param>
        /// <param name="propertiesToGet">Multiple class properties.</param>
        /// <returns>Nested collection of values grouped by every particular instance.</returns>
        public static IEnumerable<Dictionary<string, string>> GetClassMultipleInstancesValues(string className, string[] propertiesToGet)
        {
            // This is an iterator: WMI is queried only when enumeration starts, and the using
            // blocks run when enumeration ends or the enumerator is disposed early.
            using (var managementClass = new ManagementClass(className))
            {
                if (!TryGetClassInstances(managementClass, out var instances))
                {
                    yield break;
                }

                using (instances)
                {
                    foreach (var instance in instances)
                    {
                        // Each instance is disposed once the consumer moves past it, so the
                        // dictionary has to be built before the yield.
                        using (instance)
                        {
                            // Distinct and the empty-name filter prevent ToDictionary from
                            // throwing on duplicate keys. A null property list gives one empty
                            // dictionary per instance.
                            yield return propertiesToGet?.Where(p => !string.IsNullOrEmpty(p))
                                                         .Distinct()
                                                         .ToDictionary(p => p, p => GetPropertyValueFromInstance(instance, p)) ?? new Dictionary<string, string>();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method allows to get multiple values of multiple instances of a class and returns a linear collection.
        /// </summary>
        /// <param name="className">Management class name.</param>
        /// <param name="valueName">Property name.</param>
        /// <returns>Linear collection of values.</returns>
        public static IEnumerable<string> GetClassValues(string className, string valueName)
        {
            // Instances whose value is empty are skipped, so the result can be shorter than the
            // instance count.
            return GetClassMultipleInstancesValues(className, new[] { valueName })
                   .Where(v => v.Values.Any(el => !string.IsNullOrEmpty(el)))
                   .Select(v => v.Values.First());
        }

        /// <summary>
        /// Returns single value of desired property from class.
        /// </summary>
        /// <param name="className">Class name.</param>
        /// <param name="valueName">Property name.</param>
        /// <returns>A desired property as a string.</returns>
        public static string GetClassSingleValue(string className, string valueName)
        {
            // FirstOrDefault stops after the first non-empty value and disposes the iterator,
            // which releases the WMI objects early. No value gives an empty string.
            return GetClassValues(className, valueName).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Returns all instances of a class.
        /// </summary>
        /// <param name="managementClass">Management class.</param>
        /// <param name="managementCollection">Output management collection objects.</param>
        /// <returns><see langword="true"/> if collection does not need to be empty. In error cases return <see langword="false"/>.</returns>
        private static bool TryGetClassInstances(ManagementClass managementClass, out ManagementObjectCollection managementCollection)
        {
            managementCollection = null;
            try
            {
                // GetInstances can fail on a bad class name or access rights; every such failure
                // is logged and reported as false.
                managementCollection = managementClass.GetInstances();
                return true;
            }
            catch (ManagementException ex)
            {
                Logger.Error(ex, $"Getting instances for a class {managementClass?.Path?.ClassName} has failed with error code of: {ex.ErrorCode}.");
            }
            catch (SystemException ex)
            {
                Logger.Error(ex, $"Getting instances for a class {managementClass?.Path?.ClassName} has failed.");
            }

            return false;
        }

        /// <summary>
        /// Gets management object property value from instance.
        /// </summary>
        /// <param name="instance">Instance of management observer.</param>
        /// <param name="valueName">Property name.</param>
        /// <returns>Desired value.</returns>
        private static string GetPropertyValueFromInstance(ManagementBaseObject instance, string valueName)
        {
            try
            {
                // Convert.ToString turns a null property into an empty string; trailing '\0'
                // characters are removed like in registry strings.
                return Convert.ToString(instance.GetPropertyValue(valueName)).TrimEnd('\0');
            }
            catch (ManagementException ex)
            {
                Logger.Error(ex, $"Trying to get instance property {valueName} of a class {instance?.ClassPath.ClassName} has failed with error code of: {ex.ErrorCode}.");
            }

            return string.Empty;
        }

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
