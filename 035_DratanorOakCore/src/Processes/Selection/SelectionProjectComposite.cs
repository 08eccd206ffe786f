/*
 * Bundles a project result with a page selection to form the single input of SelectionProcess; the
 * constructor rejects null for either one.
 */
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectionProjectComposite
{
    public SelectionProjectComposite( ProjectResult projectResult, PageSelection selection )
    {
        ProjectResult = projectResult ?? throw new ArgumentNullException( nameof( projectResult ) );
        Selection = selection ?? throw new ArgumentNullException( nameof( selection ) );
    }

    public ProjectResult ProjectResult { get; }

    public PageSelection Selection { get; }
}
