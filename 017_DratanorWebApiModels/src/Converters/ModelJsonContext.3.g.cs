#nullable disable annotations
namespace Dratanor.WebApi.Models.Converters
{
    using global::Dratanor.WebApi.Models;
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
    using global::System;
    using global::System.Buffers;
    using global::System.Collections.Immutable;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Runtime.CompilerServices;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    public partial class ModelJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.UnknownLicenseUnitInformation> UnknownLicenseUnitInformation
        {
            get => _UnknownLicenseUnitInformation ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UnknownLicenseUnitInformation>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UnknownLicenseUnitInformation));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UnknownLicenseUnitInformation> Create_UnknownLicenseUnitInformation(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UnknownLicenseUnitInformation>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UnknownLicenseUnitInformation> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Dratanor.WebApi.Models.UnknownLicenseUnitInformation> objectInfo = new()
                {
                    ObjectCreator = () => new global::Dratanor.WebApi.Models.UnknownLicenseUnitInformation(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => UnknownLicenseUnitInformationPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = UnknownLicenseUnitInformationSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UnknownLicenseUnitInformation>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] UnknownLicenseUnitInformationPropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[0];
            return properties;
        }

        private void UnknownLicenseUnitInformationSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UnknownLicenseUnitInformation value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.UpdateVersionInformation> UpdateVersionInformation
        {
            get => _UpdateVersionInformation ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UpdateVersionInformation>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UpdateVersionInformation));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UpdateVersionInformation> Create_UpdateVersionInformation(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UpdateVersionInformation>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UpdateVersionInformation> jsonTypeInfo))
            {
                JsonConverter customConverter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.UpdateVersionInformation), new UpdateVersionInformationConverter(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.UpdateVersionInformation>(options, customConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger> ActionMetricTrigger
        {
            get => _ActionMetricTrigger ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger> Create_ActionMetricTrigger(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger((global::System.Guid)args[0]),
                    PropertyMetadataInitializer = _ => ActionMetricTriggerPropInit(options),
                    ConstructorParameterMetadataInitializer = ActionMetricTriggerCtorParamInit,
                    SerializeHandler = ActionMetricTriggerSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] ActionMetricTriggerPropInit(JsonSerializerOptions options)
        {
            JsonConverter<global::System.Guid> info_ActionMetricId_Converter = null;

            JsonPropertyInfo[] properties = new JsonPropertyInfo[1];
            properties[0] = JsonMetadataServices.CreatePropertyInfo<global::System.Guid>(options, new()
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger),
                Converter = info_ActionMetricId_Converter,
                Getter = static (obj) => ((global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger)obj).ActionMetricId,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ActionMetricId",
                JsonPropertyName = null
            });

            return properties;
        }

        private void ActionMetricTriggerSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.ActionMetricTrigger value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteString(PropName_actionMetricId, value.ActionMetricId);
            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] ActionMetricTriggerCtorParamInit() => new JsonParameterInfoValues[]
        {
            new()
            {
                Name = "actionMetricId",
                ParameterType = typeof(global::System.Guid),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default(global::System.Guid)!,
            }
        };

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.AnyTrigger> AnyTrigger
        {
            get => _AnyTrigger ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.AnyTrigger>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.AnyTrigger));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.AnyTrigger> Create_AnyTrigger(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.AnyTrigger>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.AnyTrigger> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.AnyTrigger> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.UserGuide.AnyTrigger((global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>)args[0]),
                    PropertyMetadataInitializer = _ => AnyTriggerPropInit(options),
                    ConstructorParameterMetadataInitializer = AnyTriggerCtorParamInit,
                    SerializeHandler = AnyTriggerSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.AnyTrigger>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] AnyTriggerPropInit(JsonSerializerOptions options)
        {
            JsonConverter<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>> info_Triggers_Converter = null;

            JsonPropertyInfo[] properties = new JsonPropertyInfo[1];
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.AnyTrigger),
                Converter = info_Triggers_Converter,
                Getter = static (obj) => ((global::Dratanor.WebApi.Models.UserGuide.AnyTrigger)obj).Triggers,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Triggers",
                JsonPropertyName = null
            });

            return properties;
        }

        private void AnyTriggerSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.AnyTrigger value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WritePropertyName(PropName_triggers);
            ImmutableArrayITriggerSerializeHandler(writer, value.Triggers);
            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] AnyTriggerCtorParamInit() => new JsonParameterInfoValues[]
        {
            new()
            {
                Name = "triggers",
                ParameterType = typeof(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.ITrigger>)!,
            }
        };

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for a given type.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent> CompactWizardContent
        {
            get => _CompactWizardContent ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent> Create_CompactWizardContent(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent((global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>)args[0]),
                    PropertyMetadataInitializer = _ => CompactWizardContentPropInit(options),
                    ConstructorParameterMetadataInitializer = CompactWizardContentCtorParamInit,
                    SerializeHandler = CompactWizardContentSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] CompactWizardContentPropInit(JsonSerializerOptions options)
        {
            JsonConverter<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>> info_Steps_Converter = null;

            JsonPropertyInfo[] properties = new JsonPropertyInfo[1];
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, new JsonPropertyInfoValues<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent),
                Converter = info_Steps_Converter,
                Getter = static (obj) => ((global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent)obj).Steps,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Steps",
                JsonPropertyName = null
            });

            return properties;
        }
    }
}
