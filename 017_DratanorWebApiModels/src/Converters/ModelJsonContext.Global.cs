/*
 * Supplies System.Text.Json metadata so three style-preference models can be read and written
 * without reflection. For each model, a cached public JsonTypeInfo property asks
 * Options.GetTypeInfo for the type. A Create_ method builds object info unless a runtime custom
 * converter applies. PropInit lists the read-only properties with their getters, and CtorParamInit
 * describes the constructor arguments used to build instances on read. A SerializeHandler writes
 * JSON directly, using the shared PropName_ encoded names and backing fields of this partial
 * class.
 */
using System;
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Dratanor.WebApi.Models.StylePreferences;
using ColorValueTuple = System.ValueTuple<byte, byte, byte, byte>;

namespace Dratanor.WebApi.Models.Converters;

public partial class ModelJsonContext : JsonSerializerContext
{
  /// <summary>
  /// Builds the property list for ColorStylePreference in alphabetical order: Alpha, Blue, Green,
  /// Name, Red, Type. Every Setter is null, so on read the values arrive only through constructor
  /// parameters matched by name. Type has no matching constructor parameter, so it is written but
  /// has no way in on read.
  /// </summary>
  private static JsonPropertyInfo[] ColorStylePreferencePropInit(JsonSerializerOptions options)
  {
    // The size 6 must equal the number of slots filled below, or trailing entries stay null.
    JsonPropertyInfo[] jsonTypeInfoArray = new JsonPropertyInfo[6];
    JsonPropertyInfoValues<byte> info1 = new()
    {
      IsProperty = true,
      IsPublic = true,
      IsVirtual = false,
      DeclaringType = typeof (ColorStylePreference),
      Converter = null,
      Getter = (Func<object, byte>) (obj => ((ColorStylePreference) obj).Alpha),
      Setter = (Action<object, byte>) null,
      IgnoreCondition = new JsonIgnoreCondition?(),
      HasJsonInclude = false,
      IsExtensionData = false,
      NumberHandling = new JsonNumberHandling?(),
      PropertyName = "Alpha",
      JsonPropertyName = (string) null
    };
    // CreatePropertyInfo binds the values to these options, so the options' converters and naming
    // policy apply to this property.
    JsonPropertyInfo propertyInfo1 = JsonMetadataServices.CreatePropertyInfo<byte>(options, info1);
    jsonTypeInfoArray[0] = propertyInfo1;
    JsonPropertyInfoValues<byte> info2 = new()
    {
      IsProperty = true,
      IsPublic = true,
      IsVirtual = false,
      DeclaringType = typeof (ColorStylePreference),
      Converter = null,
      Getter = (Func<object, byte>) (obj => ((ColorStylePreference) obj).Blue),
      Setter = (Action<object, byte>) null,
      IgnoreCondition = new JsonIgnoreCondition?(),
      HasJsonInclude = false,
      IsExtensionData = false,
      NumberHandling = new JsonNumberHandling?(),
      PropertyName = "Blue",
      JsonPropertyName = (string) null
    };
    JsonPropertyInfo propertyInfo2 = JsonMetadataServices.CreatePropertyInfo<byte>(options, info2);
    jsonTypeInfoArray[1] = propertyInfo2;
    JsonPropertyInfoValues<byte> info3 = new()
    {
      IsProperty = true,
      IsPublic = true,
      IsVirtual = false,
      DeclaringType = typeof (ColorStylePreference),
      Converter = null,
      Getter = (Func<object, byte>) (obj => ((ColorStylePreference) obj).Green),
      Setter = (Action<object, byte>) null,
      IgnoreCondition = new JsonIgnoreCondition?(),
      HasJsonInclude = false,
      IsExtensionData = false,
      NumberHandling = new JsonNumberHandling?(),
      PropertyName = "Green",
      JsonPropertyName = (string) null
    };
    JsonPropertyInfo propertyInfo3 = JsonMetadataServices.CreatePropertyInfo<byte>(options, info3);
    jsonTypeInfoArray[2] = propertyInfo3;
    JsonPropertyInfoValues<string> info4 = new()
    {
      IsProperty = true,
      IsPublic = true,
      IsVirtual = false,
      DeclaringType = typeof (ColorStylePreference),
      Converter = null,
      Getter = (Func<object, string>) (obj => ((ColorStylePreference) obj).Name),
      Setter = (Action<object, string>) null,
      IgnoreCondition = new JsonIgnoreCondition?(),
      HasJsonInclude = false,
      IsExtensionData = false,
      NumberHandling = new JsonNumberHandling?(),
      PropertyName = "Name",
      JsonPropertyName = (string) null
    };
    JsonPropertyInfo propertyInfo4 = JsonMetadataServices.CreatePropertyInfo<string>(options, info4);
    jsonTypeInfoArray[3] = propertyInfo4;
    JsonPropertyInfoValues<byte> info5 = new()
    {
      IsProperty = true,
      IsPublic = true,
      IsVirtual = false,
      DeclaringType = typeof (ColorStylePreference),
      Converter = null,
      Getter = (Func<object, byte>) (obj => ((ColorStylePreference) obj).Red),
      Setter = (Action<object, byte>) null,
      IgnoreCondition = new JsonIgnoreCondition?(),
      HasJsonInclude = false,
      IsExtensionData = false,
      NumberHandling = new JsonNumberHandling?(),
      PropertyName = "Red",
      JsonPropertyName = (string) null
    };
    JsonPropertyInfo propertyInfo5 = JsonMetadataServices.CreatePropertyInfo<byte>(options, info5);
    jsonTypeInfoArray[4] = propertyInfo5;
    JsonPropertyInfoValues<string> info6 = new()
    {
      IsProperty = true,
      IsPublic = true,
      IsVirtual = false,
      DeclaringType = typeof (ColorStylePreference),
      Converter = null,
      Getter = (Func<object, string>) (obj => ((ColorStylePreference) obj).Type),
      Setter = (Action<object, string>) null,
      IgnoreCondition = new JsonIgnoreCondition?(),
      HasJsonInclude = false,
      IsExtensionData = false,
      NumberHandling = new JsonNumberHandling?(),
      PropertyName = "Type",
      JsonPropertyName = (string) null
    };
    JsonPropertyInfo propertyInfo6 = JsonMetadataServices.CreatePropertyInfo<string>(options, info6);
    jsonTypeInfoArray[5] = propertyInfo6;
    return jsonTypeInfoArray;
  }

