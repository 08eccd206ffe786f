/*
 * Immutable wizard step that pairs text with a YouTube video id and the text for moving on,
 * compared and hashed by value over all three strings.
 */
#nullable enable annotations
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.UserGuide
{
    public sealed class YoutubeWizardStep : IWizardStep
    {
        /// <summary>
        /// Strings are stored unchecked; a null one hashes as 0.
        /// </summary>
        public YoutubeWizardStep(string text, string youtubeId, string nextText)
        {
            Text = text;
            YoutubeId = youtubeId;
            NextText = nextText;
        }

        public string NextText { get; }

        public string Text { get; }

        public string YoutubeId { get; }

        public override bool Equals(object? obj) => obj is YoutubeWizardStep other && YoutubeId == other.YoutubeId && Text == other.Text && NextText == other.NextText;

        public override int GetHashCode()
        {
            // Uses the same seed as the other steps that carry text; Equals still tells them apart
            // by exact type.
            int hashCode = -1798867667;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(YoutubeId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Text);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(NextText);
            return hashCode;
        }
    }
}
