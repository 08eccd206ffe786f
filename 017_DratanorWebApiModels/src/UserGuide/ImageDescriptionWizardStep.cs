/*
 * Immutable wizard step with a title, an image id, body text and the text for moving on, all
 * stored as given without null checks.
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
    public sealed class ImageDescriptionWizardStep : IWizardStep
    {
        public ImageDescriptionWizardStep(string title, string imageId, string body, string nextText)
        {
            Title = title;
            ImageId = imageId;
            Body = body;
            NextText = nextText;
        }

        public string Body { get; }

        public string ImageId { get; }

        public string NextText { get; }

        public string Title { get; }

        /// <summary>
        /// The hash folds in the same three fields that Equals compares, so equal steps always hash
        /// alike.
        /// </summary>
        public override bool Equals(object? obj) => obj is ImageDescriptionWizardStep other && ImageId == other.ImageId && NextText == other.NextText && Title == other.Title;

        public override int GetHashCode()
        {
            // All the shown step types except UnknownWizardStep start from this seed; Equals still
            // tells them apart by exact type.
            int hashCode = -1798867667;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ImageId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Title);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(NextText);
            return hashCode;
        }
    }
}
