/*
 * Pairs the latest project result with the current page highlight selection and feeds each pair
 * through a highlighting pipeline that observers can subscribe to. It starts from the project
 * pipeline's last result and an empty selection, then subscribes to project updates. Whichever
 * side changes, through Handle or Push, is stored and then pushed together with the other side's
 * latest value, so both fields stay current for every push.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.DataServiceProcesses;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Processes.Highlighting;

public class HighlightPipeline : IHighlightPipeline
{
    private readonly IDisposable _subscription;
    private ProjectResult _activeProjectResult;
    private PageHighlight _activeSelection;
    private Pipeline<HighlightProjectComposite, PageHighlightResult> _pipeline;

    public HighlightPipeline(IProjectPipeline projectPipeline, IResultInspector resultInspector)
    {
        var projectResult = projectPipeline.LastResult;
        var process = new HighlightingProcess(resultInspector);

        _pipeline = new(process, new(projectResult, PageHighlight.Empty));

        _activeSelection = PageHighlight.Empty;
        _activeProjectResult = projectResult;

        _subscription = projectPipeline.Subscribe(Handle);
    }

    /// <summary>
    /// Ends the subscription to the project pipeline, so no further project results are pushed.
    /// </summary>
    public void Dispose() => _subscription.Dispose();

    public void Handle(ProjectResult result)
    {
        _activeProjectResult = result;
        _pipeline.Push(new HighlightProjectComposite(_activeProjectResult, _activeSelection));
    }

    public void Push(PageHighlight input)
    {
        _activeSelection = input;
        _pipeline.Push(new HighlightProjectComposite(_activeProjectResult, _activeSelection));
    }

    public IDisposable Subscribe(IObserver<PageHighlightResult> observer) => _pipeline.Subscribe(observer);

    public PageHighlight LastInput => _pipeline.LastInput.Highlight;
    public PageHighlightResult LastResult => _pipeline.LastResult;
}
