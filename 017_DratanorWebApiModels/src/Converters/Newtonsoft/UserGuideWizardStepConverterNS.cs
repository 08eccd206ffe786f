/*
 * Converts wizard steps between Newtonsoft JSON and the IWizardStep types, keyed by a "type"
 * string that selects one of five step kinds or UnknownWizardStep. Every known kind carries
 * "nextText", and the others add a title, body, text, image id or video id in different
 * combinations. ReadJson reads only the properties its chosen kind uses and ignores the rest.
 * WriteJson writes the same names after "type", so a property name changed on one side alone stops
 * that field from round-tripping.
 */
using System;
using Dratanor.WebApi.Models.UserGuide;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dratanor.WebApi.Models.Converters.Newtonsoft;

[Obsolete("Use System.Text.Json instead")]
public sealed class UserGuideWizardStepConverterNS : JsonConverter<IWizardStep>
{
    public override IWizardStep ReadJson(JsonReader reader, Type objectType, IWizardStep? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jsonObject = JObject.Load(reader);
        var type = jsonObject.Value<string>("type");
        switch (type)
        {
            // Each case sits in its own braces because all sections of a switch share one scope;
            // without them the repeated locals such as title and nextText would clash.
            case "description":
                {
                    // A missing property comes back from Value<string> as null; the ! operator
                    // only silences the compiler's null warning and checks nothing.
                    var title = jsonObject.Value<string>("title")!;
                    var body = jsonObject.Value<string>("body")!;
                    var nextText = jsonObject.Value<string>("nextText")!;

                    return new TitleDescriptionWizardStep(title, body, nextText);
                }
            case "image":
                {
                    var text = jsonObject.Value<string>("text")!;
                    var imageId = jsonObject.Value<string>("imageId")!;
                    var nextText = jsonObject.Value<string>("nextText")!;

                    return new ImageWizardStep(text, imageId, nextText);
                }
            // The argument order matters: this constructor takes title, imageId, body, nextText,
            // which differs from the description step's title, body, nextText.
            case "image-description":
                {
                    var title = jsonObject.Value<string>("title")!;
                    var imageId = jsonObject.Value<string>("imageId")!;
                    var body = jsonObject.Value<string>("body")!;
                    var nextText = jsonObject.Value<string>("nextText")!;

                    return new ImageDescriptionWizardStep(title, imageId, body, nextText);
                }
            // "fullimage" has no hyphen, unlike "image-description". A switch on strings compares
            // ordinally and with case, so it must match the string WriteJson emits exactly.
            case "fullimage":
                {
                    var imageId = jsonObject.Value<string>("imageId")!;
                    var nextText = jsonObject.Value<string>("nextText")!;

                    return new FullImageWizardStep(imageId, nextText);
                }
            case "youtube":
                {
                    var text = jsonObject.Value<string>("text")!;
                    // The JSON name is "youtubeId" while the local is videoId; WriteJson writes
                    // YoutubeId under that same "youtubeId" name.
                    var videoId = jsonObject.Value<string>("youtubeId")!;
                    var nextText = jsonObject.Value<string>("nextText")!;

                    return new YoutubeWizardStep(text, videoId, nextText);
                }
            case "unknown":
            default:
                return new UnknownWizardStep();
        }
    }

    public override void WriteJson(JsonWriter writer, IWizardStep? value, JsonSerializer serializer)
    {
        var obj = new JObject();
        // A value matching none of the cases, including null, is written as an empty object, which
        // ReadJson reads back as UnknownWizardStep.
        switch (value)
        {
            case TitleDescriptionWizardStep w:
                obj.Add("type", JToken.FromObject("description"));
                obj.Add("title", JToken.FromObject(w.Title));
                obj.Add("body", JToken.FromObject(w.Body));
                obj.Add("nextText", JToken.FromObject(w.NextText));
                break;
            case ImageWizardStep w:
                obj.Add("type", JToken.FromObject("image"));
                obj.Add("text", JToken.FromObject(w.Text));
                obj.Add("imageId", JToken.FromObject(w.ImageId));
                obj.Add("nextText", JToken.FromObject(w.NextText));
                break;
            case ImageDescriptionWizardStep w:
                obj.Add("type", JToken.FromObject("image-description"));
                obj.Add("title", JToken.FromObject(w.Title));
                obj.Add("imageId", JToken.FromObject(w.ImageId));
                obj.Add("body", JToken.FromObject(w.Body));
                obj.Add("nextText", JToken.FromObject(w.NextText));
                break;
            case FullImageWizardStep w:
                obj.Add("type", JToken.FromObject("fullimage"));
                obj.Add("imageId", JToken.FromObject(w.ImageId));
                obj.Add("nextText", JToken.FromObject(w.NextText));
                break;
            case YoutubeWizardStep w:
                obj.Add("type", JToken.FromObject("youtube"));
                obj.Add("text", JToken.FromObject(w.Text));
                obj.Add("youtubeId", JToken.FromObject(w.YoutubeId));
                obj.Add("nextText", JToken.FromObject(w.NextText));
                break;
            case UnknownWizardStep:
                obj.Add("type", JToken.FromObject("unknown"));
                break;
        }

        obj.WriteTo(writer);
    }
}
