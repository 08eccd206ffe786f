/*
 * Declares the project's source-generated System.Text.Json context, which gives the serializer
 * type metadata at build time so it does not have to inspect types by reflection when the program
 * runs. Every type that reaches the serializer through this context must appear in one of the
 * JsonSerializable attributes. Simple values such as string, double, long and DateTime are
 * included because they can be read or written as top-level values. The v2 alias keeps
 * v2.SoftwareMetric separate from the plain SoftwareMetric, which resolves through the Metrics.v1
 * import. The two aliased interfaces are bound to the Metrics namespace, so a same-named type in
 * an imported namespace cannot make those names ambiguous. The fully qualified UserGuide names
 * work the same way and always resolve to that namespace.
 */
using System;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.Ai;
using Dratanor.WebApi.Models.Configurations;
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.FeatureFlags;
using Dratanor.WebApi.Models.Metrics.v1;
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.V1;
using Dratanor.WebApi.Models.StylePreferences;
using Dratanor.WebApi.Models.UserGuide;
using ISoftwareMetricEvent = Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent;
using ISoftwareMetric = Dratanor.WebApi.Models.Metrics.ISoftwareMetric;
using v2 = Dratanor.WebApi.Models.Metrics.v2;

namespace Dratanor.WebApi.Models.Converters;

// These options apply to every listed type. When reading, property names match regardless of case,
// so "UserId", "userId" and "userid" all fill the same property. When writing, names are
// camelCased and the output has no indentation. A family is often listed as its interface plus
// each concrete and Unknown type, so every one of them gets its own metadata. If you add a new
// model or subtype, you must also add it to this list. A type that is not listed has no metadata
// in this context, and serializing it through the context fails at run time. The class is partial
// and empty because the source generator writes the other part.
[JsonSourceGenerationOptions(
    PropertyNameCaseInsensitive = true,
    WriteIndented = false,
    PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase)]
