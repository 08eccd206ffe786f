using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Processes.ProjectProcesses;

/// <summary>
/// Gives each page object whose key is in the map the position the map holds for it, in one visit of
/// the project; other page objects pass through unchanged.
/// </summary>
public sealed class SetMultiplePageObjectPositionsProcess : IProcess<Project, Project>
{
    private readonly ImmutableDictionary<PageObjectKey, IPositionDefinition> _positions;

    public SetMultiplePageObjectPositionsProcess(ImmutableDictionary<PageObjectKey, IPositionDefinition> positions)
    {
        _positions = positions ?? throw new ArgumentNullException(nameof(positions));
    }

    public Project Resolve(Project input)
    {
        return input.VisitPageObject<IPageObject>(x =>
            _positions.TryGetValue(x.Key, out var position)
                ? x.WithPosition(position)
                : x);
    }
}
