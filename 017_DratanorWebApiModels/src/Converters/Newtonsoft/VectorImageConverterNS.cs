/*
 * Reads and writes a VectorImage as an object with its resource type, height, width and a "units"
 * array. Each vector unit is converted one by one through ToObject and FromObject. WriteJson also
 * adds a "schema" string that ReadJson does not read.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.RemoteResources.V1;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

[Obsolete("Use System.Text.Json instead")]
public sealed class VectorImageConverterNS : JsonConverter<VectorImage>
{
    public override VectorImage? ReadJson(JsonReader reader, Type objectType, VectorImage? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);

        // The integer is cast to RemoteResourceType without a range check, so a number with no
        // named member still produces a value.
        var resourceType = (RemoteResourceType)jsonObject.Value<int>("resourceType");
        var height = jsonObject.Value<double>("height");
        var width = jsonObject.Value<double>("width");
        var units = jsonObject["units"]!.Value<JArray>()!.Select(x => x.ToObject<VectorUnit>()!).ToImmutableArray();

        return new VectorImage(resourceType, height, width, units);
    }

    public override void WriteJson(JsonWriter writer, VectorImage? value, JsonSerializer serializer)
    {
        // By default FromObject writes an enum as its number, which is the form ReadJson reads
        // back with Value<int>.
        var obj = new JObject
        {
            {"schema", "urn:schemas-grunt:remoteresources.vectorimage.v1"},
            {"resourceType", JToken.FromObject(value.ResourceType)},
            {"height", JToken.FromObject(value.Height)},
            {"width", JToken.FromObject(value.Width)},
            {"units", JToken.FromObject(value.Units)}
        };

        obj.WriteTo(writer);
    }
}
