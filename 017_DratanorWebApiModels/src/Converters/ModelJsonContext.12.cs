/*
 * Supplies System.Text.Json contract metadata for a group of user-guide model types: two wizard
 * steps built through their constructors, two interfaces handled entirely by custom converters,
 * and a serialize handler plus constructor metadata for CompactWizardContent. Each public property
 * caches, in a backing field, the JsonTypeInfo that Options.GetTypeInfo returns for its type, so
 * later reads skip the lookup. Each Create_ method first lets
 * TryGetTypeInfoForRuntimeCustomConverter supply the info, and builds metadata here only when that
 * call reports failure. Either way, it marks the result with this context as originating resolver.
 * The serialize handlers write through shared PropName_ fields rather than through the property
 * metadata, so both paths must be kept in step when a model changes.
 */
#nullable enable
#pragma warning disable CS0618 // Type or member is obsolete
namespace Dratanor.WebApi.Models.Converters
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;
    using NotSupportedException = global::System.NotSupportedException;

    public partial class ModelJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for type <see cref="global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep> FullImageWizardStep
        {
            // The first read stores the looked-up info in _FullImageWizardStep, and later reads
            // return it. The field is not locked, so concurrent first reads may each call
            // GetTypeInfo, and the last assignment stays.
            get => _FullImageWizardStep ?? (_FullImageWizardStep = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep)));
        }

        /// <summary>
        /// Builds the info for FullImageWizardStep against the given options; the lambdas below
        /// capture that options instance, so the result belongs to it.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep> Create_FullImageWizardStep(global::System.Text.Json.JsonSerializerOptions options)
        {
            // When this call succeeds, the info it produced is kept unchanged, and none of the
            // constructor, property or handler metadata below is built for this type.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep>? jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep>
                {
                    // With no parameterless creator, deserialization can only go through the
                    // parameterized creator. That creator receives the constructor arguments as an
                    // object array indexed by the Position values in
                    // FullImageWizardStepCtorParamInit.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args =>
                    {
                        // args[0] is the imageId argument and args[1] the nextText argument,
                        // matching positions 0 and 1; a JSON null passes through the string cast
                        // as null.
                        return new global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep((string)args[0], (string)args[1]);
                    },
                    PropertyMetadataInitializer = _ => FullImageWizardStepPropInit(options),
                    ConstructorParameterMetadataInitializer = FullImageWizardStepCtorParamInit,
                    SerializeHandler = FullImageWizardStepSerializeHandler
                };

                // CreateObjectInfo combines the creator, the property and parameter initializers
                // and the serialize handler into one object info for these options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep>(options, objectInfo);
                // A null NumberHandling leaves number handling to whatever the options specify,
                // rather than overriding it for this type.
                jsonTypeInfo.NumberHandling = null;
            }
            // This is set on both branches, including when the info came from the runtime
            // converter path, so every returned info records this context as its source.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Builds read-only property metadata: every Setter is null, so on deserialization ImageId
        /// and NextText get their values only through the constructor parameters of the same names.
        /// Entries keep the array order, ImageId at index 0 and NextText at index 1.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] FullImageWizardStepPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The length must equal the number of slots filled below; an unfilled slot would leave
            // a null entry in the returned array.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                // PropertyName is the CLR name, and with JsonPropertyName null the JSON name comes
                // from the naming policy in options rather than from a fixed attribute name.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep)obj).ImageId,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ImageId",
                JsonPropertyName = null
            };
            // Because Converter is null, the converter for this string property is taken from the
            // options passed to CreatePropertyInfo.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep)obj).NextText,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "NextText",
                JsonPropertyName = null
            };
            // This entry has the same shape as info0 and differs only in its getter and name.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

            return properties;
        }

        /// <summary>
        /// Fast path that writes the object directly with the writer instead of walking the
        /// property metadata, emitting ImageId and then NextText. Its output does not consult the
        /// property infos above, so a change to one must be mirrored in the other.
        /// </summary>
        private void FullImageWizardStepSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.FullImageWizardStep? value)
        {
            // A null instance is written as a JSON null token rather than as an empty object.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // A null ImageId is written as a JSON null for this property, because WriteString
            // writes null for a null string.
            writer.WriteString(PropName_imageId, value.ImageId);
            writer.WriteString(PropName_nextText, value.NextText);

            // Closes the object opened by WriteStartObject; the only path that skips
            // WriteEndObject is the null case, which never opens one.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Each Name must match the constructor parameter name, and each Position its index in
        /// args, so renaming or reordering the model constructor requires updating both.
        /// HasDefaultValue false records that neither parameter declares a default.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] FullImageWizardStepCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                Name = "imageId",
                ParameterType = typeof(string),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                Name = "nextText",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null
            }
        };

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for type <see cref="global::Dratanor.WebApi.Models.UserGuide.ICondition"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ICondition> ICondition
        {
            // Uses the same lazy caching as FullImageWizardStep, through _ICondition.
            get => _ICondition ?? (_ICondition = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ICondition>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.ICondition)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ICondition> Create_ICondition(global::System.Text.Json.JsonSerializerOptions options)
        {
            // As with the object types, an info from the runtime converter path takes precedence
            // over the converter chosen below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.ICondition>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ICondition>? jsonTypeInfo))
            {
                // ICondition gets no object metadata here; UserGuideConditionConverter, passed
                // through ExpandConverter with these options, does all the reading and writing.
                global::System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.UserGuide.ICondition), new global::Dratanor.WebApi.Models.Converters.UserGuideConditionConverter(), options, true);
                // CreateValueInfo wraps the converter alone and supplies no constructor, property
                // or serialize-handler metadata for ICondition.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.UserGuide.ICondition>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for type <see cref="global::Dratanor.WebApi.Models.UserGuide.IContent"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.IContent> IContent
        {
            get => _IContent ?? (_IContent = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.IContent>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.IContent)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.IContent> Create_IContent(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.IContent>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.IContent>? jsonTypeInfo))
            {
                // Follows the same pattern as ICondition, with UserGuideContentConverter handling
                // IContent.
                global::System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.UserGuide.IContent), new global::Dratanor.WebApi.Models.Converters.UserGuideContentConverter(), options, true);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.UserGuide.IContent>(options, converter);
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for type <see cref="global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep> ImageDescriptionWizardStep
        {
            // The info is cached in _ImageDescriptionWizardStep on first read, like the other
            // properties.
            get => _ImageDescriptionWizardStep ?? (_ImageDescriptionWizardStep = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep)));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep> Create_ImageDescriptionWizardStep(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep>? jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args =>
                    {
                        // Argument order follows the constructor, not the property order. For JSON
                        // with Title "Setup", ImageId "img", Body "text" and NextText "Next", args
                        // holds "Setup", "img", "text", "Next" at indices 0 to 3, as
                        // ImageDescriptionWizardStepCtorParamInit assigns them.
                        return new global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep((string)args[0], (string)args[1], (string)args[2], (string)args[3]);
                    },
                    PropertyMetadataInitializer = _ => ImageDescriptionWizardStepPropInit(options),
                    ConstructorParameterMetadataInitializer = ImageDescriptionWizardStepCtorParamInit,
                    SerializeHandler = ImageDescriptionWizardStepSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Properties are listed Body, ImageId, NextText, Title, unlike the constructor order
        /// title, imageId, body, nextText. Each read-only property is filled through the
        /// constructor parameter with the matching name, not by its position here.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] ImageDescriptionWizardStepPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Four slots, one for each info built below; the size and the count of filled entries
            // must agree.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep)obj).Body,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Body",
                JsonPropertyName = null
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep)obj).ImageId,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ImageId",
                JsonPropertyName = null
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep)obj).NextText,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "NextText",
                JsonPropertyName = null
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep)obj).Title,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Title",
                JsonPropertyName = null
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            return properties;
        }

        /// <summary>
        /// Writes Body, ImageId, NextText and Title in the same order as
        /// ImageDescriptionWizardStepPropInit, each as a JSON string or as null.
        /// </summary>
        private void ImageDescriptionWizardStepSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.ImageDescriptionWizardStep? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // The PropName_ fields are shared with FullImageWizardStepSerializeHandler, which
            // writes imageId and nextText through the same two fields.
            writer.WriteString(PropName_body, value.Body);
            writer.WriteString(PropName_imageId, value.ImageId);
            writer.WriteString(PropName_nextText, value.NextText);
            writer.WriteString(PropName_title, value.Title);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Positions 0 to 3 here must match both the constructor's parameter order and the args
        /// indices used in Create_ImageDescriptionWizardStep. Reordering entries here without
        /// updating the creator would, for example, pass the body text as the title.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] ImageDescriptionWizardStepCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                Name = "title",
                ParameterType = typeof(string),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                Name = "imageId",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                Name = "body",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                Name = "nextText",
                ParameterType = typeof(string),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = null
            }
        };

        /// <summary>
        /// Writes CompactWizardContent as an object with a single steps property, handing the value
        /// of Steps to ImmutableArrayIWizardStepSerializeHandler instead of writing it here.
        /// </summary>
        private void CompactWizardContentSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.UserGuide.CompactWizardContent? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // The name is written here and the array value by the next call, so together the two
            // calls form the one steps property.
            writer.WritePropertyName(PropName_steps);
            ImmutableArrayIWizardStepSerializeHandler(writer, value.Steps);

            writer.WriteEndObject();
        }

        /// <summary>
        /// The single steps parameter takes an ImmutableArray of IWizardStep. Its DefaultValue is
        /// the uninitialized default array, recorded while HasDefaultValue stays false.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] CompactWizardContentCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues
            {
                Name = "steps",
                ParameterType = typeof(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default(global::System.Collections.Immutable.ImmutableArray<global::Dratanor.WebApi.Models.UserGuide.IWizardStep>)!
            }
        };

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for type <see cref="global::Dratanor.WebApi.Models.UserGuide.ImageWizardStep"/>.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ImageWizardStep> ImageWizardStep
        {
            // Uses the same caching pattern as the other properties, through _ImageWizardStep.
            get => _ImageWizardStep ?? (_ImageWizardStep = (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.UserGuide.ImageWizardStep>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.UserGuide.ImageWizardStep)));
        }

    }
}
