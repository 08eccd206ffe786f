/*
 * Answers label queries against the pipeline's most recent project result by forwarding each call
 * to ILabelInspection.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Labeling;

/// <summary>Inspector for labels, using the last <see cref="Dratanor.Oak.Core.Processes.ProjectResult"/>.</summary>
public class LabelInspector(IProjectPipeline projectPipeline, ILabelInspection labelInspection) : ILabelInspector
{
    /// <summary>
    /// LastResult is read on every call, so each answer reflects whatever the pipeline last
    /// produced.
    /// </summary>
    public LabelInfo? FindInfo(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, Boolean withTextAlignment) =>
        labelInspection.FindInfo(projectPipeline.LastResult, pageObjectKey, nodePath, withTextAlignment);

    public LabelInfo? FindInfo(PageObjectKey pageObjectKey, ISyntaxNodeSelector selector, Boolean withTextAlignment) =>
        labelInspection.FindInfo(projectPipeline.LastResult, pageObjectKey, selector, withTextAlignment);
}
