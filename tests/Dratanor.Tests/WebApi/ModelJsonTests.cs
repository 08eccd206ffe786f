/*
 * Round-trips the web API models through the generated ModelJsonContext and checks that
 * polymorphic members, unknown type tags and unknown properties read as expected. RoundTrip
 * serializes and deserializes with the same JsonTypeInfo, so an equal result shows that the
 * members survive both directions. Some models also go through Newtonsoft.Json, to show that the
 * converters for that serializer read what they write. Unknown tags are handled two ways. A
 * licence unit falls back to UnknownLicenseUnitInformation, and a bare version result reads as
 * VersionUpToDateResult, while an unknown user guide trigger is refused.
 */
using System.Collections.Immutable;
using System.Text.Json;
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.Configurations;
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.FeatureFlags;
using Dratanor.WebApi.Models.Metrics;
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.RemoteResources.V1;
using Dratanor.WebApi.Models.StylePreferences;
using Dratanor.WebApi.Models.UserGuide;
using Xunit;

namespace Dratanor.Tests.WebApi;

/// <summary>
/// The web API models travel through ModelJsonContext and the converters the types name.
/// </summary>
public class ModelJsonTests
{
    private static T RoundTrip<T>(T value, System.Text.Json.Serialization.Metadata.JsonTypeInfo<T> typeInfo)
        => JsonSerializer.Deserialize(JsonSerializer.Serialize(value, typeInfo), typeInfo);

    [Fact]
    public void LicenseResultKeepsItsUnitThroughTheContext()
    {
        var paidUntil = new DateTime(2031, 5, 4, 0, 0, 0, DateTimeKind.Utc);
        // The unit is the business subscription kind, so its type tag, its UTC paid-until time and
        // its auto-renew status must all survive the trip.
        var license = new LicenseResult(LicenseCapability.Export | LicenseCapability.Edit, 1_900_000_000, "c2ln",
            new BusinessSubscriptionLicenseUnitInformation(true, "L-1", "Org", paidUntil, SubscriptionStatus.AutoRenewOff));

        Assert.Equal(license, RoundTrip(license, ModelJsonContext.Default.LicenseResult));
    }

    [Fact]
    public void UnknownLicenseUnitTypeReadsAsUnknown()
    {
        // The unit's type tag matches no known kind and its extra member holds nested arrays and
        // objects, which must be skipped without throwing.
        var json = "{\"capabilities\":1,\"renewBefore\":2,\"signature\":\"s\",\"unit\":{\"type\":\"galactic\",\"extra\":[1,{\"a\":2}]}}";

        var license = JsonSerializer.Deserialize(json, ModelJsonContext.Default.LicenseResult);

        Assert.IsType<UnknownLicenseUnitInformation>(license.Unit);
        // The integer in capabilities is expected to read as Manipulation, so the members outside
        // the unit still read even though the unit is unknown.
        Assert.Equal(LicenseCapability.Manipulation, license.Capabilities);
    }

    [Fact]
    public void ConfigurationKeepsFlagsAndEveryKindOfStylePreference()
    {
        var scheme = new DiscreteColorScheme(Guid.NewGuid(), "Brand", ImmutableArray.Create(((byte)1, (byte)2, (byte)3, (byte)255)));
        // One preference of each kind is listed so that the polymorphic IStylePreference list
        // writes and reads every kind; the color scheme preference refers to its scheme by key.
        var configuration = new ConfigurationResult(
            ImmutableArray.Create(new FeatureFlagState("ai", true), new FeatureFlagState("beta", false)),
            ImmutableArray.Create<IStylePreference>(
                new ColorSchemeStylePreference("schemes", ImmutableArray.Create<IColorScheme>(scheme), scheme.Key),
                new ColorCollectionStylePreference("colors", ImmutableArray.Create(((byte)9, (byte)8, (byte)7, (byte)6))),
                new DoubleStylePreference("gap", 2.5),
                new BoolStylePreference("snap", true),
                new ColorStylePreference("accent", 10, 20, 30, 40)));

        Assert.Equal(configuration, RoundTrip(configuration, ModelJsonContext.Default.ConfigurationResult));
    }

