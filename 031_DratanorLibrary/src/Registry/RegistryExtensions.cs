using System;
using Microsoft.Win32;

namespace Dratanor.Library.Registry
{
    /// <summary>
    /// Extension methods for the <see cref="IRegistry" /> interface.
    /// </summary>
    public static class RegistryExtensions
    {
        /// <summary>
        /// Gets the enum value from the Windows registry.
        /// </summary>
        /// <param name="registry">The registry.</param>
        /// <param name="hive">The registry hive.</param>
        /// <param name="key">The registry key.</param>
        /// <param name="valueName">The value name.</param>
        /// <returns>
        /// A nullable TEnum value representing the retrieved enum, or null if the value is not found or cannot be
        /// converted.
        /// </returns>
        public static TEnum? GetEnum<TEnum>(this IRegistry registry, RegistryHive hive, string key,
            string valueName) where TEnum : struct
        {
            string content = registry.GetString(hive, key, valueName);
            // Parsing ignores case and also accepts numeric text and comma-separated names. For
            // example, "5" parses even when 5 is not a defined member. A missing or unparseable
            // value yields null.
            if (content != null && Enum.TryParse(content, true, out TEnum value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Sets a nullable enum value in the Windows registry.
        /// </summary>
        /// <param name="registry">The registry.</param>
        /// <param name="hive">The registry hive.</param>
        /// <param name="key">The registry key.</param>
        /// <param name="valueName">The value name.</param>
        /// <param name="value">The nullable enum value to be set.</param>
        public static void SetEnum<TEnum>(this IRegistry registry, RegistryHive hive, string key, string valueName,
            TEnum? value) where TEnum : struct
        {
            // Null passes null to SetString. Otherwise the enum's ToString text is written: a
            // name, a comma-separated list, or a number. GetEnum can read each of these back.
            registry.SetString(hive, key, valueName, value?.ToString());
        }
    }
}
