using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    /// <summary>
    /// Represents a slide and corresponding data bindings from a 
    /// serialized document.
    /// </summary>
    public class MergeSlideVariant
    {
        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="pageBinding">The page binding</param>
        /// <param name="page">The page</param>
        public MergeSlideVariant(PageBinding pageBinding, Page page)
        {
            PageBinding = pageBinding;
            Page = page;
        }

        /// <summary>
        /// The page binding
        /// </summary>
        public PageBinding PageBinding { get; }

        /// <summary>
        /// The page
        /// </summary>
        public Page Page { get; }

    }
}
