using System;
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

#nullable disable

namespace Dratanor.WebApi.Models.Converters
{
    public partial class ModelJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private void TrialDaysLeftConditionSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.TrialDaysLeftCondition value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteNumber(PropName_daysLeft, value.DaysLeft);
            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] TrialDaysLeftConditionCtorParamInit() => new JsonParameterInfoValues[]
        {
            new()
            {
                Name = "daysLeft",
                ParameterType = typeof(global::System.Int32),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default(global::System.Int32)!
            },
        };

        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownCondition> UnknownCondition
        {
            get => _UnknownCondition ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownCondition>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.UnknownCondition));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownCondition> Create_UnknownCondition(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.UnknownCondition>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownCondition> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.UnknownCondition>
                {
                    ObjectCreator = () => new global::Dratanor.WebApi.Models.UserGuide.UnknownCondition(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => UnknownConditionPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = UnknownConditionSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownCondition>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] UnknownConditionPropInit(JsonSerializerOptions options)
        {
            return new JsonPropertyInfo[0];
        }

        private void UnknownConditionSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.UnknownCondition value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownContent> UnknownContent
        {
            get => _UnknownContent ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownContent>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.UnknownContent));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownContent> Create_UnknownContent(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.UnknownContent>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownContent> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.UnknownContent>
                {
                    ObjectCreator = () => new global::Dratanor.WebApi.Models.UserGuide.UnknownContent(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => UnknownContentPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = UnknownContentSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownContent>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] UnknownContentPropInit(JsonSerializerOptions options)
        {
            return new JsonPropertyInfo[0];
        }

        private void UnknownContentSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.UnknownContent value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownTrigger> UnknownTrigger
        {
            get => _UnknownTrigger ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownTrigger>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.UnknownTrigger));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownTrigger> Create_UnknownTrigger(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.UnknownTrigger>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownTrigger> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.UnknownTrigger>
                {
                    ObjectCreator = () => new global::Dratanor.WebApi.Models.UserGuide.UnknownTrigger(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => UnknownTriggerPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = UnknownTriggerSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownTrigger>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] UnknownTriggerPropInit(JsonSerializerOptions options)
        {
            return new JsonPropertyInfo[0];
        }

        private void UnknownTriggerSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.UnknownTrigger value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownWizardStep> UnknownWizardStep
        {
            get => _UnknownWizardStep ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownWizardStep>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.UnknownWizardStep));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownWizardStep> Create_UnknownWizardStep(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.UnknownWizardStep>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownWizardStep> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.UnknownWizardStep>
                {
                    ObjectCreator = () => new global::Dratanor.WebApi.Models.UserGuide.UnknownWizardStep(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => UnknownWizardStepPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = UnknownWizardStepSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.UnknownWizardStep>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] UnknownWizardStepPropInit(JsonSerializerOptions options)
        {
            return new JsonPropertyInfo[0];
        }

        private void UnknownWizardStepSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.UnknownWizardStep value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UserGuideItem> UserGuideItem
        {
            get => _UserGuideItem ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UserGuideItem>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.UserGuideItem));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UserGuideItem> Create_UserGuideItem(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.UserGuideItem>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UserGuideItem> jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.UserGuide.UserGuideItem), new global::Dratanor.WebApi.Models.Converters.UserGuideItemConverter(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.UserGuide.UserGuideItem>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UserGuideResult> UserGuideResult
        {
            get => _UserGuideResult ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UserGuideResult>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.UserGuideResult));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UserGuideResult> Create_UserGuideResult(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.UserGuideResult>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.UserGuideResult> jsonTypeInfo))
            {
                JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.UserGuide.UserGuideResult), new global::Dratanor.WebApi.Models.Converters.UserGuideResultConverter(), options, true);
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.UserGuide.UserGuideResult>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.WizardContent> WizardContent
        {
            get => _WizardContent ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.WizardContent>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.WizardContent));
        }

        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.WizardContent> Create_WizardContent(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.WizardContent>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.WizardContent> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.WizardContent>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = args => new global::Dratanor.WebApi.Models.UserGuide.WizardContent((global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>)args[0]),
                    PropertyMetadataInitializer = _ => WizardContentPropInit(options),
                    ConstructorParameterMetadataInitializer = WizardContentCtorParamInit,
                    SerializeHandler = WizardContentSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.WizardContent>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
