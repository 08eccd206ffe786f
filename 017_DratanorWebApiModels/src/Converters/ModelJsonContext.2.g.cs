#nullable enable
namespace Dratanor.WebApi.Models.Converters
{
    public partial class ModelJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric> Create_SoftwareMetric(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SoftwareMetricPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = SoftwareMetricSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] SoftwareMetricPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[7];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric)obj).ClientId,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ClientId",
                JsonPropertyName = null
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Immutable.IImmutableList<global::Dratanor.WebApi.Models.Metrics.ISoftwareMetricEvent>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric)obj).Events,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Events",
                JsonPropertyName = null
            };

            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric)obj).Schema,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Schema",
                JsonPropertyName = null
            };

            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric)obj).SessionId,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SessionId",
                JsonPropertyName = null
            };

            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

            var info4 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric)obj).SoftwareId,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "SoftwareId",
                JsonPropertyName = null
            };

            properties[4] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info4);

            var info5 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric)obj).UserId,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "UserId",
                JsonPropertyName = null
            };

            properties[5] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info5);

            var info6 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Version>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric)obj).Version,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Version",
                JsonPropertyName = null
            };

            properties[6] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info6);

            return properties;
        }

        private void SoftwareMetricSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetric? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteString(PropName_clientId, value.ClientId);
            writer.WritePropertyName(PropName_events);
            IImmutableListISoftwareMetricEventSerializeHandler(writer, value.Events);
            writer.WriteString(PropName_schema, value.Schema);
            writer.WriteString(PropName_sessionId, value.SessionId);
            writer.WriteString(PropName_softwareId, value.SoftwareId);
            writer.WriteString(PropName_userId, value.UserId);
            writer.WritePropertyName(PropName_version);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.Version, Version);
            writer.WriteEndObject();
        }

        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent> SoftwareMetricEvent
        {
            get => _SoftwareMetricEvent ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent> Create_SoftwareMetricEvent(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SoftwareMetricEventPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = SoftwareMetricEventSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.Metrics.v1.SoftwareMetricEvent>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