  /// <summary>
  /// Writes the object in the same alphabetical order as the property metadata. The byte channels
  /// are widened to int because Utf8JsonWriter has no byte overload; for example, an Alpha of 255
  /// is written as the number 255.
  /// </summary>
  private void ColorStylePreferenceSerializeHandler(Utf8JsonWriter writer, ColorStylePreference value)
  {
    // A null instance becomes a JSON null rather than an empty object.
    if (value == null)
    {
      writer.WriteNullValue();
    }
    else
    {
      writer.WriteStartObject();
      writer.WriteNumber(ModelJsonContext.PropName_alpha, (int) value.Alpha);
      writer.WriteNumber(ModelJsonContext.PropName_blue, (int) value.Blue);
      writer.WriteNumber(ModelJsonContext.PropName_green, (int) value.Green);
      writer.WriteString(ModelJsonContext.PropName_name, value.Name);
      writer.WriteNumber(ModelJsonContext.PropName_red, (int) value.Red);
      writer.WriteString(ModelJsonContext.PropName_type, value.Type);
      writer.WriteEndObject();
    }
  }

  /// <summary>
  /// Describes the five constructor arguments. Position is the index in the args array that the
  /// parameterized creator casts, and Name ties each argument to the property of that name.
  /// HasDefaultValue is false, so DefaultValue only records the type's zero value, which the
  /// argument keeps when the JSON omits that property.
  /// </summary>
  private static JsonParameterInfoValues[] ColorStylePreferenceCtorParamInit()
  {
    return new JsonParameterInfoValues[5]
    {
      new()
      {
        // Name comes first, while the byte channels follow in red, green, blue, alpha order, which
        // is not the alphabetical order used for the properties.
        Name = "name",
        ParameterType = typeof (string),
        Position = 0,
        HasDefaultValue = false,
        DefaultValue = (object) null
      },
      new()
      {
        Name = "red",
        ParameterType = typeof (byte),
        Position = 1,
        HasDefaultValue = false,
        DefaultValue = (object) (byte) 0
      },
      new()
      {
        Name = "green",
        ParameterType = typeof (byte),
        Position = 2,
        HasDefaultValue = false,
        DefaultValue = (object) (byte) 0
      },
      new()
      {
        Name = "blue",
        ParameterType = typeof (byte),
        Position = 3,
        HasDefaultValue = false,
        DefaultValue = (object) (byte) 0
      },
      new()
      {
        Name = "alpha",
        ParameterType = typeof (byte),
        Position = 4,
        HasDefaultValue = false,
        DefaultValue = (object) (byte) 0
      }
    };
  }

  /// <summary>
  /// Resolves the metadata through Options on first access and keeps it in the backing field, so
  /// later accesses skip the lookup.
  /// </summary>
  public JsonTypeInfo<DiscreteColorScheme> DiscreteColorScheme => this._DiscreteColorScheme ?? (this._DiscreteColorScheme = (JsonTypeInfo<DiscreteColorScheme>) this.Options.GetTypeInfo(typeof (DiscreteColorScheme)));

