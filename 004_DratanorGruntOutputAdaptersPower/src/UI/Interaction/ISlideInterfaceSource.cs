using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// Allows the SlideInterfaceModel to be loaded with "shapes" from the native slide
    /// </summary>
    public interface ISlideInterfaceSource
    {
        /// <summary>
        /// Native shapes and page-object binders are tracked separately. Each add should be paired
        /// with the matching remove of the same kind.
        /// </summary>
        void AddNativeShape(IObject nativeShape);
        void AddPageObject(IPageObjectBinder pageObjectBinder);
        void RemoveNativeShape(IObject nativeShape);
        void RemovePageObject(IPageObjectBinder pageObjectBinder);
        void Reset();
        /// <summary>
        /// Page settings are supplied on their own, independently of the shapes and binders.
        /// </summary>
        void SetPageSettings(PageSettings settings);
    }
}
