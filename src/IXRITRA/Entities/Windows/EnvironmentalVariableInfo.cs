namespace Radar.SystemCollector.IXRITRA.Entities.Windows
{
    /// <summary>
    /// Information about EnvironmentalVariable that contains installation of Tomcat.
    /// </summary>
    public class EnvironmentalVariableInfo
    {
        /// <summary>
        /// Scope of Environment 
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// Name of Environment variable
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Value of named Environment Variable
        /// </summary>
        public string Value { get; set; }
    }
}
