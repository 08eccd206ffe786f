/*
 * Supplies System.Text.Json contract metadata for several types, with nullable reference
 * annotations switched on for the code below. The collection types are immutable arrays of color
 * schemes, triggers, wizard steps, strings and four-byte tuples. The value types are DateTime,
 * DateTimeOffset, Guid, nullable Guid and Version. Each public property fetches its type info once
 * through Options.GetTypeInfo and keeps it in a backing field. Each Create_ method builds the
 * metadata for a given options instance: it first defers to a converter registered on the options
 * at run time, and otherwise either builds collection metadata from a serialize handler and a
 * CreateRange factory or wraps a built-in value converter. The serialize handlers write arrays
 * element by element straight to a Utf8JsonWriter.
 */
#nullable enable
namespace Dratanor.WebApi.Models.Converters {
	using global::System;
	using global::System.Buffers;
	using global::System.Buffers.Text;
	using global::System.Collections;
	using global::System.Collections.Generic;
	using global::System.Collections.Immutable;
	using global::System.Diagnostics;
	using global::System.Globalization;
	using global::System.IO;
	using global::System.Text.Encodings.Web;
	using global::System.Text.Json;
	using global::System.Text.Json.Nodes;
	using global::System.Text.Json.Serialization;
	using global::System.Text.Json.Serialization.Metadata;
	using global::Dratanor.WebApi.Models.Ai;
	using global::Dratanor.WebApi.Models.Configurations;
	using global::Dratanor.WebApi.Models.FeatureFlags;
	using global::Dratanor.WebApi.Models.Metrics;
	using global::Dratanor.WebApi.Models.Metrics.v1;
	using global::Dratanor.WebApi.Models.Metrics.v2;
	using global::Dratanor.WebApi.Models.RemoteResources;
	using global::Dratanor.WebApi.Models.RemoteResources.V1;
	using global::Dratanor.WebApi.Models.StylePreferences;
	using global::Dratanor.WebApi.Models.UserGuide;