    [Fact]
    public void UserGuideKeepsTriggersConditionsAndContent()
    {
        // AnyTrigger nests a startup trigger and an action metric trigger, and the wizard holds
        // one step of each kind, so every trigger, condition and step type is written and read
        // back.
        var item = new UserGuideItem("welcome",
            new AnyTrigger(ImmutableArray.Create<ITrigger>(new StartupTrigger(), new ActionMetricTrigger(Guid.NewGuid()))),
            ImmutableArray.Create<ICondition>(new TrialDaysLeftCondition(3), new MetadataValueCondition("plan", "trial")),
            new WizardContent(ImmutableArray.Create<IWizardStep>(
                new ImageWizardStep("text", "img", "next"), new YoutubeWizardStep("watch", "yt", "done"),
                new TitleDescriptionWizardStep("title", "body", "ok"))));
        // The second item uses notification content and an empty condition list, which must also
        // read back equal.
        var guide = new UserGuideResult(ImmutableArray.Create(item,
            new UserGuideItem("note", new StartupTrigger(), ImmutableArray<ICondition>.Empty, new NotificationContent("https://x.test", "Open", "Hi"))));

        Assert.Equal(guide, RoundTrip(guide, ModelJsonContext.Default.UserGuideResult));
    }

    [Fact]
    public void UnknownTriggerTypeIsRefused()
    {
        // Unlike the licence unit, an unknown trigger type has no fallback, so deserializing
        // throws JsonException.
        var json = "{\"items\":[{\"id\":\"a\",\"trigger\":{\"type\":\"moon\"},\"conditions\":[],\"content\":{\"type\":\"unknown\"}}]}";

        Assert.Throws<JsonException>(() => JsonSerializer.Deserialize(json, ModelJsonContext.Default.UserGuideResult));
    }

    [Fact]
    public void VectorImageKeepsUnitsBrushesAndPens()
    {
        // The two units cover a solid brush with a pen and the UnknownBrush with Pen.None, under
        // both fill rules.
        var image = new VectorImage(RemoteResourceType.Icon, 20, 30, ImmutableArray.Create(
            new VectorUnit("M0 0L1 1Z", FillRule.Nonzero, new SolidColorBrush(new Color(1, 2, 3, 4)), new Pen(new Color(5, 6, 7, 8), 1.5)),
            new VectorUnit("M2 2L3 3Z", FillRule.EvenOdd, new UnknownBrush(), Pen.None)));
        var result = new RemoteResourceResult("id-1", "Arrow", image);

        var read = RoundTrip(result, ModelJsonContext.Default.RemoteResourceResult);

        Assert.Equal(result, read);
        // The resource type is also checked on its own, through the RemoteResource member of the
        // result read back.
        Assert.Equal(RemoteResourceType.Icon, read.RemoteResource.ResourceType);
    }

    [Fact]
    public void AUnitWithoutAPenStillCompares()
    {
        var image = new VectorImage(RemoteResourceType.Icon, 20, 30, ImmutableArray.Create(
            new VectorUnit("M0 0L1 1Z", FillRule.Nonzero, new SolidColorBrush(new Color(1, 2, 3, 4)), null)));
        var result = new RemoteResourceResult("id-1", "Square", image);

        Assert.Equal(result, RoundTrip(result, ModelJsonContext.Default.RemoteResourceResult));
    }

