/*
 * Sets one language on a whole presentation by walking its object tree. The walk sets the
 * presentation's default language, then visits every slide's shapes, then each design's slide
 * master custom layouts and their shapes. SetLanguage is the single entry point. Each level loops
 * over its collection and passes the same language down. A grouped shape gets the language in one
 * call instead of being descended into, and any other shape is changed only when it has a text
 * frame.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Process
{
    /// <remarks>
    /// PowerPoint documents are organized hierarchically. This visitor visits all objects in that
    /// hierarchy and sets the language.
    /// </remarks>
    internal static class SetLanguageVisitor
    {
        static void VisitCustomLayout(ICustomLayout customLayout, Language language)
        {
            VisitShapes(customLayout.Shapes, language);
        }

        static void VisitDesign(IDesign design, Language language)
        {
            VisitSlideMaster(design.SlideMaster, language);
        }

        static void VisitDesigns(IDesignCollection designs, Language language)
        {
            foreach (var design in designs)
            {
                VisitDesign(design, language);
            }
        }

        static void VisitPresentation(IPresentation presentation, Language language)
        {
            // Null is checked only here; the collections and nested objects reached below get no
            // null checks.
            if (presentation == null)
                throw new ArgumentNullException("presentation");

            presentation.DefaultLanguageID = language;
            VisitSlides(presentation.Slides, language);
            VisitDesigns(presentation.Designs, language);
        }

        static void VisitShape(IShape shape, Language language)
        {
            if (shape.Type == ShapeType.Group)
            {
                // Returning here means the group's member shapes are never visited one by one by
                // this walk.
                shape.UnsafeSetLanguageIdOnGroup(language);
                return;
            }

            if (shape.HasTextFrame)
            {
                VisitTextFrame(shape.TextFrame2, language);
            }
        }

        static void VisitShapes(IShapeCollection shapes, Language language)
        {
            foreach (var shape in shapes)
            {
                VisitShape(shape, language);
            }
        }

        /// <summary>
        /// The master's custom layouts are visited, but the master's own Shapes collection is not
        /// walked here.
        /// </summary>
        static void VisitSlideMaster(IMaster slideMaster, Language language)
        {
            foreach (var customLayout in slideMaster.CustomLayouts)
            {
                VisitCustomLayout(customLayout, language);
            }
        }

        static void VisitSlide(ISlide slide, Language language)
        {
            VisitShapes(slide.Shapes, language);
        }

        static void VisitSlides(ISlideCollection slides, Language language)
        {
            foreach (var slide in slides)
            {
                VisitSlide(slide, language);
            }
        }

        static void VisitTextFrame(ITextFrame2 textFrame, Language language)
        {
            VisitTextRange(textFrame.TextRange, language);
        }

        static void VisitTextRange(ITextRange textRange, Language language)
        {
            // Setting LanguageID on the frame's whole text range applies the language to all of
            // its text at once.
            textRange.LanguageID = language;
        }

        internal static void SetLanguage(IPresentation presentation, Language language)
        {
            VisitPresentation(presentation, language);
        }
    }
}