	// These options apply to every type this context describes: output is written on one line with
	// no indentation, property names are written in camel case so a property named FooBar appears
	// as "fooBar", and on read "FooBar", "fooBar" and "FOOBAR" all match that property. Each
	// JsonSerializable attribute adds a root type, and types used inside those roots, such as the
	// arrays and value types handled below, get metadata as well.
	[global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(
		WriteIndented = false,
		PropertyNameCaseInsensitive = true,
		PropertyNamingPolicy = global::System.Text.Json.Serialization.JsonKnownNamingPolicy.CamelCase)]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.AutoLoginState))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.AutoLoginResult))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.BuildIdentifier))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(string))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(double))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(long))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.DateTime))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.V1.Color))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.LicenseResult))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.PersistentGrantResult))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.ReleaseVersion))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Ai.SlideGenerationModel))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UpdateVersionInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.VersionNumber))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.CheckVersionResult))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.VersionReleaseNote))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.RemoteResourceResult))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.V1.Pen))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Configurations.ConfigurationResult))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagState))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagResult))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.RemoteResourceQueryResult))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.AuthenticationIdentity))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.PartialPasswordToken))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.StylePreferences.IColorScheme))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.StylePreferences.DiscreteColorScheme))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.StylePreferences.UnknownColorScheme))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.StylePreferences.IStylePreference))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.StylePreferences.BoolStylePreference))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorCollectionStylePreference))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorSchemeStylePreference))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.StylePreferences.ColorStylePreference))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.StylePreferences.DoubleStylePreference))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.StylePreferences.UnknownStylePreference))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.IRemoteResource))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.UnknownRemoteResource))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.V1.MediaContent))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.V1.VectorImage))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.V1.VectorUnit))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.V1.IBrush))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.V1.UnknownBrush))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.RemoteResources.V1.SolidColorBrush))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.ILicenseUnitInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.BusinessSubscriptionLicenseUnitInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.BusinessTrialAdminLicenseUnitInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.BusinessTrialMemberLicenseUnitInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.PersonalFreeLicenseUnitInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.PersonalSubscriptionLicenseUnitInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.PersonalToolsLicenseUnitInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.PersonalTrialLicenseUnitInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UnknownLicenseUnitInformation))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Ai.ISlideGenerationRequest))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Ai.SlideGenerationRequest))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Ai.ISlideGenerationResponse))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Ai.SlideGenerationDeprecatedResponse))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Ai.SlideGenerationResponse))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Metrics.ISoftwareMetric))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Metrics.v2.SoftwareMetric))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.ICondition))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.TrialDaysLeftCondition))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.MetadataValueCondition))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.UnknownCondition))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.IContent))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.UnknownContent))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.WizardContent))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.NotificationContent))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.UserGuideItem))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.UserGuideResult))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.ITrigger))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.AnyTrigger))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.StartupTrigger))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.UnknownTrigger))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.IWizardStep))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.ImageWizardStep))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.UnknownWizardStep))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.IVersionResult))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.VersionUpdateAvailableResult))]
	[global::System.Text.Json.Serialization.JsonSerializable(typeof(global::Dratanor.WebApi.Models.VersionUpToDateResult))]
	[global::System.CodeDom.Compiler.GeneratedCode("System.Text.Json.SourceGeneration", "8.0.10.46610")]
	public partial class ModelJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver {
		// Writes the array as a JSON array whose items come from
		// ValueTupleByteByteByteByteSerializeHandler, so the JSON shape of each tuple is decided
		// by that handler, not here. Enumerating a default, uninitialized ImmutableArray throws
		// NullReferenceException, so the value passed in must be initialized; an initialized empty
		// array produces [].
		private void ImmutableArrayValueTupleByteByteByteByteSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Immutable.ImmutableArray<(byte, byte, byte, byte)> value) {
			// The opening bracket must be written before any item; with writer validation on, this
			// throws InvalidOperationException if the writer is not at a position where a value
			// may start, for example directly after another value inside an object.
			writer.WriteStartArray();
			foreach (var i in value) {
				ValueTupleByteByteByteByteSerializeHandler(writer, i);
			}
			// Closes the array that was opened above; skipping it would leave the writer at depth
			// one and the JSON incomplete.
			writer.WriteEndArray();
		}

		/// <summary>
		/// Defines the source generated JSON serialization contract metadata for a given type.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>> ImmutableArrayIColorScheme => _ImmutableArrayIColorScheme ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>>)Options.GetTypeInfo(typeof(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>));

		// Builds the metadata for ImmutableArray of IColorScheme under the given options; the
		// result is marked as coming from this context whichever path produced it.
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>> Create_ImmutableArrayIColorScheme(global::System.Text.Json.JsonSerializerOptions options) {
			// When the check reports a type info for a converter that was added to the options at
			// run time, that info is used as is and the collection metadata below is never built,
			// so such a converter fully replaces both the serialize handler and the CreateRange
			// factory.
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>>(options, out JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>> jsonTypeInfo)) {
				var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>> {
					// Returns a default, uninitialized array (IsDefault is true). An array read
					// from JSON is produced by the CreateRange delegate passed in the next
					// statement, not by this creator.
					ObjectCreator = static () => default(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>),
					SerializeHandler = ImmutableArrayIColorSchemeSerializeHandler
				};
				// On read, the elements parsed from the JSON array, each through the IColorScheme
				// metadata, are passed to the delegate, and CreateRange copies them into a new
				// immutable array; for example, a JSON array holding two scheme objects yields an
				// array of length 2, and [] yields an empty but initialized array.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateImmutableEnumerableInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>, global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>(options, objectInfo, static x => global::System.Collections.Immutable.ImmutableArray.CreateRange<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme>(x));
				// JsonTypeInfo.NumberHandling is nullable, so default clears any per-type setting
				// and the number handling configured on the options applies instead.
				jsonTypeInfo.NumberHandling = default;
			}
			// Set on both paths, including the runtime-converter one, so the returned info always
			// names this context as the resolver that produced it.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		// Each element goes through the full serializer with the IColorScheme type info rather
		// than being written directly. As a result, whatever converter or polymorphism settings
		// that info carries apply to every item, and a null element is written as JSON null.
		private void ImmutableArrayIColorSchemeSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.StylePreferences.IColorScheme> value) {
			writer.WriteStartArray();
			foreach (var i in value) {
				// Passing IColorScheme, the interface's own metadata, keeps each item's output
				// governed by that metadata instead of by the item's runtime class.
				global::System.Text.Json.JsonSerializer.Serialize(writer, i, IColorScheme);
			}
			writer.WriteEndArray();
		}

		/// <summary>
		/// Defines the source generated JSON serialization contract metadata for a given type.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>> ImmutableArrayITrigger => _ImmutableArrayITrigger ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>>)Options.GetTypeInfo(typeof(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>));

		// Same construction as for the color schemes, applied to ImmutableArray of ITrigger; only
		// the element type and the serialize handler differ.
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>> Create_ImmutableArrayITrigger(global::System.Text.Json.JsonSerializerOptions options) {
			// A runtime converter for ImmutableArray of ITrigger, if one was added to the options,
			// wins over everything built below.
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>>(options, out JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>> jsonTypeInfo)) {
				var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>> {
					// The uninitialized default is never what deserialization returns; reading
					// builds the array through CreateRange.
					ObjectCreator = static () => default(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>),
					SerializeHandler = ImmutableArrayITriggerSerializeHandler
				};
				// Reading [t1, t2, t3] passes three ITrigger values, each parsed through the
				// ITrigger metadata, to CreateRange, which produces an immutable array of length 3
				// in the same order.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateImmutableEnumerableInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>, global::Dratanor.WebApi.Models.UserGuide.ITrigger>(options, objectInfo, static x => global::System.Collections.Immutable.ImmutableArray.CreateRange<global::Dratanor.WebApi.Models.UserGuide.ITrigger>(x));
				// Null here means the triggers array takes whatever number handling the options
				// specify.
				jsonTypeInfo.NumberHandling = default;
			}
			// Stamps this context as the producing resolver on both the runtime-converter path and
			// the built path.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		// Writes the triggers in array order. The interface metadata handles each item, so this
		// handler does not control which properties a trigger writes.
		private void ImmutableArrayITriggerSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger> value) {
			writer.WriteStartArray();
			foreach (var i in value) {
				// A null trigger in the array is written as JSON null by the serializer; other
				// items go through the ITrigger type info.
				global::System.Text.Json.JsonSerializer.Serialize(writer, i, ITrigger);
			}
			writer.WriteEndArray();
		}

		/// <summary>
		/// Defines the source generated JSON serialization contract metadata for a given type.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>> ImmutableArrayIWizardStep => _ImmutableArrayIWizardStep ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>>)Options.GetTypeInfo(typeof(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>));

		// Builds the metadata for ImmutableArray of IWizardStep under the given options, following
		// the same two paths as the other immutable arrays.
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>> Create_ImmutableArrayIWizardStep(global::System.Text.Json.JsonSerializerOptions options) {
			// If the options already carry a runtime converter for this array type, its type info
			// is returned after only the resolver is set.
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>>(options, out JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>> jsonTypeInfo)) {
				var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>> {
					// Gives an uninitialized array, which deserialization does not hand back;
					// results come from the CreateRange factory.
					ObjectCreator = static () => default(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>),
					SerializeHandler = ImmutableArrayIWizardStepSerializeHandler
				};
				// Steps read from JSON are handed to CreateRange in document order, so a wizard
				// with steps [s1, s2] keeps s1 at index 0.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateImmutableEnumerableInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>, global::Dratanor.WebApi.Models.UserGuide.IWizardStep>(options, objectInfo, static x => global::System.Collections.Immutable.ImmutableArray.CreateRange<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>(x));
				// Leaves number handling unset on this type so the options' setting applies.
				jsonTypeInfo.NumberHandling = default;
			}
			// Both paths reach this assignment, so no returned info lacks an originating resolver.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		// Item order in the written array matches the order of the immutable array, which is the
		// step order stored in it.
		private void ImmutableArrayIWizardStepSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep> value) {
			writer.WriteStartArray();
			foreach (var i in value) {
				// Delegates each step to the IWizardStep metadata; enumeration throws
				// NullReferenceException if the array itself is default.
				global::System.Text.Json.JsonSerializer.Serialize(writer, i, IWizardStep);
			}
			writer.WriteEndArray();
		}

		/// <summary>
		/// Defines the source generated JSON serialization contract metadata for a given type.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<string>> ImmutableArrayString => _ImmutableArrayString ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<string>>)Options.GetTypeInfo(typeof(global::System.Collections.Immutable.ImmutableArray<string>));

		// Strings need no element metadata of their own, so only the serialize handler differs
		// from the interface-element arrays above.
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<string>> Create_ImmutableArrayString(global::System.Text.Json.JsonSerializerOptions options) {
			// A runtime converter for ImmutableArray of string replaces both reading and writing
			// of such arrays.
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Immutable.ImmutableArray<string>>(options, out JsonTypeInfo<global::System.Collections.Immutable.ImmutableArray<string>> jsonTypeInfo)) {
				var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Immutable.ImmutableArray<string>> {
					// The default array returned here is uninitialized; the array produced by a
					// read comes from CreateRange.
					ObjectCreator = static () => default(global::System.Collections.Immutable.ImmutableArray<string>),
					SerializeHandler = ImmutableArrayStringSerializeHandler
				};
				// Reading ["x", null] passes two elements to CreateRange and yields an array of
				// length 2 whose second entry is null.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateImmutableEnumerableInfo<global::System.Collections.Immutable.ImmutableArray<string>, string>(options, objectInfo, static x => global::System.Collections.Immutable.ImmutableArray.CreateRange<string>(x));
				// Number handling falls back to the options, which has no effect on string
				// elements.
				jsonTypeInfo.NumberHandling = default;
			}
			// Marks this context as the resolver behind the string-array info on both paths.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		// Writes strings directly with the writer instead of going through the serializer, which
		// is why no element type info is consulted here.
		private void ImmutableArrayStringSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Immutable.ImmutableArray<string> value) {
			writer.WriteStartArray();
			foreach (var i in value) {
				// A null string is written as JSON null, and other strings are escaped with the
				// writer's encoder; for example, ["a", null] is written as ["a",null].
				writer.WriteStringValue(i);
			}
			writer.WriteEndArray();
		}

		/// <summary>
		/// Defines the source generated JSON serialization contract metadata for a given type.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime> DateTime => _DateTime ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime>)Options.GetTypeInfo(typeof(global::System.DateTime));

		// Builds the metadata for DateTime, a value type with no properties to describe, so its
		// info consists only of a converter.
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime> Create_DateTime(global::System.Text.Json.JsonSerializerOptions options) {
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.DateTime>(options, out JsonTypeInfo<global::System.DateTime> jsonTypeInfo)) {
				// The built-in DateTime converter writes an ISO 8601 string, ending in Z when the
				// value's Kind is Utc, and on read parses an ISO 8601 string.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.DateTime>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.DateTimeConverter);
			}
			// Set after either path so the DateTime info is attributed to this context.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		/// <summary>
		/// Defines the source generated JSON serialization contract metadata for a given type.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeOffset> DateTimeOffset => _DateTimeOffset ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeOffset>)Options.GetTypeInfo(typeof(global::System.DateTimeOffset));

		// Builds the metadata for DateTimeOffset; unlike DateTime, the written ISO 8601 string
		// always carries the offset.
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTimeOffset> Create_DateTimeOffset(global::System.Text.Json.JsonSerializerOptions options) {
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.DateTimeOffset>(options, out JsonTypeInfo<global::System.DateTimeOffset> jsonTypeInfo)) {
				// Wraps the built-in DateTimeOffset converter; a converter for DateTimeOffset
				// added to the options at run time would have been used instead.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.DateTimeOffset>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.DateTimeOffsetConverter);
			}
			// Both branches end here, so the producing resolver is always recorded.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		/// <summary>
		/// Defines the source generated JSON serialization contract metadata for a given type.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid> Guid => _Guid ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid>)Options.GetTypeInfo(typeof(global::System.Guid));

		// Builds the metadata for Guid as a plain value wrapped around a converter.
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid> Create_Guid(global::System.Text.Json.JsonSerializerOptions options) {
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Guid>(options, out JsonTypeInfo<global::System.Guid> jsonTypeInfo)) {
				// The built-in Guid converter writes the value as a JSON string in the hyphenated
				// 36-character form.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.Guid>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GuidConverter);
			}
			// Recorded on both paths, like the other value types.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		/// <summary>
		/// Defines the source generated JSON serialization contract metadata for a given type.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid?> NullableGuid => _NullableGuid ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid?>)Options.GetTypeInfo(typeof(global::System.Guid?));

		// Builds the metadata for nullable Guid. A null value maps to JSON null, and any other
		// value is passed to the Guid converter.
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Guid?> Create_NullableGuid(global::System.Text.Json.JsonSerializerOptions options) {
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Guid?>(options, out JsonTypeInfo<global::System.Guid?> jsonTypeInfo)) {
				// GetNullableConverter takes the Guid converter through the options and wraps it.
				// So if a custom Guid converter is registered on the options, it also handles the
				// non-null values of Guid?.
				global::System.Text.Json.Serialization.JsonConverter<global::System.Guid?> converter = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetNullableConverter<global::System.Guid>(options);
				// Uses the wrapping converter as the whole contract for Guid?, just as the plain
				// value types use their built-in converters.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.Guid?>(options, converter);
			}
			// Set on both paths, so the nullable Guid info also names this context.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		/// <summary>
		/// Defines the source generated JSON serialization contract metadata for a given type.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Version> Version => _Version ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Version>)Options.GetTypeInfo(typeof(global::System.Version));

		// Builds the metadata for System.Version, a reference type handled only by a converter,
		// not by property metadata.
		private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Version> Create_Version(global::System.Text.Json.JsonSerializerOptions options) {
			if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Version>(options, out JsonTypeInfo<global::System.Version> jsonTypeInfo)) {
				// The built-in Version converter writes the version as a JSON string, so a Version
				// of 1.2.3 becomes "1.2.3", and reads it back from a string of the same form.
				jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.Version>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.VersionConverter);
			}
			// Set on both paths, so the Version info always names this context as its resolver.
			jsonTypeInfo.OriginatingResolver = this;
			return jsonTypeInfo;
		}

		/// <summary>
		/// Defines the source generated JSON serialization contract metadata for a given type.
		/// </summary>
		public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int> Int32 => _Int32 ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<int>)Options.GetTypeInfo(typeof(int));

	}
}
