/*
 * Converts wizard steps to and from JSON objects whose first property is a "type" tag that selects
 * one of five concrete step classes. Read requires "type" to be the very first property, then
 * collects the known string properties in any order and builds the step only when it reaches the
 * closing brace. Write emits the matching tag first and then the fields of the concrete class, so
 * its output satisfies Read's ordering rule.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.WebApi.Models.Converters
{
    public sealed class UserGuideWizardStepConverter : JsonConverter<IWizardStep>
    {
        public override IWizardStep Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // The reader must sit on the opening brace; a null, array or scalar here is rejected.
            if (reader.TokenType != JsonTokenType.StartObject)
            {
                throw new JsonException();
            }


            // READ "TYPE"
            reader.Read();
            // The first token inside the object must be the property name "type", so a payload
            // that puts "type" later in the object is rejected even if otherwise valid.
            string? property = reader.GetString();
            if (property is not "type")
            {
                throw new JsonException();
            }

            reader.Read();
            // A missing or unrecognised tag value is not an error: it falls through to the default
            // arm below and produces an UnknownWizardStep.
            string? typeString = reader.GetString();

            // Every field starts null and stays null when its property is absent, so the step
            // constructors can receive nulls.
            string? text = null;
            string? title = null;
            string? body = null;
            string? imageId = null;
            string? youtubeId = null;
            string? nextText = null;

            // READ REMAINING PROPERTIES
            while (reader.Read())
            {
                // Construction waits for the closing brace because properties may come in any
                // order; properties that the chosen type does not use are read but dropped, e.g.
                // {"type":"fullimage","title":"x","imageId":"a","nextText":"b"} yields
                // FullImageWizardStep("a", "b").
                if (reader.TokenType == JsonTokenType.EndObject)
                {
                    return typeString switch
                    {
                        "description" => new TitleDescriptionWizardStep(title, body, nextText),
                        "image" => new ImageWizardStep(text, imageId, nextText),
                        "image-description" => new ImageDescriptionWizardStep(title, imageId, body, nextText),
                        "fullimage" => new FullImageWizardStep(imageId, nextText),
                        "youtube" => new YoutubeWizardStep(text, youtubeId, nextText),
                        _ => new UnknownWizardStep()
                    };
                }

                // Each loop pass must start on a property name, because the previous pass consumed
                // the whole value.
                if (reader.TokenType != JsonTokenType.PropertyName)
                {
                    throw new JsonException();
                }

                property = reader.GetString();
                // Moves from the property name onto its value token so the cases below can read
                // it.
                reader.Read();

                switch (property)
                {
                    case "title":
                        title = reader.GetString();
                        break;
                    case "body":
                        body = reader.GetString();
                        break;
                    case "nextText":
                        nextText = reader.GetString();
                        break;
                    case "text":
                        text = reader.GetString();
                        break;
                    case "imageId":
                        imageId = reader.GetString();
                        break;
                    case "youtubeId":
                        youtubeId = reader.GetString();
                        break;
                    default:
                        // Skip steps over the whole value of an unknown property, including nested
                        // objects or arrays, so the next Read lands on the following property name
                        // or the closing brace.
                        reader.Skip();
                        break;
                }
            }

            // READER SHOULD NEVER END
            throw new JsonException();
        }

        public override void Write(Utf8JsonWriter writer, IWizardStep value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();

            switch (value)
            {
                case TitleDescriptionWizardStep desc:
                    // "type" is written before any other property because Read rejects an object
                    // whose first property is not "type".
                    writer.WriteString("type", "description");
                    writer.WriteString("title", desc.Title);
                    writer.WriteString("body", desc.Body);
                    writer.WriteString("nextText", desc.NextText);
                    break;

                case ImageWizardStep img:
                    writer.WriteString("type", "image");
                    writer.WriteString("text", img.Text);
                    writer.WriteString("imageId", img.ImageId);
                    writer.WriteString("nextText", img.NextText);
                    break;

                case ImageDescriptionWizardStep imgdesc:
                    writer.WriteString("type", "image-description");
                    writer.WriteString("title", imgdesc.Title);
                    writer.WriteString("imageId", imgdesc.ImageId);
                    writer.WriteString("body", imgdesc.Body);
                    writer.WriteString("nextText", imgdesc.NextText);
                    break;

                case FullImageWizardStep full:
                    writer.WriteString("type", "fullimage");
                    writer.WriteString("imageId", full.ImageId);
                    writer.WriteString("nextText", full.NextText);
                    break;

                case YoutubeWizardStep youtube:
                    writer.WriteString("type", "youtube");
                    writer.WriteString("text", youtube.Text);
                    writer.WriteString("youtubeId", youtube.YoutubeId);
                    writer.WriteString("nextText", youtube.NextText);
                    break;

                default:
                    // Other implementations produce only the tag "unknown", which Read maps back
                    // to UnknownWizardStep through its default arm.
                    writer.WriteString("type", "unknown");
                    break;
            }


            writer.WriteEndObject();
        }
    }
}
