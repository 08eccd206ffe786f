/*
 * Binds one page object key to a PowerPoint shape and handles updates in two steps. HandleBegin
 * produces a result asynchronously from the page object and an optional render result. HandleEnd
 * then takes that result together with the source of the change.
 */
using Dratanor.Elements.Results;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;
using System;
using System.Threading.Tasks;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IPageObjectBinder : IDisposable
    {
        PageObjectKey PageObjectKey { get; }
        IShape        Shape         { get; }

        Task<PageObjectBinderHandleResult> HandleBegin(IPageObject pageObject, RenderResult? renderResult);
        void HandleEnd(PageObjectBinderHandleResult taskResult, GatedProjectPipelineSource source);
    }
}