  /// <summary>
  /// Builds the metadata that the options request for DiscreteColorScheme through this context.
  /// </summary>
  private JsonTypeInfo<DiscreteColorScheme> Create_DiscreteColorScheme(
    JsonSerializerOptions options)
  {
    // When the options carry a converter for DiscreteColorScheme, that converter's info is used
    // and the object metadata below is skipped.
    if (!ModelJsonContext.TryGetTypeInfoForRuntimeCustomConverter<DiscreteColorScheme>(options, out JsonTypeInfo<DiscreteColorScheme> jsonTypeInfo))
    {
      // ObjectCreator is null, so no parameterless construction is possible. Instances come from
      // the args array in key, name, colors order. The property lambda captures options and runs
      // only when the metadata is first needed.
      JsonObjectInfoValues<DiscreteColorScheme> info = new()
      {
        ObjectCreator = (Func<DiscreteColorScheme>) null,
        ObjectWithParameterizedConstructorCreator = (Func<object[], DiscreteColorScheme>) (args => new DiscreteColorScheme((Guid) args[0], (string) args[1], (ImmutableArray<ColorValueTuple>) args[2])),
        PropertyMetadataInitializer = (Func<JsonSerializerContext, JsonPropertyInfo[]>) (_ => ModelJsonContext.DiscreteColorSchemePropInit(options)),
        ConstructorParameterMetadataInitializer = new Func<JsonParameterInfoValues[]>(ModelJsonContext.DiscreteColorSchemeCtorParamInit),
        SerializeHandler = new Action<Utf8JsonWriter, DiscreteColorScheme>(this.DiscreteColorSchemeSerializeHandler)
      };
      jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<DiscreteColorScheme>(options, info);
      // Clearing number handling lets the options-level setting govern this type.
      jsonTypeInfo.NumberHandling = new JsonNumberHandling?();
    }
    // Set in both branches so the returned info records this context as its resolver.
    jsonTypeInfo.OriginatingResolver = (IJsonTypeInfoResolver) this;
    return jsonTypeInfo;
  }

