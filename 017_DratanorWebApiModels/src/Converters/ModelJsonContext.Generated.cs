/*
 * Describes four user-guide model types to System.Text.Json through explicit delegates so the
 * context can read and write them. Each public typed property resolves its metadata through
 * Options on first use and caches it in a backing field. The matching Create_ method combines a
 * creator, a lazily run property initializer, a constructor-parameter list and a direct write
 * handler into one JsonTypeInfo. Models without setters are filled only through their
 * constructors, so constructor parameter names and positions must stay in step with the property
 * list and with the creator lambdas. The write handlers take their member names from PropName_
 * fields kept elsewhere in the class.
 */
#nullable enable
#pragma warning disable CS0618 // Suppress warnings about obsolete properties (JsonSerializableAttribute.TypeInfoPropertyName)
namespace Dratanor.WebApi.Models.Converters
{
    using global::System;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;
    using global::Dratanor.WebApi.Models;
    using global::Dratanor.WebApi.Models.RemoteResources.V1;
    using global::Dratanor.WebApi.Models.Ai;
    using global::Dratanor.WebApi.Models.UserGuide;
    using global::Dratanor.WebApi.Models.StylePreferences;
    using global::Dratanor.WebApi.Models.RemoteResources;
    using global::Dratanor.WebApi.Models.Configurations;
    using global::Dratanor.WebApi.Models.FeatureFlags;
    using global::Dratanor.WebApi.Models.Metrics.v1;
    using global::Dratanor.WebApi.Models.Metrics.v2;
    using global::Dratanor.WebApi.Models.Metrics;

