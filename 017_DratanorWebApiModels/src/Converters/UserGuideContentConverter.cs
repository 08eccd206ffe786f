/*
 * Reads and writes user guide content whose type string selects a multi-step wizard, a compact
 * wizard or a notification. Read collects every known property regardless of type and picks the
 * class only once the object closes. A property meant for one type is therefore silently ignored
 * by the others. Wizard steps are handled by the collection helpers with the same options.
 */
using System.Collections.Immutable;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.WebApi.Models.Converters;

public sealed class UserGuideContentConverter: JsonConverter<IContent>
{
    public override IContent Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        string? type = null;
        string? actionUrl = null;
        string? actionText = null;
        string? message = null;
        ImmutableArray<IWizardStep> steps = ImmutableArray<IWizardStep>.Empty;

        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject)
            {
                // type is the only required property. Steps default to empty and the notification
                // fields to null.
                if (type is null)
                {
                    throw new JsonException();
                }

                // Unrecognised types, including the "unknown" that Write produces, become
                // UnknownContent instead of failing.
                return type switch
                {
                    "multi-step" => new WizardContent(steps),
                    "notification" => new NotificationContent(actionUrl, actionText, message),
                    "compact-wizard" => new CompactWizardContent(steps),
                    _ => new UnknownContent()
                };
            }

            if (reader.TokenType != JsonTokenType.PropertyName)
            {
                throw new JsonException();
            }

            var propertyName = reader.GetString();
            // Moves onto the value. Every case consumes it whole, so the loop's next Read sees the
            // next property name or the closing brace.
            reader.Read();

            switch (propertyName)
            {
                case "type":
                    type = reader.GetString();
                    break;
                case "steps":
                    steps = reader.ReadImmutableArray<IWizardStep>(options);
                    break;
                case "actionUrl":
                    actionUrl = reader.GetString();
                    break;
                case "actionText":
                    actionText = reader.GetString();
                    break;
                case "message":
                    message = reader.GetString();
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        throw new JsonException();
    }

    public override void Write(Utf8JsonWriter writer, IContent value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        switch (value)
        {
            case WizardContent wizardContent:
                writer.WriteString("type", "multi-step");
                writer.WriteCollection("steps", wizardContent.Steps, options);
                break;
            case CompactWizardContent compactWizardContent:
                writer.WriteString("type", "compact-wizard");
                writer.WriteCollection("steps", compactWizardContent.Steps, options);
                break;
            case NotificationContent notificationContent:
                writer.WriteString("type", "notification");
                // A null action URL, action text or message is written as JSON null, which
                // GetString reads back as null.
                writer.WriteString("actionUrl", notificationContent.ActionUrl);
                writer.WriteString("actionText", notificationContent.ActionText);
                writer.WriteString("message", notificationContent.Message);
                break;
            // Other IContent types fall here as well and lose their data, being written as type
            // unknown only.
            case UnknownContent:
            default:
                writer.WriteString("type", "unknown");
                break;
        }

        writer.WriteEndObject();
    }
}
