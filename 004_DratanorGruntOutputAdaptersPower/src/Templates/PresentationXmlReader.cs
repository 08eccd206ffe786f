/*
 * Reads slide titles straight from a presentation package with the Open XML SDK. The public
 * GetSlideTitles opens the file and walks the slide id list in order. It resolves each id to its
 * slide part and joins the text of that slide's title placeholders. Slides lacking a part, a slide
 * or title text get a generated name, and any failure yields an empty array.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.IO;
using Dratanor.Logging;
using Dratanor.PowerPoint.Augmentation.Exceptions;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using Shape = DocumentFormat.OpenXml.Presentation.Shape;
using Paragraph = DocumentFormat.OpenXml.Drawing.Paragraph;
using Text = DocumentFormat.OpenXml.Drawing.Text;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public sealed class PresentationXmlReader : IPresentationReader
    {
        private readonly IFileSystem _fileSystem;

        public PresentationXmlReader(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        /// <summary>
        /// Uses the zero-based index, so an untitled first slide is named "Slide 0".
        /// </summary>
        private (int Index, string Title) EmptyTitleSlide(int index)
        {
            return (index, string.Format("Slide {0}", index));
        }

        private (int Index, string Title) GetSlideTitle(int index, SlideId slideId, PresentationPart presentationPart)
        {
            // A slide id without a relationship id, or one that does not resolve to a SlidePart,
            // falls back to the generated name.
            if (slideId.RelationshipId != null)
            {
                SlidePart part = presentationPart.GetPartById(slideId.RelationshipId) as SlidePart;
                if (part != null)
                    return GetSlideTitle(index, part);
            }
            return EmptyTitleSlide(index);
        }

        private (int Index, string Title) GetSlideTitle(int index, SlidePart slidePart)
        {
            if (slidePart.Slide != null)
            {
                // Collects the text runs of every title shape, trims each and drops blanks; a
                // title with runs "Q3 " and "Results" becomes "Q3 Results".
                string[] array = slidePart.Slide.Descendants<Shape>().Where((x => IsTitleShape(x))).SelectMany((x => x.TextBody.Descendants<Paragraph>())).SelectMany((x => x.Descendants<Text>())).Select((x => x.Text.Trim())).Where((x => !string.IsNullOrEmpty(x))).ToArray();
                return array.IsEmpty() ? EmptyTitleSlide(index) : (index, string.Join(" ", array));
            }
            return EmptyTitleSlide(index);
        }

        private ImmutableArray<(int Index, string Title)> GetSlideTitles(PresentationDocument presentationDocument)
        {
            if (presentationDocument == null)
                throw new ArgumentNullException(nameof(presentationDocument));
            PresentationPart presentationPart = presentationDocument.PresentationPart;
            if (presentationPart != null)
            {
                Presentation presentation = presentationPart.Presentation;
                if (presentation != null && presentation.SlideIdList != null)
                    return presentation.SlideIdList.Elements<SlideId>().Select((x, i) => GetSlideTitle(i, x, presentationPart)).ToImmutableArray();
            }
            return ImmutableArray<(int, string)>.Empty;
        }

        /// <summary>
        /// Only Title and CenteredTitle placeholders count; a shape missing any level of its
        /// non-visual properties is not a title.
        /// </summary>
        private bool IsTitleShape(Shape shape)
        {
            if (shape == null || shape.NonVisualShapeProperties == null || shape.NonVisualShapeProperties.ApplicationNonVisualDrawingProperties == null)
                return false;
            PlaceholderShape firstChild = shape.NonVisualShapeProperties.ApplicationNonVisualDrawingProperties.GetFirstChild<PlaceholderShape>();
            if (firstChild != null && firstChild.Type != null)
            {
                PlaceholderValues? type = firstChild.Type;
                if (type == PlaceholderValues.Title || type == PlaceholderValues.CenteredTitle)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The first tuple element, named slideId, holds the zero-based list position passed down
        /// from the private overload.
        /// </summary>
        public ImmutableArray<(int slideId, string slideTitle)> GetSlideTitles(string filePath)
        {
            try
            {
                // The package is opened read-only; the stream is disposed together with the
                // document.
                using (var stream = _fileSystem.OpenRead(filePath))
                using (PresentationDocument document = PresentationDocument.Open(stream, false))
                    return GetSlideTitles(document);
            }
            catch (Exception ex)
            {
                // A BrokenPresentationException is swallowed silently while other exceptions are
                // logged; both return an empty array.
                if (!(ex is BrokenPresentationException))
                    Logger.Log(ex);
                return ImmutableArray<(int, string)>.Empty;
            }
        }
    }
}
