/*
 * Copies one slide from a template's PPTX file into the open presentation, right after the active
 * slide, and selects it. Insert first checks that the template and its pointer are the local PPTX
 * kinds. It then requires an active slide and does the copy through the injected document window.
 */
using System;
using System.Linq;
using Dratanor.Office.Augmentation;
using Dratanor.Oak.Core.Templates;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public sealed class PowerPointSlideDataTemplateInserter : ITemplateInserter
    {
        private readonly IDocumentWindow _documentWindow;

        public PowerPointSlideDataTemplateInserter(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow;
        }

        public bool CanInsert(ITemplate template)
        {
            return template is PowerPointSlideDataTemplate;
        }

        public void Insert(ITemplate template)
        {
            var dt = (template as PowerPointSlideDataTemplate);
            if (dt == null)
                throw new NotSupportedException($"Template type is not supported {template}");
            var ptr = (dt.Pointer as LocalPptxSlideTemplatePointer);
            if (ptr == null)
                throw new NotSupportedException($"Template pointer type is not supported {dt.Pointer}");
            var activeSlide = _documentWindow.ActiveSlide;
            if (activeSlide == null)
                throw new InvalidOperationException("No active slide");
            // Example: with slide 3 active, the copied slide is inserted at position 4.
            var targetInsertSlide = activeSlide.Index + 1;
            var sourceSlideIndex = dt.SlideIndex;
            
            // Start and end slide are the same index, so exactly one source slide is copied.
            _documentWindow.Presentation.Slides.InsertFromFile(ptr.PptxFile.FullName, targetInsertSlide, sourceSlideIndex, sourceSlideIndex);

            var target = _documentWindow.Presentation.Slides.ElementAt(targetInsertSlide);

            target.Select();
        }
    }
}
