/*
 * Immutable wizard step that shows one image, identified by an id, plus the text for moving on.
 * Equals and the hash cover both strings, and the exact-type check in Equals keeps this step from
 * matching other step kinds with the same fields.
 */
#nullable enable annotations
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.UserGuide
{
    public sealed class FullImageWizardStep : IWizardStep
    {
        public FullImageWizardStep(string imageId, string nextText)
        {
            // Neither string is checked, and a null one hashes as 0.
            ImageId = imageId;
            NextText = nextText;
        }

        public string ImageId { get; }

        public string NextText { get; }

        public override bool Equals(object? obj) => obj is FullImageWizardStep other && ImageId == other.ImageId && NextText == other.NextText;

        public override int GetHashCode()
        {
            int hashCode = -1798867667;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ImageId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(NextText);
            return hashCode;
        }
    }
}
