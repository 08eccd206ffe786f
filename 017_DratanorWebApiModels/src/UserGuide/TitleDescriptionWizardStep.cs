/*
 * Immutable wizard step with a title, body text and the text for moving on, all stored as given.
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
    public sealed class TitleDescriptionWizardStep : IWizardStep
    {
        /// <summary>
        /// No argument is null-checked; a null string hashes as 0.
        /// </summary>
        public TitleDescriptionWizardStep(string title, string body, string nextText)
        {
            Title = title;
            Body = body;
            NextText = nextText;
        }

        public string Body { get; }

        public string NextText { get; }

        public string Title { get; }

        public override bool Equals(object? obj) => obj is TitleDescriptionWizardStep other && NextText == other.NextText && Title == other.Title;

        public override int GetHashCode()
        {
            // Folds in Title then NextText, the same fields Equals compares, so equal steps hash
            // alike.
            int hashCode = -1798867667;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Title);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(NextText);
            return hashCode;
        }
    }
}
