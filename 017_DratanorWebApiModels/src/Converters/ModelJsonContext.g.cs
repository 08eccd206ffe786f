namespace Dratanor.WebApi.Models.Converters
{
    public partial class ModelJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.AutoLoginResult> Create_AutoLoginResult(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.AutoLoginResult>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.AutoLoginResult> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.AutoLoginResult> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.AutoLoginResult((global::Dratanor.WebApi.Models.AutoLoginState)args[0], (string)args[1]),
                    PropertyMetadataInitializer = _ => AutoLoginResultPropInit(options),
                    ConstructorParameterMetadataInitializer = AutoLoginResultCtorParamInit,
                    SerializeHandler = AutoLoginResultSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AutoLoginResultPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::Dratanor.WebApi.Models.AutoLoginState>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.AutoLoginResult),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.AutoLoginResult)obj).Status,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Status",
                JsonPropertyName = null
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.AutoLoginResult),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.AutoLoginResult)obj).Token,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Token",
                JsonPropertyName = null
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            return properties;
        }

        private void AutoLoginResultSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.AutoLoginResult value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WritePropertyName(PropName_status);
            global::System.Text.Json.JsonSerializer.Serialize(writer, value.Status, this.AutoLoginState);
            writer.WriteString(PropName_token, value.Token);
            writer.WriteEndObject();
        }

        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] AutoLoginResultCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                Name = "status",
                ParameterType = typeof(global::Dratanor.WebApi.Models.AutoLoginState),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = global::Dratanor.WebApi.Models.AutoLoginState.NotValidated
            },
            new()
            {
                Name = "token",
                ParameterType = typeof(string),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null
            }
        };
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.AutoLoginState> AutoLoginState
        {
            get => _AutoLoginState ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.AutoLoginState>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.AutoLoginState));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.AutoLoginState> Create_AutoLoginState(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.AutoLoginState>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.AutoLoginState> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.AutoLoginState), new global::Dratanor.WebApi.Models.Converters.AutoLoginStateConverter(), options, true);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.AutoLoginState>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BuildIdentifier> BuildIdentifier
        {
            get => _BuildIdentifier ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BuildIdentifier>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.BuildIdentifier));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BuildIdentifier> Create_BuildIdentifier(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.BuildIdentifier>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BuildIdentifier> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.JsonConverter converter = ExpandConverter(typeof(global::Dratanor.WebApi.Models.BuildIdentifier), new global::Dratanor.WebApi.Models.Converters.BuildIdentifierConverter(), options, true);
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Dratanor.WebApi.Models.BuildIdentifier>(options, converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation> BusinessFreeLicenseUnitInformation
        {
            get => _BusinessFreeLicenseUnitInformation ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation> Create_BusinessFreeLicenseUnitInformation(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation((bool)args[0], (global::System.DateTime)args[1], (string)args[2], (string)args[3]),
                    PropertyMetadataInitializer = _ => BusinessFreeLicenseUnitInformationPropInit(options),
                    ConstructorParameterMetadataInitializer = BusinessFreeLicenseUnitInformationCtorParamInit,
                    SerializeHandler = BusinessFreeLicenseUnitInformationSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] BusinessFreeLicenseUnitInformationPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[4];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation)obj).Admin,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Admin",
                JsonPropertyName = null
            };
            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<global::System.DateTime>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation)obj).Expires,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Expires",
                JsonPropertyName = null
            };
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation)obj).LicenseId,
                Setter = static (obj, value) => ((global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation)obj).LicenseId = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LicenseId",
                JsonPropertyName = null
            };
            properties[2] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info2);

            var info3 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation),
                Converter = null,
                Getter = static obj => ((global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation)obj).OrganizationName,
                Setter = null,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "OrganizationName",
                JsonPropertyName = null
            };
            properties[3] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info3);

            return properties;
        }

        private void BusinessFreeLicenseUnitInformationSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Dratanor.WebApi.Models.BusinessFreeLicenseUnitInformation value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteBoolean(PropName_admin, value.Admin);
            writer.WriteString(PropName_expires, value.Expires);
            writer.WriteString(PropName_licenseId, value.LicenseId);
            writer.WriteString(PropName_organizationName, value.OrganizationName);
            writer.WriteEndObject();
        }

        private static global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[] BusinessFreeLicenseUnitInformationCtorParamInit() => new global::System.Text.Json.Serialization.Metadata.JsonParameterInfoValues[]
        {
            new()
            {
                Name = "admin",
                ParameterType = typeof(bool),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = false
            },
            new()
            {
                Name = "expires",
                ParameterType = typeof(global::System.DateTime),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = default(global::System.DateTime)
            },
            new()
            {
                Name = "licenseId",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new()
            {
                Name = "organizationName",
                ParameterType = typeof(string),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = null
            }
        };
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation> BusinessLightLicenseUnitInformation
        {
            get => _BusinessLightLicenseUnitInformation ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation>)Options.GetTypeInfo(typeof(global::Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation));
        }

        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation> Create_BusinessLightLicenseUnitInformation(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation> objectInfo = new()
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::Dratanor.WebApi.Models.BusinessLightLicenseUnitInformation((bool)args[0], (string)args[1], (string)args[2], (global::System.DateTime)args[3], (global::Dratanor.WebApi.Models.SubscriptionStatus)args[4]),
                    PropertyMetadataInitializer = _ => BusinessLightLicenseUnitInformationPropInit(options),
                    ConstructorParameterMetadataInitializer = BusinessLightLicenseUnitInformationCtorParamInit,
                    SerializeHandler = BusinessLightLicenseUnitInformationSerializeHandler
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
