/*
 * Maps user-guide content between Newtonsoft JSON and the IContent types using a "type"
 * discriminator. ReadJson loads the object, chooses wizard, compact wizard, notification or
 * unknown content by that string, and builds it from the matching fields. WriteJson writes the
 * same strings and fields. Both wizard kinds keep their pages under "steps" and differ only in the
 * discriminator, so changing "multi-step" or "compact-wizard" on one side alone would change which
 * type a payload reads back as.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.WebApi.Models.UserGuide;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

[Obsolete("Use System.Text.Json instead")]
public sealed class UserGuideContentConverterNS : JsonConverter<IContent>
{
    public override IContent? ReadJson(JsonReader reader, Type objectType, IContent? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        var type = jsonObject.Value<string>("type");
        switch (type)
        {
            case "multi-step":
                // Each array element is turned into an IWizardStep through JToken.ToObject, which
                // does not receive the serializer passed to this method; the array order of the
                // steps is kept.
                var steps = (JArray)jsonObject.GetValue("steps")!;
                return new WizardContent(steps.Select(x => x.ToObject<IWizardStep>()).ToImmutableArray());
            case "compact-wizard":
                var steps2 = (JArray)jsonObject.GetValue("steps")!;
                return new CompactWizardContent(steps2.Select(x => x.ToObject<IWizardStep>()).ToImmutableArray());
            case "notification":
                var actionUrl = jsonObject.Value<string>("actionUrl")!;
                var actionText = jsonObject.Value<string>("actionText")!;
                var message = jsonObject.Value<string>("message")!;

                return new NotificationContent(actionUrl, actionText, message);
            case "unknown":
            default:
                return new UnknownContent();
        }
    }

    public override void WriteJson(JsonWriter writer, IContent? value, JsonSerializer serializer)
    {
        var obj = new JObject();
        // A null value matches no case and is written as an empty object, which ReadJson reads
        // back as UnknownContent because "type" is then missing.
        switch (value)
        {
            case WizardContent w:
                obj.Add("type", JToken.FromObject("multi-step"));
                obj.Add("steps", JToken.FromObject(w.Steps));
                break;
            case CompactWizardContent w:
                obj.Add("type", JToken.FromObject("compact-wizard"));
                obj.Add("steps", JToken.FromObject(w.Steps));
                break;
            case NotificationContent c:
                {
                    obj.Add("type", JToken.FromObject("notification"));
                    obj.Add("actionUrl", JToken.FromObject(c.ActionUrl));
                    obj.Add("actionText", JToken.FromObject(c.ActionText));
                    obj.Add("message", JToken.FromObject(c.Message));
                    break;
                }
            case UnknownContent:
                obj.Add("type", JToken.FromObject("unknown"));
                break;
        }

        obj.WriteTo(writer);
    }
}