  /// <summary>
  /// Colors, Key and Name are all getter-only, so on read they are filled only through the
  /// constructor.
  /// </summary>
  private static JsonPropertyInfo[] DiscreteColorSchemePropInit(JsonSerializerOptions options)
  {
    // Three slots, one for each property filled below.
    JsonPropertyInfo[] jsonTypeInfoArray = new JsonPropertyInfo[3];
    JsonPropertyInfoValues<ImmutableArray<ColorValueTuple>> info1 = new()
    {
      IsProperty = true,
      IsPublic = true,
      IsVirtual = false,
      DeclaringType = typeof (DiscreteColorScheme),
      Converter = null,
      Getter = (Func<object, ImmutableArray<ColorValueTuple>>) (obj => ((DiscreteColorScheme) obj).Colors),
      Setter = (Action<object, ImmutableArray<ColorValueTuple>>) null,
      IgnoreCondition = new JsonIgnoreCondition?(),
      HasJsonInclude = false,
      IsExtensionData = false,
      NumberHandling = new JsonNumberHandling?(),
      PropertyName = "Colors",
      JsonPropertyName = (string) null
    };
    JsonPropertyInfo propertyInfo1 = JsonMetadataServices.CreatePropertyInfo<ImmutableArray<ColorValueTuple>>(options, info1);
    jsonTypeInfoArray[0] = propertyInfo1;
    JsonPropertyInfoValues<Guid> info2 = new()
    {
      IsProperty = true,
      IsPublic = true,
      IsVirtual = false,
      DeclaringType = typeof (DiscreteColorScheme),
      Converter = null,
      Getter = (Func<object, Guid>) (obj => ((DiscreteColorScheme) obj).Key),
      Setter = (Action<object, Guid>) null,
      IgnoreCondition = new JsonIgnoreCondition?(),
      HasJsonInclude = false,
      IsExtensionData = false,
      NumberHandling = new JsonNumberHandling?(),
      PropertyName = "Key",
      JsonPropertyName = (string) null
    };
    JsonPropertyInfo propertyInfo2 = JsonMetadataServices.CreatePropertyInfo<Guid>(options, info2);
    jsonTypeInfoArray[1] = propertyInfo2;
    JsonPropertyInfoValues<string> info3 = new()
    {
      IsProperty = true,
      IsPublic = true,
      IsVirtual = false,
      DeclaringType = typeof (DiscreteColorScheme),
      Converter = null,
      Getter = (Func<object, string>) (obj => ((DiscreteColorScheme) obj).Name),
      Setter = (Action<object, string>) null,
      IgnoreCondition = new JsonIgnoreCondition?(),
      HasJsonInclude = false,
      IsExtensionData = false,
      NumberHandling = new JsonNumberHandling?(),
      PropertyName = "Name",
      JsonPropertyName = (string) null
    };
    JsonPropertyInfo propertyInfo3 = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);
    jsonTypeInfoArray[2] = propertyInfo3;
    return jsonTypeInfoArray;
  }

  /// <summary>
  /// Fast-path writer for DiscreteColorScheme, which hands the color list to the ImmutableArray
  /// tuple handler instead of writing it inline.
  /// </summary>
  private void DiscreteColorSchemeSerializeHandler(
    Utf8JsonWriter writer,
    DiscreteColorScheme value)
  {
    // A null scheme becomes a JSON null.
    if (value == null)
    {
      writer.WriteNullValue();
    }
    else
    {
      writer.WriteStartObject();
      // The property name is written first because the array handler writes only the value that
      // follows it.
      writer.WritePropertyName(ModelJsonContext.PropName_colors);
      this.ImmutableArrayValueTupleByteByteByteByteSerializeHandler(writer, value.Colors);
      // Key is written through the Guid overload of WriteString, so it appears as a JSON string.
      writer.WriteString(ModelJsonContext.PropName_key, value.Key);
      writer.WriteString(ModelJsonContext.PropName_name, value.Name);
      writer.WriteEndObject();
    }
  }

  /// <summary>
  /// Positions 0 to 2 match the casts in the parameterized creator: Guid, string, then the tuple
  /// array.
  /// </summary>
  private static JsonParameterInfoValues[] DiscreteColorSchemeCtorParamInit()
  {
    return new JsonParameterInfoValues[3]
    {
      new()
      {
        // The default for key is the all-zero Guid, which the argument keeps when the JSON has no
        // key.
        Name = "key",
        ParameterType = typeof (Guid),
        Position = 0,
        HasDefaultValue = false,
        DefaultValue = (object) new Guid()
      },
      new()
      {
        Name = "name",
        ParameterType = typeof (string),
        Position = 1,
        HasDefaultValue = false,
        DefaultValue = (object) null
      },
      new()
      {
        Name = "colors",
        ParameterType = typeof (ImmutableArray<ColorValueTuple>),
        Position = 2,
        HasDefaultValue = false,
        DefaultValue = (object) new ImmutableArray<ColorValueTuple>()
      }
    };
  }

  /// <summary>
  /// Resolves DoubleStylePreference metadata through Options on first access and caches it in the
  /// backing field.
  /// </summary>
  public JsonTypeInfo<DoubleStylePreference> DoubleStylePreference => this._DoubleStylePreference ?? (this._DoubleStylePreference = (JsonTypeInfo<DoubleStylePreference>) this.Options.GetTypeInfo(typeof (DoubleStylePreference)));

  /// <summary>
  /// Same pattern as the scheme: a custom converter takes priority, otherwise the object metadata
  /// is built here.
  /// </summary>
  private JsonTypeInfo<DoubleStylePreference> Create_DoubleStylePreference(
    JsonSerializerOptions options)
  {
    // If the options hold a converter for DoubleStylePreference, its info is returned with only
    // OriginatingResolver set.
    if (!ModelJsonContext.TryGetTypeInfoForRuntimeCustomConverter<DoubleStylePreference>(options, out JsonTypeInfo<DoubleStylePreference> jsonTypeInfo))
    {
      // Instances are built from two arguments, a string at index 0 and a double at index 1, whose
      // order must match DoubleStylePreferenceCtorParamInit.
      JsonObjectInfoValues<DoubleStylePreference> info = new()
      {
        ObjectCreator = (Func<DoubleStylePreference>) null,
        ObjectWithParameterizedConstructorCreator = (Func<object[], DoubleStylePreference>) (args => new DoubleStylePreference((string) args[0], (double) args[1])),
        PropertyMetadataInitializer = (Func<JsonSerializerContext, JsonPropertyInfo[]>) (_ => ModelJsonContext.DoubleStylePreferencePropInit(options)),
        ConstructorParameterMetadataInitializer = new Func<JsonParameterInfoValues[]>(DoubleStylePreferenceCtorParamInit),
        SerializeHandler = new Action<Utf8JsonWriter, DoubleStylePreference>(this.DoubleStylePreferenceSerializeHandler)
      };
      jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<DoubleStylePreference>(options, info);
      // Clearing number handling lets the options-level setting govern how the double is read and
      // written.
      jsonTypeInfo.NumberHandling = new JsonNumberHandling?();
    }
    // Records this context as the resolver whichever branch produced the info.
    jsonTypeInfo.OriginatingResolver = (IJsonTypeInfoResolver) this;
    return jsonTypeInfo;
  }
}
