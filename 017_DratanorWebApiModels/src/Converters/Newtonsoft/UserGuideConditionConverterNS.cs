/*
 * Converts user-guide conditions between Newtonsoft JSON and the ICondition types, using a "type"
 * string to pick the kind. ReadJson loads the whole object, chooses a concrete condition by that
 * string and reads only the fields that kind needs. WriteJson writes "type" first and then the
 * same fields, so both methods must use matching strings and property names for a condition to
 * round-trip.
 */
using System;
using Dratanor.WebApi.Models.UserGuide;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

[Obsolete("Use System.Text.Json instead")]
public sealed class UserGuideConditionConverterNS : JsonConverter<ICondition>
{
    public override ICondition ReadJson(JsonReader reader, Type objectType, ICondition? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        var type = jsonObject.Value<string>("type");
        // A missing "type" gives null here and, like any unlisted string, reaches the default
        // branch, which drops every other property.
        switch (type)
        {
            case "trial-days-left":
                var daysLeft = jsonObject.Value<int>("daysLeft");
                return new TrialDaysLeftCondition(daysLeft);
            case "metadata-value":
                var key = jsonObject.Value<string>("key")!;
                var value = jsonObject.Value<string>("value")!;
                return new MetadataValueCondition(key, value);
            case "unknown":
            default:
                return new UnknownCondition();
        }
    }

    public override void WriteJson(JsonWriter writer, ICondition? value, JsonSerializer serializer)
    {
        var obj = new JObject();
        // Type patterns never match null, so a null value, or one matching no case, is written as
        // an object without "type"; read back, it yields an UnknownCondition.
        switch (value)
        {
            case TrialDaysLeftCondition c:
                obj.Add("type", JToken.FromObject("trial-days-left"));
                obj.Add("daysLeft", JToken.FromObject(c.DaysLeft));
                break;
            case MetadataValueCondition c:
                obj.Add("type", JToken.FromObject("metadata-value"));
                obj.Add("key", JToken.FromObject(c.Key));
                obj.Add("value", JToken.FromObject(c.Value));
                break;
            case UnknownCondition:
                obj.Add("type", JToken.FromObject("unknown"));
                break;
        }

        obj.WriteTo(writer);
    }
}