    public partial class ModelJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds metadata for NotificationContent's three get-only string properties. Every Setter
        /// is null, so reading can only fill these values through the constructor described by
        /// NotificationContentCtorParamInit.
        /// </summary>
        private static JsonPropertyInfo[] NotificationContentPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];

            // JsonPropertyName is null, so the JSON name comes from PropertyName and any naming
            // policy on options. Converter is null, so the string converter is looked up from
            // options.
            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.NotificationContent),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.NotificationContent)obj).ActionUrl,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ActionUrl",
                JsonPropertyName = null
            };

            // Binds the description to options. Slots 1 and 2 follow the same pattern for
            // ActionText and Message.
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.NotificationContent),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.NotificationContent)obj).ActionText,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ActionText",
                JsonPropertyName = null
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.NotificationContent),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.NotificationContent)obj).Message,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Message",
                JsonPropertyName = null
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes the object directly instead of walking the property metadata. A null instance
        /// becomes JSON null rather than an empty object. Members are written in the order
        /// actionUrl, actionText, message, so renaming a property means updating the PropName_
        /// names and the metadata above together.
        /// </summary>
        private void NotificationContentSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.NotificationContent? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // Utf8JsonWriter.WriteString writes a JSON null when the string is null, so a null
            // ActionUrl still appears as a member.
            writer.WriteString(PropName_actionUrl, value.ActionUrl);
            writer.WriteString(PropName_actionText, value.ActionText);
            writer.WriteString(PropName_message, value.Message);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Lists the constructor parameters used when reading. Position is each value's index in
        /// the argument array passed to the constructor. HasDefaultValue is false everywhere, so no
        /// signature default is supplied.
        /// </summary>
        private static JsonParameterInfoValues[] NotificationContentCtorParamInit() => new JsonParameterInfoValues[]
        {
            new JsonParameterInfoValues
            {
                // System.Text.Json requires each constructor parameter to match a property by
                // name, case-insensitively, so this name pairs with ActionUrl. Renaming the
                // parameter alone breaks that pairing.
                Name = "actionUrl",
                ParameterType = typeof(string),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "actionText",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "message",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null
            }
        };
        /// <summary>
        /// On first access, asks Options for the type info and casts it to the typed form. Later
        /// accesses return the value cached in _StartupTrigger.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.StartupTrigger> StartupTrigger => _StartupTrigger ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.StartupTrigger>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.StartupTrigger));

        /// <summary>
        /// When TryGetTypeInfoForRuntimeCustomConverter succeeds, its result is used as it is and
        /// the object description below is skipped. In both branches OriginatingResolver is set to
        /// this context before returning.
        /// </summary>
        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.StartupTrigger> Create_StartupTrigger(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.StartupTrigger>(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.StartupTrigger> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.StartupTrigger>
                {
                    // A parameterless constructor is enough, since the type has no properties to
                    // set.
                    ObjectCreator = () => new global::Dratanor.WebApi.Models.UserGuide.StartupTrigger(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => StartupTriggerPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = StartupTriggerSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.StartupTrigger>(options, objectInfo);
                // Null adds no type-level number handling, so the settings on options apply.
                jsonTypeInfo.NumberHandling = null;
            }

            // Records this context as the source of the info, whichever branch produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns an empty array because StartupTrigger exposes no serialized members. Incoming
        /// members have nothing to bind to.
        /// </summary>
        private static JsonPropertyInfo[] StartupTriggerPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[0];
            return properties;
        }

        /// <summary>
        /// Writes JSON null for a null instance and {} otherwise, since there are no members to
        /// emit.
        /// </summary>
        private void StartupTriggerSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.StartupTrigger? value)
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
        /// Uses the same lazy lookup and cache as StartupTrigger, backed by
        /// _TitleDescriptionWizardStep.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep> TitleDescriptionWizardStep => _TitleDescriptionWizardStep ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep));

        /// <summary>
        /// ObjectCreator is null, so this type can only be built through its three-argument
        /// constructor. Reading first collects the values into an argument array, then makes a
        /// single constructor call.
        /// </summary>
        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep> Create_TitleDescriptionWizardStep(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep((string)args[0], (string)args[1], (string)args[2]),
                    PropertyMetadataInitializer = _ => TitleDescriptionWizardStepPropInit(options),
                    ConstructorParameterMetadataInitializer = TitleDescriptionWizardStepCtorParamInit,
                    SerializeHandler = TitleDescriptionWizardStepSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lists Body, NextText and Title, all get-only. This order differs from the constructor's
        /// title, body, nextText order, so the two lists are linked by name and not by position.
        /// </summary>
        private static JsonPropertyInfo[] TitleDescriptionWizardStepPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];

            var info0 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep)obj).Body,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Body",
                JsonPropertyName = null
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep)obj).NextText,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "NextText",
                JsonPropertyName = null
            };

            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep)obj).Title,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Title",
                JsonPropertyName = null
            };

            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes body, nextText and then title, following the property list rather than the
        /// constructor order. A null instance becomes JSON null.
        /// </summary>
        private void TitleDescriptionWizardStepSerializeHandler(Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.TitleDescriptionWizardStep? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            // A null string member is written as JSON null rather than left out.
            writer.WriteString(PropName_body, value.Body);
            writer.WriteString(PropName_nextText, value.NextText);
            writer.WriteString(PropName_title, value.Title);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The constructor order is title, body, nextText. These Position values must agree with
        /// the args indexes in the creator lambda, or values land in the wrong parameters.
        /// </summary>
        private static JsonParameterInfoValues[] TitleDescriptionWizardStepCtorParamInit() => new JsonParameterInfoValues[]
        {
            new JsonParameterInfoValues
            {
                // Matched case-insensitively to the Title property, as each parameter must bind to
                // a property.
                Name = "title",
                ParameterType = typeof(string),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "body",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "nextText",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null
            }
        };
        /// <summary>
        /// Uses the same lazy lookup and cache pattern, backed by _TrialDaysLeftCondition.
        /// </summary>
        public JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.TrialDaysLeftCondition> TrialDaysLeftCondition => _TrialDaysLeftCondition ??= (JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.TrialDaysLeftCondition>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.TrialDaysLeftCondition));

        /// <summary>
        /// Builds TrialDaysLeftCondition only through its single int constructor, since
        /// ObjectCreator is null. Any runtime custom-converter result still takes precedence over
        /// this description.
        /// </summary>
        private JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.TrialDaysLeftCondition> Create_TrialDaysLeftCondition(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter(options, out JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.TrialDaysLeftCondition> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.TrialDaysLeftCondition>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.UserGuide.TrialDaysLeftCondition(((int)args[0])),
                    PropertyMetadataInitializer = _ => TrialDaysLeftConditionPropInit(options),
                    ConstructorParameterMetadataInitializer = TrialDaysLeftConditionCtorParamInit,
                    SerializeHandler = TrialDaysLeftConditionSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Describes the single get-only int property DaysLeft. The int converter from options
        /// handles its reads and writes.
        /// </summary>
        private static JsonPropertyInfo[] TrialDaysLeftConditionPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[1];

            // NumberHandling is null, so whether quoted numbers are read or written for DaysLeft
            // depends only on options.
            var info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.TrialDaysLeftCondition),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.TrialDaysLeftCondition)obj).DaysLeft,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DaysLeft",
                JsonPropertyName = null
            };

            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            return properties;
        }
    }
}
#pragma warning restore CS0618
