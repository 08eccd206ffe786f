/*
 * Immutable wizard step that pairs a text with an image id and the text for moving on, compared
 * and hashed by value over all three strings.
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
    public sealed class ImageWizardStep : IWizardStep
    {
        /// <summary>
        /// Arguments are stored unchecked; a null string is allowed and hashes as 0.
        /// </summary>
        public ImageWizardStep(string text, string imageId, string nextText)
        {
            Text = text;
            ImageId = imageId;
            NextText = nextText;
        }

        public string ImageId { get; }

        public string NextText { get; }

        public string Text { get; }

        public override bool Equals(object? obj) => obj is ImageWizardStep other && ImageId == other.ImageId && NextText == other.NextText && Text == other.Text;

        public override int GetHashCode()
        {
            // Folds in ImageId, Text and NextText in that order; Equals compares the same fields.
            int hashCode = -1798867667;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ImageId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Text);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(NextText);
            return hashCode;
        }
    }
}
