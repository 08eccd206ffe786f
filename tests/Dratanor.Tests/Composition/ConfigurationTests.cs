/*
 * Checks how the program's switches are chosen: the built-in release and debug sets, the XML
 * loader that lays a file over a fallback, and the bootstrap's reading of the integration-test
 * environment variable. Each test makes its own inputs and cleans up. XML goes to a uniquely named
 * temp file that is deleted, and the environment variable is restored.
 */
using System;
using System.IO;
using Dratanor.Oak.Composition;
using Dratanor.Oak.Composition.Configurations;
using IConfiguration = Dratanor.Oak.Core.IConfiguration;
using Xunit;

namespace Dratanor.Tests.Composition
{
    public class ConfigurationTests
    {
        [Fact]
        public void Shipped_switch_sets_keep_the_integration_test_host_off()
        {
            IConfiguration release = new ReleaseConfiguration();
            IConfiguration debug = new DebugConfiguration();

            Assert.False(release.IntegrationTestHost);
            Assert.False(debug.IntegrationTestHost);
            // Debug follows release except for its own overrides.
            Assert.True(release.CheckVersion);
            // Release has CheckVersion on, so debug's false shows its own override.
            Assert.False(debug.CheckVersion);
            Assert.True(debug.DebugEnvironment);
            Assert.Equal(release.Charts, debug.Charts);
        }

        [Fact]
        public void Xml_file_sets_the_switches_it_names_and_the_fallback_the_rest()
        {
            IConfiguration fallback = new ReleaseConfiguration();
            // Switches sit both at top level and inside a Switches element. The upper-case TRUE on
            // ImageModifiers tests the exact-match rule.
            var path = WriteTemp("<Configuration><Switches><Charts>false</Charts></Switches><ImageModifiers>TRUE</ImageModifiers><CheckVersion>False</CheckVersion><DeveloperTab>True</DeveloperTab></Configuration>");
            try
            {
                var configuration = XmlSerializedConfiguration.Load(path, fallback);

                // A file that parses yields a new configuration object, not the fallback.
                Assert.NotSame(fallback, configuration);
                Assert.False(configuration.Charts);
                Assert.False(configuration.CheckVersion);
                Assert.True(configuration.DeveloperTab);
                // Only exact "true"/"True" count as on.
                Assert.False(configuration.ImageModifiers);
                // Switches the file does not name keep the fallback's values.
                Assert.Equal(fallback.LogErrorsToWeb, configuration.LogErrorsToWeb);
                Assert.Equal(fallback.IntegrationTestHost, configuration.IntegrationTestHost);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Missing_or_malformed_xml_gives_the_fallback_whole()
        {
            IConfiguration fallback = new ReleaseConfiguration();
            // The root element is never closed, so the file is malformed.
            var path = WriteTemp("<Configuration><Charts>true</Charts>");
            try
            {
                // Both failures hand back the very fallback instance, not a copy.
                Assert.Same(fallback, XmlSerializedConfiguration.Load(path, fallback));
                Assert.Same(fallback, XmlSerializedConfiguration.Load(path + ".absent", fallback));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Unknown_integration_test_variable_counts_as_not_running()
        {
            const string name = "GruntIntegrationTest";
            var previous = Environment.GetEnvironmentVariable(name);
            try
            {
                // A removed variable and an unrecognised value such as "yes" both map to
                // NotRunning.
                Environment.SetEnvironmentVariable(name, null);
                Assert.Equal(IntegrationTestState.NotRunning, ApplicationBootstrap.GetIntegrationTestState());
                Environment.SetEnvironmentVariable(name, "yes");
                Assert.Equal(IntegrationTestState.NotRunning, ApplicationBootstrap.GetIntegrationTestState());
            }
            finally
            {
                // Restores the previous value, or removes the variable if it was unset, so other
                // tests see the process as before.
                Environment.SetEnvironmentVariable(name, previous);
            }
        }

        private static string WriteTemp(string xml)
        {
            // A new Guid in the name keeps parallel runs from sharing a file.
            var path = Path.Combine(Path.GetTempPath(), $"adapter-configuration-{Guid.NewGuid():N}.xml");
            File.WriteAllText(path, xml);
            return path;
        }
    }
}