    [Fact]
    public void UnknownPropertiesWithNestedValuesAreSkipped()
    {
        // The same extra member, holding a nested object and array, is put among the known
        // properties of four different models, and each must read as the value built from its
        // known properties alone.
        const string extra = "\"extra\":{\"name\":\"x\",\"list\":[1,{\"a\":2}]}";
        var key = Guid.NewGuid();

        Assert.Equal(new DiscreteColorScheme(key, "Brand", ImmutableArray.Create(((byte)1, (byte)2, (byte)3, (byte)4))),
            JsonSerializer.Deserialize("{\"type\":\"discrete-colorscheme\"," + extra + ",\"key\":\"" + key + "\",\"name\":\"Brand\",\"colors\":[{\"red\":1,\"green\":2,\"blue\":3,\"alpha\":4}]}",
                ModelJsonContext.Default.IColorScheme));
        // IRemoteResource is picked by the schema member rather than a type member, and mediaType
        // is written as the enum's integer value.
        Assert.Equal(new MediaContent(RemoteResourceType.Logo, MediaType.Png, new byte[] { 1, 2 }),
            JsonSerializer.Deserialize("{\"schema\":\"urn:schemas-grunt:remoteresources.mediacontent.v1\"," + extra + ",\"resourceType\":0,\"mediaType\":" + (int)MediaType.Png + ",\"mediaBytes\":\"AQI=\"}",
                ModelJsonContext.Default.IRemoteResource));
        Assert.Equal(new ImageWizardStep("text", "img", "next"),
            JsonSerializer.Deserialize("{\"type\":\"image\"," + extra + ",\"text\":\"text\",\"imageId\":\"img\",\"nextText\":\"next\"}", ModelJsonContext.Default.IWizardStep));
        // The resources read as tuples of identifier, friendly name and resource type, with the
        // extra member skipped.
        Assert.Equal(new RemoteResourceQueryResult(ImmutableArray.Create(("id", "Name", RemoteResourceType.Icon))),
            JsonSerializer.Deserialize("{\"resources\":[{\"identifier\":\"id\"," + extra + ",\"friendlyName\":\"Name\",\"resourceType\":1}]}",
                ModelJsonContext.Default.RemoteResourceQueryResult));
    }

    [Fact]
    public void AMetricWithATwoPartVersionReadsBack()
    {
        // A Version built from two parts leaves Build and Revision at -1, and both serializers
        // must still read it back equal.
        ISoftwareMetric metric = Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric.Create("session", "software", new Version(2024, 3), "client", "user");

        Assert.Equal(metric, RoundTrip(metric, ModelJsonContext.Default.ISoftwareMetric));
        Assert.Equal(metric, Newtonsoft.Json.JsonConvert.DeserializeObject<ISoftwareMetric>(Newtonsoft.Json.JsonConvert.SerializeObject(metric)));
    }

    [Fact]
    public void MediaContentKeepsItsBytes()
    {
        var result = new RemoteResourceResult("id-2", "Photo", new MediaContent(RemoteResourceType.Logo, MediaType.Png, new byte[] { 137, 80, 78, 71 }));

        Assert.Equal(result, RoundTrip(result, ModelJsonContext.Default.RemoteResourceResult));
    }

    [Fact]
    public void AnAvailableUpdateKeepsItsVersionAndNotes()
    {
        // The update carries a parsed release version, one release note and its other string
        // members, all of which must come back intact.
        var update = new UpdateVersionInformation(ReleaseVersion.Parse("2024.3-r1-4005"), "https://x.test/a.msi",
            ImmutableArray.Create(new VersionReleaseNote("2024.3", new DateTime(2024, 3, 1, 0, 0, 0, DateTimeKind.Utc), "Faster")),
            "c1", "https://x.test/u.exe", "c2", "run.exe");
        IVersionResult result = new VersionUpdateAvailableResult(ReleaseTrackType.Early, ReleaseTrackGroupPolicy.Stable, update);

        Assert.Equal(result, RoundTrip(result, ModelJsonContext.Default.IVersionResult));
        // An object with only a track and a group policy, neither a known value, reads as
        // VersionUpToDateResult rather than throwing.
        Assert.IsType<VersionUpToDateResult>(JsonSerializer.Deserialize("{\"track\":\"beta\",\"groupPolicy\":\"x\"}", ModelJsonContext.Default.IVersionResult));
    }

    [Fact]
    public void NewtonsoftConvertersReadWhatTheyWrite()
    {
        var grant = new PersistentGrantResult("a@b.test", "FP", "KEY", "Ann");
        var configuration = new ConfigurationResult(ImmutableArray.Create(new FeatureFlagState("ai", true)),
            ImmutableArray.Create<IStylePreference>(new DoubleStylePreference("gap", 2.5)));

        // Both models go through Newtonsoft.Json with no settings, so only the converters the
        // types name are in play.
        Assert.Equal(grant, Newtonsoft.Json.JsonConvert.DeserializeObject<PersistentGrantResult>(Newtonsoft.Json.JsonConvert.SerializeObject(grant)));
        Assert.Equal(configuration, Newtonsoft.Json.JsonConvert.DeserializeObject<ConfigurationResult>(Newtonsoft.Json.JsonConvert.SerializeObject(configuration)));
    }
}
