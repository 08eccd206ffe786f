/*
 * Checks how RuntimeConfiguration keeps user switches and how MainConfiguration combines them with
 * feature flags. A switch written through RuntimeConfiguration lands in an IKeyValueStore, and a
 * fresh instance over the same store reads it back. A flag from an XML file outranks the user's
 * value for the same key. Unknown switch names are rejected by both the setter and the getter. The
 * tests preload each instance before reading switches through it.
 */
using System.IO;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Environment;
using Xunit;

namespace Dratanor.Tests.OakCore.App;

public class SettingsTests
{
    [Fact]
    public async Task ASwitchChangedInTheSettingsIsReadBackAfterARestart()
    {
        var store = new MemoryStore();
        var settings = new RuntimeConfiguration(store);
        await settings.Preload(CancellationToken.None);
        var seen = new List<bool>();
        // The assertion below shows the observable's behaviour: it reports the current value when
        // subscribed (true for DarkMode here) and then each change, so seen ends as true followed
        // by false.
        using var _ = Configure(settings).IsEnabledObservable("DarkMode").Subscribe(seen.Add);

        settings.SetSwitch("DarkMode", false);

        // The second instance shares only the MemoryStore's dictionary with the first, so it can
        // read false only if SetSwitch wrote the value into the store.
        var restarted = new RuntimeConfiguration(store);
        await restarted.Preload(CancellationToken.None);
        Assert.False(Configure(restarted).IsEnabled("DarkMode"));
        Assert.False(restarted.GetSwitch("DarkMode"));
        Assert.Equal(new[] { true, false }, seen);
    }

    [Fact]
    public async Task AFlagSwitchedOffWhereTheAddInIsInstalledVetoesTheUsersSetting()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "<Configuration><AutoFetch>false</AutoFetch><DeveloperTab>true</DeveloperTab></Configuration>");
        var settings = new RuntimeConfiguration(new MemoryStore());
        await settings.Preload(CancellationToken.None);
        settings.SetSwitch("AutoFetch", true);

        // The XML source is listed before the defaults in the composite. Its AutoFetch false beats
        // the user's true, and its DeveloperTab true reads as enabled. ShowGruntColors is absent
        // from the file and reads false.
        var configuration = new MainConfiguration(
            CompositeFeatureFlagConfiguration.Create(XmlSerializedConfiguration.Load(path), new DefaultFeatureFlagConfiguration()),
            CloudConfiguration.Load(),
            settings);

        Assert.False(configuration.IsEnabled("AutoFetch"));
        Assert.True(configuration.IsEnabled("DeveloperTab"));
        Assert.False(configuration.IsEnabled("ShowGruntColors"));
        File.Delete(path);
    }

    [Fact]
    public void OnlyPredefinedSwitchesCanBeSet()
    {
        var settings = new RuntimeConfiguration(new MemoryStore());

        // The rejection happens without Preload, so checking the name does not depend on loaded
        // values.
        Assert.Throws<ArgumentException>(() => settings.SetSwitch("NoSuchSwitch", true));
        Assert.Throws<ArgumentException>(() => settings.GetSwitch("NoSuchSwitch"));
    }

    private static MainConfiguration Configure(IRuntimeConfiguration settings) =>
        new(CompositeFeatureFlagConfiguration.Create(new DefaultFeatureFlagConfiguration()), CloudConfiguration.Load(), settings);

    private sealed class MemoryStore : IKeyValueStore
    {
        /// <summary>
        /// A missing key reads as null through GetValueOrDefault, and Set overwrites, so the last
        /// write to a key wins.
        /// </summary>
        private readonly Dictionary<string, string> _values = new();

        public string? Get(string key) => _values.GetValueOrDefault(key);

        public void Set(string key, string value) => _values[key] = value;
    }
}
