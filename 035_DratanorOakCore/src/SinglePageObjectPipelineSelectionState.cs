/*
 * Pairs a page object with the pipeline target for its results, rejecting null for either, and
 * keeps both fixed for the object's lifetime.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core
{
    public sealed class SinglePageObjectPipelineSelectionState
    {
        public SinglePageObjectPipelineSelectionState(IPageObject pageObject, IPipelineTarget<IPageObjectResult> pipelineResult)
        {
            PageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
            PipelineResult = pipelineResult ?? throw new ArgumentNullException(nameof(pipelineResult));
        }

        public IPageObject PageObject { get; }

        public IPipelineTarget<IPageObjectResult> PipelineResult { get; }
    }
}
