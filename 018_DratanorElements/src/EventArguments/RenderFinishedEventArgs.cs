/*
 * Wraps a RenderResult as event data, set once by the constructor and then read-only.
 */
using Dratanor.Elements.Results;

namespace Dratanor.Elements.EventArguments;

public class RenderFinishedEventArgs(RenderResult renderResults) : EventArgs
{
    public RenderResult RenderResults { get; } = renderResults;
}