[JsonSerializable(typeof(AutoLoginState))]
[JsonSerializable(typeof(AutoLoginResult))]
[JsonSerializable(typeof(BuildIdentifier))]
[JsonSerializable(typeof(string))]
[JsonSerializable(typeof(double))]
[JsonSerializable(typeof(long))]
[JsonSerializable(typeof(DateTime))]
[JsonSerializable(typeof(Color))]
[JsonSerializable(typeof(LicenseResult))]
[JsonSerializable(typeof(PersistentGrantResult))]
[JsonSerializable(typeof(ReleaseVersion))]
[JsonSerializable(typeof(SlideGenerationModel))]
[JsonSerializable(typeof(UpdateVersionInformation))]
[JsonSerializable(typeof(VersionNumber))]
[JsonSerializable(typeof(CheckVersionResult))]
[JsonSerializable(typeof(VersionReleaseNote))]
[JsonSerializable(typeof(RemoteResourceResult))]
[JsonSerializable(typeof(Pen))]
[JsonSerializable(typeof(ConfigurationResult))]
[JsonSerializable(typeof(FeatureFlagState))]
[JsonSerializable(typeof(FeatureFlagResult))]
[JsonSerializable(typeof(RemoteResourceQueryResult))]
[JsonSerializable(typeof(AuthenticationIdentity))]
[JsonSerializable(typeof(PartialPasswordToken))]
[JsonSerializable(typeof(IColorScheme))]
[JsonSerializable(typeof(DiscreteColorScheme))]
[JsonSerializable(typeof(UnknownColorScheme))]
[JsonSerializable(typeof(IStylePreference))]
[JsonSerializable(typeof(BoolStylePreference))]
[JsonSerializable(typeof(ColorCollectionStylePreference))]
[JsonSerializable(typeof(ColorSchemeStylePreference))]
[JsonSerializable(typeof(ColorStylePreference))]
[JsonSerializable(typeof(DoubleStylePreference))]
[JsonSerializable(typeof(UnknownStylePreference))]
[JsonSerializable(typeof(IRemoteResource))]
[JsonSerializable(typeof(UnknownRemoteResource))]
[JsonSerializable(typeof(MediaContent))]
[JsonSerializable(typeof(VectorImage))]
[JsonSerializable(typeof(VectorUnit))]
[JsonSerializable(typeof(IBrush))]
[JsonSerializable(typeof(UnknownBrush))]
[JsonSerializable(typeof(SolidColorBrush))]
[JsonSerializable(typeof(ILicenseUnitInformation))]
[JsonSerializable(typeof(BusinessFreeLicenseUnitInformation))]
[JsonSerializable(typeof(BusinessLightLicenseUnitInformation))]
[JsonSerializable(typeof(BusinessSubscriptionLicenseUnitInformation))]
[JsonSerializable(typeof(BusinessTrialAdminLicenseUnitInformation))]
[JsonSerializable(typeof(BusinessTrialMemberLicenseUnitInformation))]
[JsonSerializable(typeof(PersonalFreeLicenseUnitInformation))]
[JsonSerializable(typeof(PersonalSubscriptionLicenseUnitInformation))]
[JsonSerializable(typeof(PersonalToolsLicenseUnitInformation))]
[JsonSerializable(typeof(PersonalTrialLicenseUnitInformation))]
[JsonSerializable(typeof(UnknownLicenseUnitInformation))]
[JsonSerializable(typeof(ISlideGenerationRequest))]
[JsonSerializable(typeof(SlideGenerationRequest))]
[JsonSerializable(typeof(ISlideGenerationResponse))]
[JsonSerializable(typeof(SlideGenerationDeprecatedResponse))]
[JsonSerializable(typeof(SlideGenerationResponse))]
[JsonSerializable(typeof(ISoftwareMetric))]
[JsonSerializable(typeof(SoftwareMetric))]
[JsonSerializable(typeof(v2.SoftwareMetric))]
[JsonSerializable(typeof(ISoftwareMetricEvent))]
[JsonSerializable(typeof(SoftwareMetricEvent))]
[JsonSerializable(typeof(Dratanor.WebApi.Models.UserGuide.ICondition))]
[JsonSerializable(typeof(TrialDaysLeftCondition))]
[JsonSerializable(typeof(MetadataValueCondition))]
[JsonSerializable(typeof(UnknownCondition))]
[JsonSerializable(typeof(Dratanor.WebApi.Models.UserGuide.IContent))]
[JsonSerializable(typeof(CompactWizardContent))]
[JsonSerializable(typeof(UnknownContent))]
[JsonSerializable(typeof(Dratanor.WebApi.Models.UserGuide.WizardContent))]
[JsonSerializable(typeof(NotificationContent))]
[JsonSerializable(typeof(Dratanor.WebApi.Models.UserGuide.UserGuideItem))]
[JsonSerializable(typeof(Dratanor.WebApi.Models.UserGuide.UserGuideResult))]
[JsonSerializable(typeof(Dratanor.WebApi.Models.UserGuide.ITrigger))]
[JsonSerializable(typeof(ActionMetricTrigger))]
[JsonSerializable(typeof(AnyTrigger))]
[JsonSerializable(typeof(StartupTrigger))]
[JsonSerializable(typeof(UnknownTrigger))]
[JsonSerializable(typeof(IWizardStep))]
[JsonSerializable(typeof(ImageWizardStep))]
[JsonSerializable(typeof(FullImageWizardStep))]
[JsonSerializable(typeof(YoutubeWizardStep))]
[JsonSerializable(typeof(UnknownWizardStep))]
[JsonSerializable(typeof(ImageDescriptionWizardStep))]
[JsonSerializable(typeof(TitleDescriptionWizardStep))]
[JsonSerializable(typeof(IVersionResult))]
[JsonSerializable(typeof(VersionUpdateAvailableResult))]
[JsonSerializable(typeof(VersionUpToDateResult))]
public partial class ModelJsonContext : JsonSerializerContext
{
}
