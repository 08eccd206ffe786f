/*
 * Output adapter for PowerPoint that also resolves session binders per presentation. It exposes
 * the application and a buildable thread context gateway, and it is disposable.
 */
using Dratanor.Office.Augmentation;
using Dratanor.Oak.Core.Adapters;
using Dratanor.PowerPoint.Augmentation;
using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public interface IPowerPointAdapter : IOutputAdapter, ISessionBinderResolver, IDisposable
    {
        IApplication Application { get; }
        IBuildableThreadContextGateway BuildableThreadContextGateway { get; }
    }
}
