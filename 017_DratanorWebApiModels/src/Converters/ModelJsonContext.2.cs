/*
 * Supplies System.Text.Json metadata for bool, byte, double, a four-byte value tuple and several
 * slide-generation request, response and model types, and turns off nullable warning 8669 for the
 * rest of the file. Each public property fetches its JsonTypeInfo from Options on first read and
 * caches it. Each private Create_ method builds that metadata for one options instance. A
 * converter registered on the options takes priority; otherwise the metadata comes from a built-in
 * converter, a custom converter, or a creator plus property list plus direct-write handler. Every
 * result records this context as its originating resolver.
 */
#pragma warning disable 8669

namespace Dratanor.WebApi.Models.Converters
{
    public partial class ModelJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the four member descriptors for a (byte, byte, byte, byte) tuple. It returns them
        /// in the order Item1 to Item4, so index 0 holds Item1 and index 3 holds Item4.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] ValueTupleByteByteByteBytePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            // The array is sized for exactly four entries, one for each tuple element. Each entry
            // is filled by one block below.
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                // IsProperty is false because tuple elements are public fields, not properties.
                // The same is true for the three blocks that follow.
                IsProperty = false,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof((byte, byte, byte, byte)),
                Converter = null,
                Getter = static obj => ((global::System.ValueTuple<byte, byte, byte, byte>)obj).Item1,
                Setter = static (obj, value) => global::System.Runtime.CompilerServices.Unsafe.Unbox<global::System.ValueTuple<byte, byte, byte, byte>>(obj).Item1 = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Item1",
                JsonPropertyName = null
            };
            // CreatePropertyInfo binds the descriptor to these options. This is what lets the
            // options' converters and naming settings apply to the element.
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = false,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof((byte, byte, byte, byte)),
                Converter = null,
                Getter = static obj => ((global::System.ValueTuple<byte, byte, byte, byte>)obj).Item2,
                Setter = static (obj, value) => global::System.Runtime.CompilerServices.Unsafe.Unbox<global::System.ValueTuple<byte, byte, byte, byte>>(obj).Item2 = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Item2",
                JsonPropertyName = null
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = false,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof((byte, byte, byte, byte)),
                Converter = null,
                Getter = static obj => ((global::System.ValueTuple<byte, byte, byte, byte>)obj).Item3,
                Setter = static (obj, value) => global::System.Runtime.CompilerServices.Unsafe.Unbox<global::System.ValueTuple<byte, byte, byte, byte>>(obj).Item3 = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Item3",
                JsonPropertyName = null
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<byte>
            {
                IsProperty = false,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof((byte, byte, byte, byte)),
                Converter = null,
                Getter = static obj => ((global::System.ValueTuple<byte, byte, byte, byte>)obj).Item4,
                Setter = static (obj, value) => global::System.Runtime.CompilerServices.Unsafe.Unbox<global::System.ValueTuple<byte, byte, byte, byte>>(obj).Item4 = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Item4",
                JsonPropertyName = null
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

            return properties;
        }

        /// <summary>
        /// Writes a tuple straight to the writer as one object with four numeric members, without
        /// going through the property descriptors. For (1, 2, 3, 4) it emits
        /// {"item1":1,"item2":2,"item3":3,"item4":4}.
        /// </summary>
        private void ValueTupleByteByteByteByteSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.ValueTuple<byte, byte, byte, byte> value)
        {
            writer.WriteStartObject();
            // The member names are fixed literals here. Changing a naming policy on the options
            // does not rename them on this path.
            writer.WriteNumber("item1", value.Item1);
            writer.WriteNumber("item2", value.Item2);
            writer.WriteNumber("item3", value.Item3);
            writer.WriteNumber("item4", value.Item4);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Lazily resolves and caches bool metadata. Two threads reading it for the first time at
        /// once may both call GetTypeInfo, and the last assignment wins.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> Boolean
        {
            // The cast relies on Options returning a JsonTypeInfo<bool> for typeof(bool). A
            // different type there would throw InvalidCastException.
            get => _Boolean ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool>)Options.GetTypeInfo(typeof(bool));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> Create_Boolean(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A converter for bool registered on the options at run time wins. Only when none
            // exists is the library's BooleanConverter used.
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<bool> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<bool>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.BooleanConverter);
            }

            // Both branches reach this line. So metadata taken from a runtime converter is also
            // marked as coming from this context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Cached accessor for byte metadata. It resolves through Options on first use and keeps
        /// the result in _Byte.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> Byte
        {
            get => _Byte ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte>)Options.GetTypeInfo(typeof(byte));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> Create_Byte(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Uses a byte converter from the options if one was added, and otherwise falls back to
            // the built-in ByteConverter.
            if (!TryGetTypeInfoForRuntimeCustomConverter<byte>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<byte> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<byte>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.ByteConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Cached accessor for double metadata. It follows the same first-read pattern as Boolean
        /// and Byte.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> Double
        {
            get => _Double ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double>)Options.GetTypeInfo(typeof(double));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> Create_Double(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Uses a double converter from the options if one was added, and otherwise falls back
            // to the built-in DoubleConverter.
            if (!TryGetTypeInfoForRuntimeCustomConverter<double>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<double> jsonTypeInfo))
            {
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<double>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.DoubleConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Cached accessor for the request interface. Its metadata always uses a converter, never
        /// object metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.ISlideGenerationRequest> ISlideGenerationRequest
        {
            get => _ISlideGenerationRequest ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.ISlideGenerationRequest>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.Ai.ISlideGenerationRequest));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.ISlideGenerationRequest> Create_ISlideGenerationRequest(global::System.Text.Json.JsonSerializerOptions options)
        {
            // An interface has no constructor to call. So without a converter on the options, it
            // must rely on SlideGenerationRequestConverter below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.Ai.ISlideGenerationRequest>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.ISlideGenerationRequest> jsonTypeInfo))
            {
                // A new SlideGenerationRequestConverter is created for each call of this method.
                // It is passed through ExpandConverter, and the returned converter is what the
                // value info uses.
                var converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.Ai.ISlideGenerationRequest), new SlideGenerationRequestConverter(), options, true);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.Ai.ISlideGenerationRequest>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Cached accessor for the response interface. It is resolved and cached like the other
        /// properties.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.ISlideGenerationResponse> ISlideGenerationResponse
        {
            get => _ISlideGenerationResponse ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.ISlideGenerationResponse>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.Ai.ISlideGenerationResponse));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.ISlideGenerationResponse> Create_ISlideGenerationResponse(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.Ai.ISlideGenerationResponse>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.ISlideGenerationResponse> jsonTypeInfo))
            {
                // Same route as the request interface, using SlideGenerationResponseConverter. A
                // converter registered on the options for this interface replaces it.
                var converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.Ai.ISlideGenerationResponse), new SlideGenerationResponseConverter(), options, true);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.Ai.ISlideGenerationResponse>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Cached accessor for the deprecated response type. Its metadata describes an object with
        /// no members.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationDeprecatedResponse> SlideGenerationDeprecatedResponse
        {
            get => _SlideGenerationDeprecatedResponse ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationDeprecatedResponse>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.Ai.SlideGenerationDeprecatedResponse));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationDeprecatedResponse> Create_SlideGenerationDeprecatedResponse(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.Ai.SlideGenerationDeprecatedResponse>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationDeprecatedResponse> jsonTypeInfo))
            {
                // The parameterless constructor creates instances on read. No
                // constructor-parameter metadata is supplied.
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.Ai.SlideGenerationDeprecatedResponse>
                {
                    ObjectCreator = static () => new global::Dratanor.WebApi.Models.Ai.SlideGenerationDeprecatedResponse(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => SlideGenerationDeprecatedResponsePropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = SlideGenerationDeprecatedResponseSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationDeprecatedResponse>(options, objectInfo);
                // A null NumberHandling sets no type-level override, so number handling comes from
                // the options.
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Returns an empty list, so no JSON member of this type is bound to anything when reading.
        /// Writing always gives {} for a non-null instance.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] SlideGenerationDeprecatedResponsePropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            return new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[]{};
        }

        private void SlideGenerationDeprecatedResponseSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.Ai.SlideGenerationDeprecatedResponse value)
        {
            // A null reference is written as the JSON literal null rather than as an empty object.
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteEndObject();
        }

        /// <summary>
        /// Cached accessor for SlideGenerationModel metadata. It is built from a custom converter
        /// rather than from object metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationModel> SlideGenerationModel
        {
            get => _SlideGenerationModel ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationModel>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.Ai.SlideGenerationModel));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationModel> Create_SlideGenerationModel(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.Ai.SlideGenerationModel>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationModel> jsonTypeInfo))
            {
                // SlideGenerationModelConverter goes through ExpandConverter just like the two
                // interface converters. It is used only when the options supply no converter of
                // their own.
                var converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.Ai.SlideGenerationModel), new SlideGenerationModelConverter(), options, true);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationModel>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Cached accessor for the concrete SlideGenerationRequest metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationRequest> SlideGenerationRequest
        {
            get => _SlideGenerationRequest ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationRequest>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.Ai.SlideGenerationRequest));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationRequest> Create_SlideGenerationRequest(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.Ai.SlideGenerationRequest>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationRequest> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.Ai.SlideGenerationRequest>
                {
                    // There is no parameterless creator, so reading must go through the
                    // six-argument constructor below.
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.Ai.SlideGenerationRequest((string)args[0], (string)args[1], (ReleaseVersion)args[2], (global::Dratanor.WebApi.Models.Ai.SlideGenerationModel)args[3], (string)args[4], (string)args[5]),
                    PropertyMetadataInitializer = _ => SlideGenerationRequestPropInit(options),
                    ConstructorParameterMetadataInitializer = SlideGenerationRequestCtorParamInit,
                    SerializeHandler = SlideGenerationRequestSerializeHandler
                };

                // CreateObjectInfo combines the creator, the property and parameter initializers,
                // and the direct-write handler into one metadata object for these options.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo<global::Dratanor.WebApi.Models.Ai.SlideGenerationRequest>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // As with every other type here, the result is stamped with this context before it is
            // returned.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
