using Dratanor.Grunt.OutputAdapters.PowerPoint;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Storage;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;

namespace Dratanor.Tests.Adapter;

internal sealed partial class ComposedWindow
{
    /// <summary>
    /// The session bound to its presentation as 004's adapter binds each open presentation (SessionBinderFactory over
    /// the location resolver factory 004 registers); the binder of the presentation's one window is this window.
    /// </summary>
    public SessionBinder BindSession() => new SessionBinderFactory(
        FakeHost.Create<IWindowBinderFactory>(("Create", (Func<ISession, IProjectBinder, IDocumentWindow, IProjectLocationResolver, INativeFinder, IPageNameService, IWindowBinder>)(
            (_, _, documentWindow, _, _, _) => FakeHost.Create<IWindowBinder>(("DocumentWindow", documentWindow), ("Window", Window))))),
        new PowerPointFileLocationResolverFactory(Container.GetInstance<IFileService>())).Create(Session, Binder);
}
