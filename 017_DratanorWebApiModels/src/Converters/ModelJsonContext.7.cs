#pragma warning disable CS0612, CS0618 // Type or member is obsolete

using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.Ai;
using Dratanor.WebApi.Models.Configurations;
using Dratanor.WebApi.Models.FeatureFlags;
using Dratanor.WebApi.Models.Metrics;
using Dratanor.WebApi.Models.Metrics.v1;
using Dratanor.WebApi.Models.Metrics.v2;
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.V1;
using Dratanor.WebApi.Models.StylePreferences;
using Dratanor.WebApi.Models.UserGuide;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Dratanor.WebApi.Models.Converters
{
    public partial class ModelJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the metadata for PersonalSubscriptionLicenseUnitInformation. ObjectCreator is
        /// null, so deserialization can build the record only through its three-argument
        /// constructor. The lambda casts args by index, and those indexes are the Position values
        /// in PersonalSubscriptionLicenseUnitInformationCtorParamInit. Reordering one side without
        /// the other makes the casts fail.
        /// </summary>
        private JsonTypeInfo<PersonalSubscriptionLicenseUnitInformation> Create_PersonalSubscriptionLicenseUnitInformation(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<PersonalSubscriptionLicenseUnitInformation>(options, out JsonTypeInfo<PersonalSubscriptionLicenseUnitInformation> jsonTypeInfo))
            {
                JsonObjectInfoValues<PersonalSubscriptionLicenseUnitInformation> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = args => new PersonalSubscriptionLicenseUnitInformation((string)args[0], (DateTime)args[1], (SubscriptionStatus)args[2]),
                    PropertyMetadataInitializer = _ => PersonalSubscriptionLicenseUnitInformationPropInit(options),
                    ConstructorParameterMetadataInitializer = PersonalSubscriptionLicenseUnitInformationCtorParamInit,
                    SerializeHandler = PersonalSubscriptionLicenseUnitInformationSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<PersonalSubscriptionLicenseUnitInformation>(options, objectInfo);
                // Only reached on the branch that built the info here; info from the
                // custom-converter check keeps its own number handling.
                jsonTypeInfo.NumberHandling = default;
            }

            // Set after both branches, so the returned info is tagged with this context as its
            // resolver whichever path produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Describes the three readable properties. Each has a getter but no setter, so on
        /// deserialization values reach the object only through constructor parameters matched to
        /// these properties by name. JsonPropertyName is null, so the JSON name comes from
        /// PropertyName as shaped by the options' naming policy.
        /// </summary>
        private static JsonPropertyInfo[] PersonalSubscriptionLicenseUnitInformationPropInit(JsonSerializerOptions options)
        {
            // The array length must equal the number of info blocks filled in below; slot i holds
            // the info built from info i.
            var properties = new JsonPropertyInfo[3];

            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(PersonalSubscriptionLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((PersonalSubscriptionLicenseUnitInformation)obj).LicenseId,
                Setter = null,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "LicenseId",
                JsonPropertyName = null
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

            var info1 = new JsonPropertyInfoValues<DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(PersonalSubscriptionLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((PersonalSubscriptionLicenseUnitInformation)obj).PaidUntil,
                Setter = null,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "PaidUntil",
                JsonPropertyName = null
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<DateTime>(options, info1);

            var info2 = new JsonPropertyInfoValues<SubscriptionStatus>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(PersonalSubscriptionLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((PersonalSubscriptionLicenseUnitInformation)obj).Status,
                Setter = null,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Status",
                JsonPropertyName = null
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<SubscriptionStatus>(options, info2);

            return properties;
        }

        /// <summary>
        /// Fast-path writer for this record that bypasses per-property metadata. A null instance
        /// becomes a JSON null rather than an empty object. Property names come from the PropName_
        /// fields, so a change to the property metadata above is not reflected here unless those
        /// fields change too. The output order is LicenseId, PaidUntil, Status.
        /// </summary>
        private void PersonalSubscriptionLicenseUnitInformationSerializeHandler(Utf8JsonWriter writer, PersonalSubscriptionLicenseUnitInformation? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_licenseId, value.LicenseId);
            // Utf8JsonWriter writes a DateTime as an ISO 8601 string, with no converter lookup.
            writer.WriteString(PropName_paidUntil, value.PaidUntil);
            // The status value is not written inline. The name is written first, then the value
            // goes through the SubscriptionStatus type info, so whatever converter that info
            // carries decides whether it appears as a number or a string.
            writer.WritePropertyName(PropName_status);
            JsonSerializer.Serialize(writer, value.Status, SubscriptionStatus);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Parameter descriptions for the three-argument constructor. Name and Position must match
        /// the constructor and the args indexes in the creator lambda. For example, paidUntil has
        /// Position 1, so args[1] is cast to DateTime. Every entry has HasDefaultValue false, so no
        /// parameter is treated as optional.
        /// </summary>
        private static JsonParameterInfoValues[] PersonalSubscriptionLicenseUnitInformationCtorParamInit() => new JsonParameterInfoValues[]
        {
            new()
            {
                Name = "licenseId",
                ParameterType = typeof(string),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "paidUntil",
                ParameterType = typeof(DateTime),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = default(DateTime)
            },
            new()
            {
                Name = "status",
                ParameterType = typeof(SubscriptionStatus),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = Dratanor.WebApi.Models.SubscriptionStatus.AutoRenewOn
            }
        };
        /// <summary>
        /// Caches the info on first read. The first access asks Options.GetTypeInfo and casts the
        /// untyped result, and later reads return the stored field. The cast holds only while the
        /// options resolve this type to JsonTypeInfo&lt;PersonalToolsLicenseUnitInformation&gt;.
        /// </summary>
        public JsonTypeInfo<PersonalToolsLicenseUnitInformation> PersonalToolsLicenseUnitInformation => _PersonalToolsLicenseUnitInformation ??= (JsonTypeInfo<PersonalToolsLicenseUnitInformation>)Options.GetTypeInfo(typeof(PersonalToolsLicenseUnitInformation));
        /// <summary>
        /// Same shape as the subscription builder, for a record whose single bool is supplied
        /// through its one-argument constructor. args[0] is the canUserStartTrial parameter at
        /// Position 0.
        /// </summary>
        private JsonTypeInfo<PersonalToolsLicenseUnitInformation> Create_PersonalToolsLicenseUnitInformation(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<PersonalToolsLicenseUnitInformation>(options, out JsonTypeInfo<PersonalToolsLicenseUnitInformation> jsonTypeInfo))
            {
                JsonObjectInfoValues<PersonalToolsLicenseUnitInformation> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = args => new PersonalToolsLicenseUnitInformation((bool)args[0]),
                    PropertyMetadataInitializer = _ => PersonalToolsLicenseUnitInformationPropInit(options),
                    ConstructorParameterMetadataInitializer = PersonalToolsLicenseUnitInformationCtorParamInit,
                    SerializeHandler = PersonalToolsLicenseUnitInformationSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<PersonalToolsLicenseUnitInformation>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// One read-only property, CanUserStartTrial. With no setter, a deserialized value arrives
        /// only through the matching constructor parameter.
        /// </summary>
        private static JsonPropertyInfo[] PersonalToolsLicenseUnitInformationPropInit(JsonSerializerOptions options)
        {
            // Length 1, matching the single info block below.
            var properties = new JsonPropertyInfo[1];

            var info0 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(PersonalToolsLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((PersonalToolsLicenseUnitInformation)obj).CanUserStartTrial,
                Setter = null,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "CanUserStartTrial",
                JsonPropertyName = null
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<bool>(options, info0);

            return properties;
        }

        /// <summary>
        /// Writes either JSON null or an object with one boolean member.
        /// </summary>
        private void PersonalToolsLicenseUnitInformationSerializeHandler(Utf8JsonWriter writer, PersonalToolsLicenseUnitInformation? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // WriteBoolean emits a literal true or false directly, unlike the status enum above,
            // which goes through its type info.
            writer.WriteBoolean(PropName_canUserStartTrial, value.CanUserStartTrial);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The single entry at Position 0 is what lets args[0] be cast to bool in the creator
        /// lambda.
        /// </summary>
        private static JsonParameterInfoValues[] PersonalToolsLicenseUnitInformationCtorParamInit() => new JsonParameterInfoValues[]
        {
            new()
            {
                Name = "canUserStartTrial",
                ParameterType = typeof(bool),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = false
            }
        };
        /// <summary>
        /// Cached on first read like the other type-info properties; the cast assumes the options
        /// resolve this type to its generic JsonTypeInfo.
        /// </summary>
        public JsonTypeInfo<PersonalTrialLicenseUnitInformation> PersonalTrialLicenseUnitInformation => _PersonalTrialLicenseUnitInformation ??= (JsonTypeInfo<PersonalTrialLicenseUnitInformation>)Options.GetTypeInfo(typeof(PersonalTrialLicenseUnitInformation));
        /// <summary>
        /// Same shape again, for a record holding one DateTime, Expires, built through its
        /// one-argument constructor.
        /// </summary>
        private JsonTypeInfo<PersonalTrialLicenseUnitInformation> Create_PersonalTrialLicenseUnitInformation(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<PersonalTrialLicenseUnitInformation>(options, out JsonTypeInfo<PersonalTrialLicenseUnitInformation> jsonTypeInfo))
            {
                JsonObjectInfoValues<PersonalTrialLicenseUnitInformation> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = args => new PersonalTrialLicenseUnitInformation((DateTime)args[0]),
                    PropertyMetadataInitializer = _ => PersonalTrialLicenseUnitInformationPropInit(options),
                    ConstructorParameterMetadataInitializer = PersonalTrialLicenseUnitInformationCtorParamInit,
                    SerializeHandler = PersonalTrialLicenseUnitInformationSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<PersonalTrialLicenseUnitInformation>(options, objectInfo);
                jsonTypeInfo.NumberHandling = default;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Expires is read-only here, so deserialization fills it only through the expires
        /// constructor parameter.
        /// </summary>
        private static JsonPropertyInfo[] PersonalTrialLicenseUnitInformationPropInit(JsonSerializerOptions options)
        {
            // Length 1, matching the single info block below.
            var properties = new JsonPropertyInfo[1];

            var info0 = new JsonPropertyInfoValues<DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(PersonalTrialLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((PersonalTrialLicenseUnitInformation)obj).Expires,
                Setter = null,
                IgnoreCondition = default,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default,
                PropertyName = "Expires",
                JsonPropertyName = null
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<DateTime>(options, info0);

            return properties;
        }

        /// <summary>
        /// Writes either JSON null or an object holding one date string.
        /// </summary>
        private void PersonalTrialLicenseUnitInformationSerializeHandler(Utf8JsonWriter writer, PersonalTrialLicenseUnitInformation? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // The DateTime goes straight to the writer as ISO 8601 text, with no converter
            // involved.
            writer.WriteString(PropName_expires, value.Expires);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The single DateTime parameter at Position 0 feeds args[0] in the creator lambda.
        /// </summary>
        private static JsonParameterInfoValues[] PersonalTrialLicenseUnitInformationCtorParamInit() => new JsonParameterInfoValues[]
        {
            new()
            {
                Name = "expires",
                ParameterType = typeof(DateTime),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default(DateTime)
            }
        };
        /// <summary>
        /// Caches the enum's info on first read through Options.GetTypeInfo.
        /// </summary>
        public JsonTypeInfo<ReleaseTrackGroupPolicy> ReleaseTrackGroupPolicy => _ReleaseTrackGroupPolicy ??= (JsonTypeInfo<ReleaseTrackGroupPolicy>)Options.GetTypeInfo(typeof(ReleaseTrackGroupPolicy));
        /// <summary>
        /// Enums get value metadata rather than object metadata: no properties, constructor or
        /// serialize handler, only a converter from GetEnumConverter applied to the whole value.
        /// That converter is used only when the custom-converter check supplies no info first.
        /// </summary>
        private JsonTypeInfo<ReleaseTrackGroupPolicy> Create_ReleaseTrackGroupPolicy(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<ReleaseTrackGroupPolicy>(options, out JsonTypeInfo<ReleaseTrackGroupPolicy> jsonTypeInfo))
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<ReleaseTrackGroupPolicy>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<ReleaseTrackGroupPolicy>(options));

            // Set on both paths so the enum info is tagged with this context as its resolver.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Caches the ReleaseTrackType info on first read, cast to its generic form.
        /// </summary>
        public JsonTypeInfo<ReleaseTrackType> ReleaseTrackType => _ReleaseTrackType ??= (JsonTypeInfo<ReleaseTrackType>)Options.GetTypeInfo(typeof(ReleaseTrackType));
        /// <summary>
        /// Same value-info pattern as ReleaseTrackGroupPolicy, using the library's enum converter
        /// for ReleaseTrackType.
        /// </summary>
        private JsonTypeInfo<ReleaseTrackType> Create_ReleaseTrackType(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<ReleaseTrackType>(options, out JsonTypeInfo<ReleaseTrackType> jsonTypeInfo))
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<ReleaseTrackType>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<ReleaseTrackType>(options));

            // Tags the result with this context whether it came from the custom-converter check or
            // from CreateValueInfo.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Caches the ReleaseVersion info on first read through Options.GetTypeInfo. Later reads
        /// return the stored field, and the cast assumes the options resolve the type to
        /// JsonTypeInfo&lt;ReleaseVersion&gt;.
        /// </summary>
        public JsonTypeInfo<ReleaseVersion> ReleaseVersion => _ReleaseVersion ??= (JsonTypeInfo<ReleaseVersion>)Options.GetTypeInfo(typeof(ReleaseVersion));
    }
}
#pragma warning restore CS0612, CS0618 // Type or member is obsolete
