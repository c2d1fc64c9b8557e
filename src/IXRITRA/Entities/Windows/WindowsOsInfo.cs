/*
 * Holds operating system details deserialized from JSON whose keys differ from the property names,
 * and derives display values from them. The raw version, build, product type and update settings
 * are protected and bound through JsonProperty. Public computed properties marked JsonIgnore turn
 * them into a version string, a fully qualified host name, a hardware category label and an update
 * method.
 */
using System;
using Newtonsoft.Json;
using Radar.SystemCollector.Utilities.IXRITRA;

namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    public class WindowsOsInfo
    {
        [JsonProperty(PropertyName = "ProductName")]
        public string Name { get; set; }

        /// <summary>
        /// Joins version and build, so 6.3 and 9600 give "6.3.9600"; a null part interpolates as
        /// empty, giving for example "6.3.".
        /// </summary>
        [JsonIgnore]
        public string Version => $"{CurrentVersion}.{CurrentBuild}";

        [JsonProperty(PropertyName = "ProcessorArchitecture")]
        public string Architecture { get; set; }

        [JsonProperty(PropertyName = "ComputerName")]
        public string WinsName { get; set; }

        [JsonProperty(PropertyName = "MachineDomain")]
        public string DomainName { get; set; }

        [JsonIgnore]
        public string Hostname
        {
            get
            {
                // Both parts are required, and if either is missing the result is empty rather
                // than a name with a dangling dot; "PC01" and "corp.local" give "PC01.corp.local".
                if (string.IsNullOrEmpty(WinsName) || string.IsNullOrEmpty(DomainName))
                {
                    return string.Empty;
                }

                return $"{WinsName}.{DomainName}";
            }
        }

        [JsonIgnore]
        public string Type
        {
            get
            {
                // A numeric product type takes precedence over the name: 1 gives the Workstation
                // label, 2 Domain Controller and 3 Server, while 4, 5 and undefined numbers give
                // an empty string.
                if (!string.IsNullOrEmpty(ProductType)
                    && int.TryParse(ProductType, out int hardwareTypeNumber))
                {
                    if (!Enum.IsDefined(typeof(GeneralHardwareType), hardwareTypeNumber)
                        || hardwareTypeNumber >= (int)GeneralHardwareType.VirtualMachine)
                    {
                        return string.Empty;
                    }

                    return ((GeneralHardwareType)hardwareTypeNumber).Text();
                }

                // With a missing or non-numeric product type the name decides: a name containing
                // "server" in any letter case maps to Server, and any other non-empty name maps to
                // Workstation.
                if (!string.IsNullOrEmpty(Name))
                {
                    return Name.ToLowerInvariant().Contains("server")
                        ? GeneralHardwareType.Server.Text()
                        : GeneralHardwareType.Workstation.Text();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// A fixed value that is not read from the input; it has no JsonIgnore, so it is still
        /// serialized.
        /// </summary>
        public string Manufacturer => "Microsoft Corporation";

        [JsonProperty(PropertyName = "CSDVersion")]
        public string ServicePack { get; set; }

        public string SystemRoot { get; set; }

        public string LastUpdatesDate { get; set; }

        [JsonIgnore]
        public WindowsUpdateOptions UpdateMethod
        {
            get
            {
                // AutoUpdate 0 means automatic updating is on. AutoUpdateOptions 2, 3 or 4 then
                // selects the matching option, and a null or other value falls back to Auto.
                if (AutoUpdate == 0)
                {
                    if (AutoUpdateOptions.HasValue)
                    {
                        switch (AutoUpdateOptions)
                        {
                            case (int)WindowsUpdateOptions.NotifyDownload:
                                return WindowsUpdateOptions.NotifyDownload;
                            case (int)WindowsUpdateOptions.NotifyInstall:
                                return WindowsUpdateOptions.NotifyInstall;
                            case (int)WindowsUpdateOptions.Schedule:
                                return WindowsUpdateOptions.Schedule;
                        }
                    }

                    return WindowsUpdateOptions.Auto;
                }

                // AutoUpdate 1 maps to Manual; null or any other value gives Unknown.
                if (AutoUpdate == 1)
                {
                    return WindowsUpdateOptions.Manual;
                }

                return WindowsUpdateOptions.Unknown;
            }
        }

        public Version WuaVersion { get; set; }

        /// <summary>
        /// The raw fields are protected with JsonProperty so the serializer can fill them, while
        /// callers read the derived properties.
        /// </summary>
        [JsonProperty]
        protected string CurrentVersion { get; set; }

        [JsonProperty]
        protected string CurrentBuild { get; set; }

        [JsonProperty]
        protected int? AutoUpdate { get; set; }

        [JsonProperty]
        protected int? AutoUpdateOptions { get; set; }

        [JsonProperty]
        protected string ProductType { get; set; }
    }
}
