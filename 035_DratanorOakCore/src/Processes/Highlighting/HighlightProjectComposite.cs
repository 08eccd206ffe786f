/*
 * Pairs a project result with a page highlight selection as one pipeline input; the constructor
 * throws ArgumentNullException if either is null.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.Highlighting;

public class HighlightProjectComposite
{
    public HighlightProjectComposite(ProjectResult projectResult, PageHighlight selection)
    {
        ProjectResult = projectResult ?? throw new ArgumentNullException(nameof(projectResult));
        Highlight = selection ?? throw new ArgumentNullException(nameof(selection));
    }

    public PageHighlight Highlight { get; }
    public ProjectResult ProjectResult { get; }
}
