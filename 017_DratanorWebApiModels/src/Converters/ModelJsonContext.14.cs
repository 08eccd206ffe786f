/*
 * Supplies System.Text.Json metadata and direct writers for the wizard content model, the YouTube
 * wizard step and three version types. Each public type-info property caches the result of
 * Options.GetTypeInfo in a backing field. Each Create_ method builds the metadata only when
 * TryGetTypeInfoForRuntimeCustomConverter yields none, then tags the result with this context.
 * Object types pair a PropInit array, which has getters but no setters, with a CtorParamInit
 * array, so reading goes through the parameterized constructor and writing goes through a
 * SerializeHandler. VersionNumber and VersionReleaseNote are handled entirely by their own
 * converters.
 */
#nullable restore
#pragma warning disable CS1591 // Disable warnings about missing XML documentation in generated code

namespace Dratanor.WebApi.Models.Converters
{
    public partial class ModelJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Describes the single Steps property of WizardContent. It has a getter and no setter, so
        /// on read Steps can only be filled through the "steps" constructor parameter declared in
        /// WizardContentCtorParamInit.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] WizardContentPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array length must equal the number of infoN blocks below. A slot left null would
            // hand the library an incomplete property list.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[1];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.WizardContent),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.WizardContent)obj).Steps,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Steps",
                JsonPropertyName = null,
            };
            // No converter, name override or ignore condition is set, so the options decide the
            // JSON name and how the immutable array is converted.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>>(options, info0);

            return properties;
        }

        /// <summary>
        /// Writes WizardContent straight to the writer without going through the property metadata.
        /// A null instance becomes a JSON null instead of an object.
        /// </summary>
        private void WizardContentSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.WizardContent? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Opens the object before any property is written. WriteEndObject below must close it
            // on the same path, or the writer is left mid-object.
            writer.WriteStartObject();

            var typedValue = (global::Dratanor.WebApi.Models.UserGuide.WizardContent)value;
            // PropName_steps holds the name exactly as it appears in the output. Its value is
            // defined elsewhere in the class, so a change there changes the written JSON.
            writer.WritePropertyName(PropName_steps);
            // Hands the array to the matching element handler, which continues writing at the
            // position just after the property name.
            ImmutableArrayIWizardStepSerializeHandler(writer, typedValue.Steps);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Declares the single constructor parameter used on read. Position 0 is the slot in the
        /// args array that the object creator reads from.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] WizardContentCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                // The parameter name ties this argument to the Steps property when JSON is bound
                // to constructor arguments.
                Name = "steps",
                ParameterType = typeof(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>)!,
            },
        };

        /// <summary>
        /// Caches the first lookup in _YoutubeWizardStep through ??=. Later reads return the stored
        /// instance and skip Options.GetTypeInfo.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep> YoutubeWizardStep => _YoutubeWizardStep ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep));

        /// <summary>
        /// Builds object metadata for YoutubeWizardStep, unless
        /// TryGetTypeInfoForRuntimeCustomConverter already supplies a JsonTypeInfo through its out
        /// parameter, which is then used unchanged.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep> Create_YoutubeWizardStep(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep>
                {
                    // ObjectCreator is null, so there is no parameterless way to build the object.
                    // Deserialization must collect all three arguments first and then call the
                    // constructor below.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep((string)args[0], (string)args[1], (string)args[2]),
                    PropertyMetadataInitializer = _ => YoutubeWizardStepPropInit(options),
                    ConstructorParameterMetadataInitializer = YoutubeWizardStepCtorParamInit,
                    SerializeHandler = YoutubeWizardStepSerializeHandler,
                };

                // Combines the creator, lazily initialised property and parameter metadata, and
                // the serialize handler into one JsonTypeInfo bound to these options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep>(options, objectInfo);
                // Null means no type-level number-handling override, so any number handling comes
                // from the options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Runs on both branches, so even a type info produced by a runtime converter is marked
            // as coming from this context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lists NextText, Text and YoutubeId in that order. They are all string getters with no
        /// setters, so values read from JSON reach the object only through the constructor.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] YoutubeWizardStepPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Three slots, filled at indexes 0, 1 and 2 by the blocks below.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep)obj).NextText,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "NextText",
                JsonPropertyName = null,
            };
            // This is the property order (NextText, Text, YoutubeId). It differs from the
            // constructor order (text, youtubeId, nextText), and the two are linked by name, not
            // by index.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep)obj).Text,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Text",
                JsonPropertyName = null,
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep)obj).YoutubeId,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "YoutubeId",
                JsonPropertyName = null,
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes the three strings in the fixed order nextText, text, youtubeId, wrapped in one
        /// JSON object. A null step is written as a JSON null.
        /// </summary>
        private void YoutubeWizardStepSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            var typedValue = (global::Dratanor.WebApi.Models.UserGuide.YoutubeWizardStep)value;
            // With a null string, Utf8JsonWriter.WriteString writes the property with a JSON null
            // value, so the property is kept even though it has no text.
            writer.WriteString(PropName_nextText, typedValue.NextText);
            writer.WriteString(PropName_text, typedValue.Text);
            writer.WriteString(PropName_youtubeId, typedValue.YoutubeId);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Gives the constructor parameter slots. For example, reading
        /// {"nextText":"Go","text":"Intro","youtubeId":"abc"} fills args as ["Intro","abc","Go"],
        /// and the creator above calls new YoutubeWizardStep("Intro","abc","Go").
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] YoutubeWizardStepCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                Name = "text",
                ParameterType = typeof(string),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default(string)!,
            },
            new()
            {
                Name = "youtubeId",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = default(string)!,
            },
            new()
            {
                Name = "nextText",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = default(string)!,
            },
        };

        /// <summary>
        /// Same caching pattern as above, stored in _VersionNumber.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionNumber> VersionNumber => _VersionNumber ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionNumber>)Options.GetTypeInfo(typeof(VersionNumber));

        /// <summary>
        /// Treats VersionNumber as a single value with no property or constructor metadata. All
        /// reading and writing goes through VersionNumberConverter.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionNumber> Create_VersionNumber(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<VersionNumber>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionNumber> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.JsonConverter converter;
                // A new VersionNumberConverter instance is created on each call of this method.
                // ExpandConverter adapts it to the options before use.
                converter = ExpandConverter(typeof(VersionNumber), new VersionNumberConverter(), options, true);

                // CreateValueInfo is used instead of CreateObjectInfo, so the converter alone
                // decides the JSON shape of a VersionNumber.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<VersionNumber>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Caches the first lookup in _VersionReleaseNote.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionReleaseNote> VersionReleaseNote => _VersionReleaseNote ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionReleaseNote>)Options.GetTypeInfo(typeof(VersionReleaseNote));

        /// <summary>
        /// Follows the same converter-only path as VersionNumber, here through
        /// VersionReleaseNoteConverter.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionReleaseNote> Create_VersionReleaseNote(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<VersionReleaseNote>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionReleaseNote> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.JsonConverter converter;
                converter = ExpandConverter(typeof(VersionReleaseNote), new VersionReleaseNoteConverter(), options, true);

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<VersionReleaseNote>(options, converter);
            }

            // Tags the result with this context whether the converter here or
            // TryGetTypeInfoForRuntimeCustomConverter produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Caches the first lookup in _VersionUpdateAvailableResult.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionUpdateAvailableResult> VersionUpdateAvailableResult => _VersionUpdateAvailableResult ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionUpdateAvailableResult>)Options.GetTypeInfo(typeof(VersionUpdateAvailableResult));

        /// <summary>
        /// Builds object metadata for VersionUpdateAvailableResult. It is read only through its
        /// three-argument constructor and written by VersionUpdateAvailableResultSerializeHandler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionUpdateAvailableResult> Create_VersionUpdateAvailableResult(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<VersionUpdateAvailableResult>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<VersionUpdateAvailableResult> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<VersionUpdateAvailableResult>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new VersionUpdateAvailableResult((ReleaseTrackType)args[0], (ReleaseTrackGroupPolicy)args[1], (UpdateVersionInformation)args[2]),
                    PropertyMetadataInitializer = _ => VersionUpdateAvailableResultPropInit(options),
                    ConstructorParameterMetadataInitializer = VersionUpdateAvailableResultCtorParamInit,
                    SerializeHandler = VersionUpdateAvailableResultSerializeHandler,
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<VersionUpdateAvailableResult>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Lists GroupPolicy, Track and Update, in an order different from the constructor's
        /// arguments. Each has a getter only, so reads depend on constructor binding.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] VersionUpdateAvailableResultPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Three slots, filled at indexes 0, 1 and 2 below.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[3];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<ReleaseTrackGroupPolicy>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(VersionUpdateAvailableResult),
                Converter = null,
                Getter = static obj => ((VersionUpdateAvailableResult)obj).GroupPolicy,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GroupPolicy",
                JsonPropertyName = null,
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<ReleaseTrackGroupPolicy>(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<ReleaseTrackType>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(VersionUpdateAvailableResult),
                Converter = null,
                Getter = static obj => ((VersionUpdateAvailableResult)obj).Track,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Track",
                JsonPropertyName = null,
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<ReleaseTrackType>(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<UpdateVersionInformation>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(VersionUpdateAvailableResult),
                Converter = null,
                Getter = static obj => ((VersionUpdateAvailableResult)obj).Update,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Update",
                JsonPropertyName = null,
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<UpdateVersionInformation>(options, info2);

            return properties;
        }

        /// <summary>
        /// Writes the result as one object with groupPolicy, track and update in that order. A null
        /// value is written as a JSON null.
        /// </summary>
        private void VersionUpdateAvailableResultSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, VersionUpdateAvailableResult? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            var typedValue = (VersionUpdateAvailableResult)value;
            writer.WritePropertyName(PropName_groupPolicy);
            // Goes through JsonSerializer.Serialize with this context's ReleaseTrackGroupPolicy
            // type info, so any converter recorded there shapes the value.
            global::System.Text.Json.JsonSerializer.Serialize(writer, typedValue.GroupPolicy, this.ReleaseTrackGroupPolicy);
            writer.WritePropertyName(PropName_track);
            // Track is written through the ReleaseTrackType type info in the same way.
            global::System.Text.Json.JsonSerializer.Serialize(writer, typedValue.Track, this.ReleaseTrackType);
            writer.WritePropertyName(PropName_update);
            // The nested UpdateVersionInformation is written by its own type info, at the current
            // position after the property name.
            global::System.Text.Json.JsonSerializer.Serialize(writer, typedValue.Update, this.UpdateVersionInformation);

            // Closes the object opened above. Each property is written as a name followed by its
            // value, so the writer's nesting stays balanced.
            writer.WriteEndObject();
        }
    }
}
