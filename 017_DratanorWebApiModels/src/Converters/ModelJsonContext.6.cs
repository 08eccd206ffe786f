/*
 * Supplies System.Text.Json metadata and fast-path writers for several model types inside the
 * partial serializer context. Each public typed property lazily fetches its JsonTypeInfo from
 * Options and caches it in a backing field. The Create_ methods build that metadata unless a
 * converter registered in the options at runtime takes over. Object metadata combines property
 * descriptors, an optional constructor-parameter table and a serialize handler that writes JSON
 * directly using the class's PropName_ fields and dictionary handlers. PersistentGrantResult
 * instead gets value metadata backed by its own converter.
 */
#nullable enable
#pragma warning disable CS1591

namespace Dratanor.WebApi.Models.Converters;

using System;
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

public partial class ModelJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
{
    /// <summary>
    /// Builds five descriptors, all with a null Setter, so these descriptors alone give
    /// deserialization no way to assign any of the values back onto a SoftwareMetricEvent.
    /// </summary>
    private static JsonPropertyInfo[] SoftwareMetricEventPropInit(JsonSerializerOptions options)
    {
        // PropertyName holds the CLR name, and JsonPropertyName is null because no attribute
        // overrides it, so the JSON name comes from the options' naming policy.
        JsonPropertyInfo[] properties = new JsonPropertyInfo[]
        {
            JsonMetadataServices.CreatePropertyInfo<DateTimeOffset>(options, new JsonPropertyInfoValues<DateTimeOffset>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent)obj).EventTime,
                Setter = null,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "EventTime",
                JsonPropertyName = null
            }),
            JsonMetadataServices.CreatePropertyInfo<Guid>(options, new JsonPropertyInfoValues<Guid>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent)obj).EventTypeId,
                Setter = null,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "EventTypeId",
                JsonPropertyName = null
            }),
            JsonMetadataServices.CreatePropertyInfo<IImmutableDictionary<string, double>>(options, new JsonPropertyInfoValues<IImmutableDictionary<string, double>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent)obj).Measurements,
                Setter = null,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Measurements",
                JsonPropertyName = null
            }),
            JsonMetadataServices.CreatePropertyInfo<IImmutableDictionary<string, string>>(options, new JsonPropertyInfoValues<IImmutableDictionary<string, string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent)obj).Observations,
                Setter = null,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Observations",
                JsonPropertyName = null
            }),
            JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent),
                Converter = null,
                Getter = static obj => ((Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent)obj).Schema,
                Setter = null,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Schema",
                JsonPropertyName = null
            })
        };

        return properties;
    }

    /// <summary>
    /// The fast path writes member names from the PropName_ fields rather than from the descriptors
    /// above, so a renamed or added property must be changed in both places to keep the two paths
    /// consistent.
    /// </summary>
    private void SoftwareMetricEventSerializeHandler(Utf8JsonWriter writer, Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent? value)
    {
        // A null instance becomes the JSON literal null instead of an empty object.
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        // Utf8JsonWriter writes DateTimeOffset in ISO 8601 form and the Guid on the next line in
        // its default hyphenated form.
        writer.WriteString(PropName_eventTime, value.EventTime);
        writer.WriteString(PropName_eventTypeId, value.EventTypeId);
        // After WritePropertyName the writer expects exactly one value, so each dictionary handler
        // must write a single value, null included, or the writer state becomes invalid.
        writer.WritePropertyName(PropName_measurements);
        IImmutableDictionaryStringDoubleSerializeHandler(writer, value.Measurements);
        writer.WritePropertyName(PropName_observations);
        IImmutableDictionaryStringStringSerializeHandler(writer, value.Observations);
        // A null Schema string is written as JSON null rather than being omitted.
        writer.WriteString(PropName_schema, value.Schema);
        writer.WriteEndObject();
    }
    /// <summary>
    /// The first read resolves through Options and stores the result with ??=, so later reads reuse
    /// the cached instance; the cast assumes Options returns metadata for exactly this type.
    /// </summary>
    public JsonTypeInfo<PartialPasswordToken> PartialPasswordToken
    {
        get => _PartialPasswordToken ??= (JsonTypeInfo<PartialPasswordToken>)Options.GetTypeInfo(typeof(PartialPasswordToken));
    }

    private JsonTypeInfo<PartialPasswordToken> Create_PartialPasswordToken(JsonSerializerOptions options)
    {
        // If the options carry a converter for this type at runtime, that converter's metadata is
        // used and the generated object metadata below is skipped.
        if (!TryGetTypeInfoForRuntimeCustomConverter<PartialPasswordToken>(options, out JsonTypeInfo<PartialPasswordToken> jsonTypeInfo))
        {
            // The type has a parameterless constructor, so ObjectCreator is used and no
            // constructor-parameter table is needed; the initializer lambda ignores its argument
            // and uses the captured options.
            JsonObjectInfoValues<PartialPasswordToken> objectInfo = new()
            {
                ObjectCreator = static () => new PartialPasswordToken(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => PartialPasswordTokenPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                SerializeHandler = PartialPasswordTokenSerializeHandler
            };

            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<PartialPasswordToken>(options, objectInfo);
            // A null NumberHandling lets the type inherit the number handling set on the options.
            jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
        }

        // Set in both branches, so either kind of metadata records this context as its originating
        // resolver.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    private static JsonPropertyInfo[] PartialPasswordTokenPropInit(JsonSerializerOptions options)
    {
        // Token is the only member and, unlike the metric event, has a setter, so it can be read
        // back after construction.
        var properties = new JsonPropertyInfo[]
        {
            JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(PartialPasswordToken),
                Converter = null,
                Getter = static obj => ((PartialPasswordToken)obj).Token,
                Setter = static (obj, value) => ((PartialPasswordToken)obj).Token = value,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Token",
                JsonPropertyName = null
            })

        };

        return properties;
    }

    private void PartialPasswordTokenSerializeHandler(Utf8JsonWriter writer, PartialPasswordToken? value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        // A null Token is written as JSON null inside the object.
        writer.WriteString(PropName_token, value.Token);
        writer.WriteEndObject();
    }
    public JsonTypeInfo<PersistentGrantResult> PersistentGrantResult
    {
        get => _PersistentGrantResult ??= (JsonTypeInfo<PersistentGrantResult>)Options.GetTypeInfo(typeof(PersistentGrantResult));
    }

    private JsonTypeInfo<PersistentGrantResult> Create_PersistentGrantResult(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<PersistentGrantResult>(options, out JsonTypeInfo<PersistentGrantResult> jsonTypeInfo))
        {
            // The type is handled entirely by PersistentGrantResultConverter, so value metadata is
            // created instead of object metadata and no property descriptors or serialize handler
            // exist for it.
            var converter = ExpandConverter(typeof(PersistentGrantResult), new PersistentGrantResultConverter(), options, true);
            jsonTypeInfo = JsonMetadataServices.CreateValueInfo<PersistentGrantResult>(options, converter);
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
    public JsonTypeInfo<PersonalFreeLicenseUnitInformation> PersonalFreeLicenseUnitInformation
    {
        get => _PersonalFreeLicenseUnitInformation ??= (JsonTypeInfo<PersonalFreeLicenseUnitInformation>)Options.GetTypeInfo(typeof(PersonalFreeLicenseUnitInformation));
    }

    private JsonTypeInfo<PersonalFreeLicenseUnitInformation> Create_PersonalFreeLicenseUnitInformation(JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<PersonalFreeLicenseUnitInformation>(options, out JsonTypeInfo<PersonalFreeLicenseUnitInformation> jsonTypeInfo))
        {
            // With no parameterless constructor, deserialization collects arguments and calls the
            // two-argument constructor; args[0] and args[1] must match the Position values in
            // PersonalFreeLicenseUnitInformationCtorParamInit.
            JsonObjectInfoValues<PersonalFreeLicenseUnitInformation> objectInfo = new()
            {
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new PersonalFreeLicenseUnitInformation((DateTime)args[0], (string?)args[1]),
                PropertyMetadataInitializer = _ => PersonalFreeLicenseUnitInformationPropInit(options),
                ConstructorParameterMetadataInitializer = PersonalFreeLicenseUnitInformationCtorParamInit,
                SerializeHandler = PersonalFreeLicenseUnitInformationSerializeHandler
            };

            // The property initializer, constructor-parameter table and fast-path handler are
            // passed together in objectInfo, so changing the type's members means updating all
            // three.
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<PersonalFreeLicenseUnitInformation>(options, objectInfo);
            jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
        }

        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }

    /// <summary>
    /// Both properties are read-only, so on reading their values reach the object only through
    /// constructor parameters, which System.Text.Json matches to properties by name without regard
    /// to case.
    /// </summary>
    private static JsonPropertyInfo[] PersonalFreeLicenseUnitInformationPropInit(JsonSerializerOptions options)
    {
        var properties = new JsonPropertyInfo[]
        {
            JsonMetadataServices.CreatePropertyInfo<DateTime>(options, new JsonPropertyInfoValues<DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(PersonalFreeLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((PersonalFreeLicenseUnitInformation)obj).Expires,
                Setter = null,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "Expires",
                JsonPropertyName = null
            }),
            JsonMetadataServices.CreatePropertyInfo<string>(options, new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(PersonalFreeLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((PersonalFreeLicenseUnitInformation)obj).LicenseId,
                Setter = null,
                IgnoreCondition = default(JsonIgnoreCondition?),
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = default(JsonNumberHandling?),
                PropertyName = "LicenseId",
                JsonPropertyName = null
            })
        };

        return properties;
    }

    /// <summary>
    /// Writes the same two members the descriptors describe, in the order Expires then LicenseId.
    /// </summary>
    private void PersonalFreeLicenseUnitInformationSerializeHandler(Utf8JsonWriter writer, PersonalFreeLicenseUnitInformation? value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }

        writer.WriteStartObject();
        // DateTime is written in ISO 8601 form, so the JSON keeps whatever DateTimeKind
        // information the value carries.
        writer.WriteString(PropName_expires, value.Expires);
        writer.WriteString(PropName_licenseId, value.LicenseId);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Position is the index into the args array the constructor lambda reads, so entry 0 must stay
    /// DateTime and entry 1 string.
    /// </summary>
    private static JsonParameterInfoValues[] PersonalFreeLicenseUnitInformationCtorParamInit() => new JsonParameterInfoValues[]
    {
        new()
        {
            // HasDefaultValue is false for both parameters, so by default a payload missing
            // expires passes default(DateTime), which is DateTime.MinValue, and one missing
            // licenseId passes null.
            Name = "expires",
            ParameterType = typeof(DateTime),
            Position = 0,
            HasDefaultValue = false,
            DefaultValue = default(DateTime)!
        },
        new()
        {
            Name = "licenseId",
            ParameterType = typeof(string),
            Position = 1,
            HasDefaultValue = false,
            DefaultValue = null
        }
    };
    /// <summary>
    /// Follows the same lazy, cached lookup through Options as the other typed properties, keeping
    /// one resolved instance per context.
    /// </summary>
    public JsonTypeInfo<PersonalSubscriptionLicenseUnitInformation> PersonalSubscriptionLicenseUnitInformation
    {
        get => _PersonalSubscriptionLicenseUnitInformation ??= (JsonTypeInfo<PersonalSubscriptionLicenseUnitInformation>)Options.GetTypeInfo(typeof(PersonalSubscriptionLicenseUnitInformation));
    }
}
