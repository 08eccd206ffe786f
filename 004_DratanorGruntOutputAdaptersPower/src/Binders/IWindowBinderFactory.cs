/*
 * Creates a window binder for one document window of a session. It is given the project binder and
 * services for project location, native slide and shape lookup, and page naming.
 */
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Storage;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IWindowBinderFactory
    {
        IWindowBinder Create(ISession session, IProjectBinder projectBinder, IDocumentWindow documentWindow,
                             IProjectLocationResolver projectLocationResolver, INativeFinder nativeFinder,
                             IPageNameService slideNameService);
    }
}
