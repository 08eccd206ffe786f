/*
 * Reads and writes a UserGuideItem as a JSON object with "id", "trigger", "conditions" and
 * "content". ReadJson hands each nested part to ToObject for its interface type, so the
 * discriminated trigger, condition and content formats are handled per element rather than here.
 * WriteJson mirrors this with FromObject.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.UserGuide;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

[Obsolete("Use System.Text.Json instead")]
public class UserGuideItemConverterNS : JsonConverter<UserGuideItem>
{
    public override UserGuideItem? ReadJson(JsonReader reader, Type objectType, UserGuideItem? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        // An object with no properties, such as {}, yields null instead of an item.
        if (!jsonObject.HasValues)
        {
            return null;
        }

        var id = jsonObject.Value<string>("id")!;
        var trigger = jsonObject["trigger"]!.ToObject<ITrigger>()!;
        // The "conditions" token is taken as an array, and each entry is converted to ICondition
        // in array order.
        var conditions = jsonObject["conditions"]!.Value<JArray>()!.Select(x => x.ToObject<ICondition>()!).ToImmutableArray();
        var content = jsonObject["content"]!.ToObject<IContent>()!;

        return new UserGuideItem(id, trigger, conditions, content);
    }

    public override void WriteJson(JsonWriter writer, UserGuideItem? value, JsonSerializer serializer)
    {
        var obj = new JObject
        {
            {"id", JToken.FromObject(value.Id)},
            {"trigger", JToken.FromObject(value.Trigger)},
            {"conditions", JToken.FromObject(value.Conditions)},
            {"content", JToken.FromObject(value.Content)}
        };

        obj.WriteTo(writer);
    }
}
