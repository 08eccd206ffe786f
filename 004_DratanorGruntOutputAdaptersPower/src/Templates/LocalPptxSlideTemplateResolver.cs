/*
 * Resolves local PPTX slide pointers into slide data templates. The untyped GetTemplate checks and
 * casts the pointer, then hands it to the typed overload. That overload wraps the pointer's key,
 * the pointer itself and its slide index without opening the file.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Templates;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public sealed class LocalPptxSlideTemplateResolver : ITemplateResolver<LocalPptxSlideTemplatePointer>
    {
        public bool CanHandle(ITemplatePointer pointer)
        {
            return pointer is LocalPptxSlideTemplatePointer;
        }

        public async Task<ITemplate> GetTemplate(LocalPptxSlideTemplatePointer pointer)
        {
            return new PowerPointSlideDataTemplate(pointer.Key, pointer, pointer.Index);
        }

        public Task<ITemplate> GetTemplate(ITemplatePointer pointer)
        {
            if (pointer == null)
                throw new ArgumentNullException("pointer");
            var p = (pointer as LocalPptxSlideTemplatePointer);
            // A pointer of any other type is rejected here, so the typed overload never receives
            // null.
            if (p == null)
                throw new InvalidOperationException($"Unsupported pointer type: [{pointer.GetType()}]. Expected [{typeof(LocalPptxSlideTemplatePointer)}]");
            return GetTemplate(p);
        }
    }
}
