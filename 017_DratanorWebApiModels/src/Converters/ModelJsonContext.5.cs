/*
 * Supplies System.Text.Json metadata for a set of Web API model types as part of the
 * ModelJsonContext partial class. For CheckVersionResult it describes five read-only properties,
 * five matching constructor parameters, and a writer that emits the object directly without going
 * through the per-property metadata. The other types get lazily cached JsonTypeInfo properties,
 * which ask Options.GetTypeInfo on first read and keep the cast result. Each of the Create_
 * methods here builds value-level metadata around one dedicated converter, unless
 * TryGetTypeInfoForRuntimeCustomConverter already yields type info. Both paths stamp the result
 * with this context as OriginatingResolver.
 */
#nullable enable annotations
#nullable disable warnings

// Suppress warnings about [Obsolete] member usage in generated code.
#pragma warning disable CS0612, CS0618

namespace Dratanor.WebApi.Models.Converters
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;
    public partial class ModelJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the per-property metadata array for CheckVersionResult, where slot i holds the
        /// info built from block infoi: IsUpToDate, LinkX64, LinkX86, NewVersion, ReleaseTrack.
        /// Every block has a getter but a null Setter, so reading JSON cannot assign these
        /// properties directly. Filling them depends on the constructor parameters listed in
        /// CheckVersionResultCtorParamInit.
        /// </summary>
        private static JsonPropertyInfo[] CheckVersionResultPropInit(JsonSerializerOptions options)
        {
            // The length 5 must equal the number of info blocks below. A new model property needs
            // a larger array and a new block at the next index, or the assignment will throw
            // IndexOutOfRangeException.
            var properties = new JsonPropertyInfo[5];
            // Null Converter and IgnoreCondition defer to whatever converter and ignore policy the
            // options resolve for bool. A null JsonPropertyName means the JSON name is derived
            // from PropertyName through the options' naming policy, if one is set.
            var info0 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.CheckVersionResult),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.CheckVersionResult)obj).IsUpToDate,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "IsUpToDate",
                JsonPropertyName = null
            };

            // Each CreatePropertyInfo call ties one description to the supplied options, so the
            // array holds metadata specific to that options instance.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info0);

            // The string properties use the same shape as the bool one; only the value type, the
            // getter target and PropertyName change.
            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.CheckVersionResult),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.CheckVersionResult)obj).LinkX64,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "LinkX64",
                JsonPropertyName = null
            };

            // LinkX64 and LinkX86 are separate strings with no shared converter, so each follows
            // the options' string handling on its own.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.CheckVersionResult),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.CheckVersionResult)obj).LinkX86,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "LinkX86",
                JsonPropertyName = null
            };

            // Index 2 has to keep matching the slot that LinkX86 occupies in this order.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            var info3 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.CheckVersionResult),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.CheckVersionResult)obj).NewVersion,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "NewVersion",
                JsonPropertyName = null
            };

            // NewVersion is only exposed through its getter here; with no setter its value comes
            // from the constructor argument at position 3.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            var info4 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.CheckVersionResult),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.CheckVersionResult)obj).ReleaseTrack,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "ReleaseTrack",
                JsonPropertyName = null
            };

            // Index 4 is the last valid slot of the five-element array.
            properties[4] = JsonMetadataServices.CreatePropertyInfo<string>(options, info4);

            // The caller receives the array in declaration order, which is also the order the
            // constructor parameters use.
            return properties;
        }
        /// <summary>
        /// Writes a CheckVersionResult straight to the writer in a fixed member order, without
        /// consulting the property metadata above. Key names come from the precomputed PropName_
        /// values, not from a naming policy evaluated at write time.
        /// </summary>
        private void CheckVersionResultSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.CheckVersionResult value)
        {
            // A null instance is written as the JSON literal null.
            if (value is null)
            {
                writer.WriteNullValue();
                // The early return keeps WriteStartObject from running for a null instance, so no
                // empty object is emitted.
                return;
            }

            // WriteStartObject and WriteEndObject must stay paired; each write between them adds
            // one name/value pair to the object.
            writer.WriteStartObject();
            // The order of these calls fixes the key order in the output. The bool is always
            // written as true or false.
            writer.WriteBoolean(PropName_isUpToDate, value.IsUpToDate);
            // Utf8JsonWriter.WriteString writes a JSON null when the string is null rather than
            // dropping the key. As a result, every non-null object carries all five keys.
            writer.WriteString(PropName_linkX64, value.LinkX64);
            writer.WriteString(PropName_linkX86, value.LinkX86);
            writer.WriteString(PropName_newVersion, value.NewVersion);
            writer.WriteString(PropName_releaseTrack, value.ReleaseTrack);

            // Closes the object opened above; without it the writer is left inside an unfinished
            // object.
            writer.WriteEndObject();
        }
        /// <summary>
        /// Describes the CheckVersionResult constructor for deserialization: Position gives each
        /// argument's slot in the call, and Name is matched against the incoming JSON members.
        /// HasDefaultValue is false for all five entries. DefaultValue therefore only holds the
        /// type's default, false for the bool and null for the strings.
        /// </summary>
        private static JsonParameterInfoValues[] CheckVersionResultCtorParamInit() => new JsonParameterInfoValues[]
        {
            new()
            {
                // Parameter names are camel-case while the properties are Pascal-case. Pairing a
                // parameter with its property relies on the serializer comparing those names
                // case-insensitively.
                Name = "isUpToDate",
                ParameterType = typeof(bool),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = false
            },
            new()
            {
                Name = "linkX64",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = default
            },
            new()
            {
                Name = "linkX86",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = default
            },
            new()
            {
                Name = "newVersion",
                ParameterType = typeof(string),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = default
            },
            new()
            {
                Name = "releaseTrack",
                ParameterType = typeof(string),
                Position = 4,
                HasDefaultValue = false,
                DefaultValue = default
            }
        };
        /// <summary>
        /// The ??= operator calls Options.GetTypeInfo only while the backing field is null; later
        /// reads return the cached value. The cast assumes the options return the generic
        /// JsonTypeInfo for exactly ConfigurationResult and throws InvalidCastException otherwise.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.Configurations.ConfigurationResult> ConfigurationResult => _ConfigurationResult ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.Configurations.ConfigurationResult>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.Configurations.ConfigurationResult));
        /// <summary>
        /// Builds value-level metadata for ConfigurationResult, so one converter reads and writes
        /// the whole object. CheckVersionResult, by contrast, is described property by property.
        /// </summary>
        private JsonTypeInfo<global::Dratanor.WebApi.Models.Configurations.ConfigurationResult> Create_ConfigurationResult(JsonSerializerOptions options)
        {
            // When this call succeeds, its out type info is used as is apart from
            // OriginatingResolver. The ConfigurationResultConverter below is only the fallback.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.Configurations.ConfigurationResult>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.Configurations.ConfigurationResult> jsonTypeInfo))
            {
                // A new ConfigurationResultConverter is created on every call of this method, so
                // no converter instance is shared between options instances. ExpandConverter
                // receives the type, that instance, the options and true.
                JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.Configurations.ConfigurationResult), new global::Dratanor.WebApi.Models.Configurations.ConfigurationResultConverter(), options, true);
                // CreateValueInfo wraps the converter without property or constructor metadata, so
                // the converter alone decides the JSON shape of this type.
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.Configurations.ConfigurationResult>(options, converter);
            }

            // OriginatingResolver is set on both paths, including type info that came from the
            // runtime converter check, so the returned info always names this context as its
            // source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Same lazy caching as ConfigurationResult: GetTypeInfo runs only while the backing field
        /// is still null.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagResult> FeatureFlagResult => _FeatureFlagResult ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagResult>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagResult));
        /// <summary>
        /// FeatureFlagResult is handled entirely by FeatureFlagResultConverter, taken from the
        /// model's own namespace.
        /// </summary>
        private JsonTypeInfo<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagResult> Create_FeatureFlagResult(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagResult>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagResult> jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagResult), new global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagResultConverter(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagResult>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Caches type info for FeatureFlagState with the same null-check-then-assign pattern.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagState> FeatureFlagState => _FeatureFlagState ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagState>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagState));
        /// <summary>
        /// FeatureFlagStateConverter is the fallback unless the runtime converter check already
        /// produced type info.
        /// </summary>
        private JsonTypeInfo<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagState> Create_FeatureFlagState(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagState>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagState> jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagState), new global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagStateConverter(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.FeatureFlags.FeatureFlagState>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// The target here is an interface, ILicenseUnitInformation, and an interface cannot be
        /// constructed directly.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.ILicenseUnitInformation> ILicenseUnitInformation => _ILicenseUnitInformation ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.ILicenseUnitInformation>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.ILicenseUnitInformation));
        /// <summary>
        /// Reads of ILicenseUnitInformation depend on LicenseUnitInformationConverter producing an
        /// instance, since value info carries no constructor metadata.
        /// </summary>
        private JsonTypeInfo<global::Dratanor.WebApi.Models.ILicenseUnitInformation> Create_ILicenseUnitInformation(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.ILicenseUnitInformation>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.ILicenseUnitInformation> jsonTypeInfo))
            {
                // The converter comes from the Converters namespace rather than the model
                // namespace, unlike the feature flag converters.
                JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.ILicenseUnitInformation), new global::Dratanor.WebApi.Models.Converters.LicenseUnitInformationConverter(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.ILicenseUnitInformation>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Lazy type info for the IVersionResult interface, cached in its own field.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.IVersionResult> IVersionResult => _IVersionResult ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.IVersionResult>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.IVersionResult));
        /// <summary>
        /// VersionResultConverter handles IVersionResult as a single value. CheckVersionResult, in
        /// contrast, gets property and constructor metadata of its own.
        /// </summary>
        private JsonTypeInfo<global::Dratanor.WebApi.Models.IVersionResult> Create_IVersionResult(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.IVersionResult>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.IVersionResult> jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.IVersionResult), new global::Dratanor.WebApi.Models.Converters.VersionResultConverter(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.IVersionResult>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Cached type info for LicenseResult, a concrete class served by a converter in the
        /// Converters namespace.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.LicenseResult> LicenseResult => _LicenseResult ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.LicenseResult>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.LicenseResult));
        /// <summary>
        /// Value-level metadata for LicenseResult, so its members are not listed individually.
        /// </summary>
        private JsonTypeInfo<global::Dratanor.WebApi.Models.LicenseResult> Create_LicenseResult(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.LicenseResult>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.LicenseResult> jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.LicenseResult), new global::Dratanor.WebApi.Models.Converters.LicenseResultConverter(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.LicenseResult>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Type info for the ISoftwareMetric interface, resolved once and then reused from the
        /// field.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetric> ISoftwareMetric => _ISoftwareMetric ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetric>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.Metrics.ISoftwareMetric));
        /// <summary>
        /// SoftwareMetricConverter must construct the concrete metric type when reading, because
        /// the value info has no constructor description.
        /// </summary>
        private JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetric> Create_ISoftwareMetric(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetric>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetric> jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.Metrics.ISoftwareMetric), new global::Dratanor.WebApi.Models.Converters.SoftwareMetricConverter(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetric>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Type info for the ISoftwareMetricEvent interface, cached with the same ??= pattern.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent> ISoftwareMetricEvent => _ISoftwareMetricEvent ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent));
        /// <summary>
        /// SoftwareMetricEventConverter is the fallback whenever the runtime converter check yields
        /// no type info.
        /// </summary>
        private JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent> Create_ISoftwareMetricEvent(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent> jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent), new global::Dratanor.WebApi.Models.Converters.SoftwareMetricEventConverter(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Same caching pattern for the v1 SoftwareMetric class; the cast must name the same type
        /// that is passed to GetTypeInfo.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric> SoftwareMetric => _SoftwareMetric ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric));
    }
}
#pragma warning restore CS0612, CS0618
