/*
 * Reads and writes a VectorUnit as a JSON object with "path", "fillRule", "brush" and "pen". The
 * brush is converted as the IBrush interface and the pen as a concrete Pen, both through ToObject
 * and FromObject.
 */
using System;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.RemoteResources.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

[Obsolete("Use System.Text.Json instead")]
public sealed class VectorUnitConverterNS : JsonConverter<VectorUnit>
{
    public override VectorUnit? ReadJson(JsonReader reader, Type objectType, VectorUnit? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);

        var path = jsonObject.Value<string>("path")!;
        // As with the resource type of a vector image, the fill rule travels as an integer, and
        // the cast accepts any number without checking it against FillRule's members.
        var fillRule = (FillRule)jsonObject.Value<int>("fillRule");
        var brush = jsonObject["brush"]!.ToObject<IBrush>()!;
        var pen = jsonObject["pen"]!.ToObject<Pen>()!;

        return new VectorUnit(path, fillRule, brush, pen);
    }

    public override void WriteJson(JsonWriter writer, VectorUnit? value, JsonSerializer serializer)
    {
        var obj = new JObject
        {
            {"path", JToken.FromObject(value.Path)},
            {"fillRule", JToken.FromObject(value.FillRule)},
            {"brush", JToken.FromObject(value.Brush)},
            {"pen", JToken.FromObject(value.Pen)}
        };

        obj.WriteTo(writer);
    }
}
