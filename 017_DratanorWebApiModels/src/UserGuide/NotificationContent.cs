/*
 * Immutable user-guide content carrying a message with an action link and its label, compared and
 * hashed by value over all three strings.
 */
#nullable enable annotations
using System.Collections.Generic;
using System.Text.Json;
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.UserGuide
{
    public sealed class NotificationContent : IContent
    {
        /// <summary>
        /// Tag for this content kind, alongside WizardContent.TYPE and UnknownContent.TYPE.
        /// </summary>
        public const string TYPE = "notification";

        public string ActionUrl { get; }

        public string ActionText { get; }

        public string Message { get; }

        /// <summary>
        /// Strings are stored unchecked; a null one hashes as 0 through EqualityComparer.
        /// </summary>
        public NotificationContent(string actionUrl, string actionText, string message)
        {
            ActionUrl = actionUrl;
            ActionText = actionText;
            Message = message;
        }

        public override bool Equals(object? obj) => obj is NotificationContent other && ActionUrl == other.ActionUrl && ActionText == other.ActionText && Message == other.Message;

        public override int GetHashCode()
        {
            // Folds in ActionUrl, ActionText and Message in that order.
            int hashCode = 1109495716;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ActionUrl);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ActionText);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Message);
            return hashCode;
        }
    }
}
