/*
 * Builds a switch set from an XML file and fills any switch the file omits from a fallback set.
 * Load wraps LoadCore so that a missing file or any exception yields the fallback itself. LoadCore
 * fills the private dictionary once. After that, each property looks itself up in the dictionary
 * by the caller member name that GetValue receives, and reads false for any name not stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Dratanor.Oak.Composition.Configurations
{
    // Inside the namespace, so that IConfiguration is the core's switch set and not Composition's.
    using Dratanor.Oak.Core;

    public sealed class XmlSerializedConfiguration : IConfiguration
    {
        /// <summary>
        /// Keyed by IConfiguration property name. It is written only while LoadCore builds the
        /// instance and is only read afterwards.
        /// </summary>
        private readonly Dictionary<string, bool> _map = new Dictionary<string, bool>();

        /// <summary>
        /// Private, so LoadCore is the only way to get an instance.
        /// </summary>
        private XmlSerializedConfiguration()
        {
            
        }

        bool IConfiguration.AlwaysNewUIWindows => GetValue();

        bool IConfiguration.ChartAuxiliaries => GetValue();

        bool IConfiguration.Charts => GetValue();

        bool IConfiguration.CheckVersion => GetValue();

        bool IConfiguration.DebugEnvironment => GetValue();

        bool IConfiguration.DefaultAllowOverflowForCharts => GetValue();

        bool IConfiguration.DeleteDimensions => GetValue();

        bool IConfiguration.DeveloperTab => GetValue();

        bool IConfiguration.DisableSmartSelectionForNative => GetValue();

        bool IConfiguration.DynamicText => GetValue();

        bool IConfiguration.FailOnBindingError => GetValue();

        bool IConfiguration.ImageModifiers => GetValue();

        bool IConfiguration.IntegrationTestHost => GetValue();

        bool IConfiguration.IsDataModifierEnabled => GetValue();

        bool IConfiguration.IsStaticCustomizationStackEnabledInVisualGrid => GetValue();

        bool IConfiguration.LocalWebServer => GetValue();

        bool IConfiguration.LogErrorsToWeb => GetValue();

        bool IConfiguration.MetricsTracking => GetValue();

        bool IConfiguration.PageObjectTemplates => GetValue();

        bool IConfiguration.ReadSpreadsheetML => GetValue();

        bool IConfiguration.SavePageObjectAsTemplate => GetValue();

        bool IConfiguration.ShowGruntColors => GetValue();

        bool IConfiguration.ShowLegacyModifiers => GetValue();

        bool IConfiguration.UnsupportedCharts => GetValue();

        bool IConfiguration.UpdateAllDataConnections => GetValue();

        bool IConfiguration.VisualGridSorting => GetValue();

        bool IConfiguration.WaterfallMoveToBase => GetValue();

        public bool NativeCopyCutCopyPasteDuplicate => GetValue();

        private bool GetValue([CallerMemberName]string? propertyName = null)
        {
            // The compiler passes the calling member's name as the key. A name with no entry gives
            // false rather than an exception.
            return _map.TryGetValue(propertyName, out var value) ? value : false;
        }

        private static IConfiguration LoadCore(string path, IConfiguration fallbackConfiguration)
        {
            // A relative path is resolved against the application's base directory, not the
            // current working directory.
            var fileInfo = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));

            if (!fileInfo.Exists)
            {
                // The fallback object itself is returned, not a copy.
                return fallbackConfiguration;
            }

            var configuration = new XmlSerializedConfiguration();

            using var stream = fileInfo.OpenRead();

            var document = XElement.Load(stream);

            var properties = new Dictionary<string, PropertyInfo>();

            // Collects the switch names. Each name is removed once matched, so this dictionary
            // ends up holding only the names the file still has to supply.
            foreach (var property in typeof(IConfiguration).GetProperties())
            {
                properties[property.Name] = property;
            }

            // Descendants visits elements at any depth in document order, excluding the root.
            // Matching uses only the local name, so XML namespaces are ignored.
            foreach (var node in document.Descendants())
            {
                var name = node.Name.LocalName;

                if (properties.TryGetValue(name, out var property))
                {
                    // Removing the name means only the first element with it counts, and a later
                    // duplicate is skipped.
                    properties.Remove(name);

                    typeof(XmlSerializedConfiguration).GetProperty(property.Name);

                    // Only the exact texts true and True give true. Anything else, such as TRUE or
                    // text with surrounding whitespace, gives false.
                    var propertyValue = node.Value switch
                    {
                        "true" or "True" => true,
                        "false" or "False" => false,
                        _ => false
                    };

                    configuration._map[name] = propertyValue;
                }
            }

            foreach (var property in properties)
            {
                // Reads each switch the file never named from the fallback through the interface
                // property. For example, a file whose only match is a Charts element with text
                // false yields Charts false and every other value from the fallback.
                configuration._map[property.Key] = (bool)property.Value.GetValue(fallbackConfiguration)!;
            }

            return configuration;
        }

        public static IConfiguration Load(string path, IConfiguration fallbackConfiguration)
        {
            try
            {
                return LoadCore(path, fallbackConfiguration);
            }
            catch (Exception)
            {
                // Malformed XML, IO failures and any other exception all discard the partly built
                // set and return the fallback unchanged.
                return fallbackConfiguration;
            }
        }
    }
}
