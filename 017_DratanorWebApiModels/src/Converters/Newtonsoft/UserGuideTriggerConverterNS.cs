/*
 * Converts user-guide triggers between Newtonsoft JSON and the ITrigger types, choosing the
 * concrete type from a "type" string. An "any" trigger holds a nested "triggers" array whose
 * elements are converted as ITrigger values again, so triggers can nest. Strings ReadJson does not
 * know, and a missing "type", produce an UnknownTrigger.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.UserGuide;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

[Obsolete("Use System.Text.Json instead")]
public sealed class UserGuideTriggerConverterNS : JsonConverter<ITrigger>
{
    public override ITrigger ReadJson(JsonReader reader, Type objectType, ITrigger? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        switch (jsonObject.Value<string>("type"))
        {
            case "any":
                var triggers = jsonObject["triggers"]!.Value<JArray>()!.Select(x => x.ToObject<ITrigger>()!);
                return new AnyTrigger(triggers.ToImmutableArray());
            case "startup":
                return new StartupTrigger();
            case "action-metric":
                // ParseExact with "D" accepts only 32 hex digits grouped 8-4-4-4-12 with hyphens
                // and no braces. Any other form throws a FormatException.
                var actionMetricId = Guid.ParseExact(jsonObject.Value<string>("actionMetricId")!, "D");
                return new ActionMetricTrigger(actionMetricId);
            case "unknown":
            default:
                return new UnknownTrigger();
        }
    }

    public override void WriteJson(JsonWriter writer, ITrigger? value, JsonSerializer serializer)
    {
        var obj = new JObject();
        switch (value)
        {
            case AnyTrigger t:
                obj.Add("type", JToken.FromObject("any"));
                obj.Add("triggers", JToken.FromObject(t.Triggers));
                break;
            case StartupTrigger:
                obj.Add("type", JToken.FromObject("startup"));
                break;
            case ActionMetricTrigger t:
                obj.Add("type", JToken.FromObject("action-metric"));
                // Writing with the same "D" format keeps the id in the form ParseExact accepts on
                // the way back.
                obj.Add("actionMetricId", JToken.FromObject(t.ActionMetricId.ToString("D")));
                break;
            case UnknownTrigger:
                obj.Add("type", JToken.FromObject("unknown"));
                break;
        }

        obj.WriteTo(writer);
    }
}
