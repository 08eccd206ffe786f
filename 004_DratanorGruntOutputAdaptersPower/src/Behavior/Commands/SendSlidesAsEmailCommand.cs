/*
 * Emails the selected slides. A copy of the active presentation is saved to the temp folder under
 * a name that states the slide count. Every unselected slide is then deleted from that copy, and
 * if any slides remain, an email draft with the copy attached is composed and previewed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Outlook;
using Dratanor.PowerPoint.Augmentation;
using Presentation = Dratanor.PowerPoint.Augmentation.Presentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Commands
{
    /// <summary>
    /// Carries the adapter whose application the handler works on; a null adapter is rejected at
    /// construction.
    /// </summary>
    public class SendSlidesAsEmailCommand
    {
        public SendSlidesAsEmailCommand(PowerPointAdapter outputAdapter)
        {
            OutputAdapter = outputAdapter ?? throw new System.ArgumentNullException(nameof(outputAdapter));
        }

        public PowerPointAdapter OutputAdapter { get; }
    }
    internal class SendSlidesAsEmailCommandHandler : ICommandHandler<SendSlidesAsEmailCommand>
    {
        /// <summary>
        /// Keeps the selected slide or slides, or the active slide when there is no slide
        /// selection. Returns the zero-based indexes of all other slides in ascending order and
        /// outputs the count of kept slides.
        /// </summary>
        private IEnumerable<int> GetIndexesOfSlidesToRemove(IDocumentWindow documentWindow, out int slidesToKeepCount)
        {
            IEnumerable<ISlide> slidesToKeep;
            if (documentWindow.Selection is ISingleSlideSelection singleSlide)
            {
                slidesToKeep = new[] { singleSlide.Slide };
            }
            else if (documentWindow.Selection is IMultipleSlidesSelection multiSlide)
            {
                slidesToKeep = multiSlide.Slides;
            }
            else
            {
                slidesToKeep = new[] { documentWindow.ActiveSlide };
            }

            var slides = documentWindow.Presentation.Slides;
            var excludedIndexes = new List<int>();
            for (int i = 0; i < slides.Count; i++)
            {
                if (!slidesToKeep.Contains(slides.ElementAt(i)))
                {
                    excludedIndexes.Add(i);
                }
            }

            slidesToKeepCount = slidesToKeep.Count();
            return excludedIndexes;
        }
        public void Execute(SendSlidesAsEmailCommand command)
        {
            IApplication application = command.OutputAdapter.Application;
            var indexes = GetIndexesOfSlidesToRemove(application.ActiveWindow.DocumentWindow, out var count);

            var filename = (application.ActiveWindow.DocumentWindow.Presentation as Presentation).Name.Replace(".pptx", "");
            // A count of 1 gives (1 Slide) and 3 gives (3 Slides), so a deck named Deck becomes
            // Deck (3 Slides).pptx.
            var suffix = $"({count} Slide{(count > 1 ? "s" : "")})";
            string tempFileName = Path.Combine(Path.GetTempPath(), $"{filename} {suffix}.pptx");
            application.ActiveWindow.DocumentWindow.Presentation.SaveCopyAs(tempFileName);
            
            var copy = application.Presentations.Open(tempFileName, false);
            if (indexes != null)
            {
                // Deleting from the highest index down keeps the remaining indexes valid; in
                // ascending order, each deletion would shift every later slide down by one.
                foreach (int index in indexes.Reverse())
                {
                    copy.Slides.ElementAt(index).Delete();
                }
            }
            copy.Save();
            var remainingSlides = copy.Slides.Count;
            copy.Close();
            // The email is composed only when the saved copy still has slides.
            if (remainingSlides > 0)
            {
                Dratanor.Outlook.Application.ComposeAndPreview("Grunt presentation", string.Empty, tempFileName);
            }
        }
    }
}
