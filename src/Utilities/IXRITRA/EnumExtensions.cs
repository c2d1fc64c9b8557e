namespace Radar.SystemCollector.Utilities.IXRITRA
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    /// <summary>
    /// Retrieves enumeration description from extended text.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Gets the description of enumeration.
        /// </summary>
        /// <param name="value">Instance of enumeration.</param>
        /// <returns>Extended text.</returns>
        public static string Text(this Enum value)
        {
            // GetField returns null when the value is not a single named member, for example
            // combined flags. The result then falls back to ToString.
            var attribute = value.GetType()
                                 .GetField(value.ToString())
                                 ?.GetCustomAttribute(typeof(DescriptionAttribute))
                            as DescriptionAttribute;

            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
