using System;
using System.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    /// <summary>
    /// Bakes a presentation: its page objects stay as the pictures their shapes show, but lose the
    /// tags that bind them to the add-in (all named from GRUNT), so the presentation holds plain PowerPoint content.
    /// Progress is reported slide by slide.
    /// </summary>
    public sealed class BakingOven : IBakingOven
    {
        /// <summary>
        /// Every tag of the add-in's own starts so, the numbered parts of long values included.
        /// </summary>
        private const string c_tagPrefix = "GRUNT";

        public void BakePresentation(IPresentation presentation, IProgressRecording progress)
        {
            var slides = presentation.Slides.ToArray();
            for (var i = 0; i < slides.Length; i++)
            {
                progress.Report(ProgressState.Create("Baking", (double)i / slides.Length, i, slides.Length));
                slides[i].SynchronizeShapes();
                foreach (var shape in slides[i].Shapes)
                {
                    RemoveBindingTags(shape.Tags);
                }

                RemoveBindingTags(slides[i].Tags);
            }

            RemoveBindingTags(presentation.Tags);
            progress.Report(ProgressState.Create("Baking", 1, slides.Length, slides.Length));
        }

        private static void RemoveBindingTags(ITags tags)
        {
            for (var i = tags.Count - 1; i >= 0; i--)
            {
                var name = tags.GetNameByIndex(i);
                if (name.StartsWith(c_tagPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    tags.DeleteByName(name);
                }
            }
        }
    }
}
