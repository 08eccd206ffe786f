/*
 * Reads and writes a UserGuideResult, whose only JSON property is "items", an array of user-guide
 * items each converted through ToObject or FromObject.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.UserGuide;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

[Obsolete("Use System.Text.Json instead")]
public class UserGuideResultConverterNS : JsonConverter<UserGuideResult>
{
    public override UserGuideResult? ReadJson(JsonReader reader, Type objectType, UserGuideResult? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        // An empty object such as {} gives null rather than a result with zero items.
        if (!jsonObject.HasValues)
        {
            return null;
        }

        // The order of the items in the array is kept in the immutable array.
        var items = jsonObject["items"]!.Value<JArray>()!.Select(x => x.ToObject<UserGuideItem>()!).ToImmutableArray();

        return new UserGuideResult(items);
    }

    public override void WriteJson(JsonWriter writer, UserGuideResult? value, JsonSerializer serializer)
    {
        var obj = new JObject
        {
            {"items", JToken.FromObject(value.Items)}
        };

        obj.WriteTo(writer);
    }
}
