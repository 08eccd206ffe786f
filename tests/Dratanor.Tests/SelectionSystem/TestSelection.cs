using Dratanor.SelectionSystem;

namespace Dratanor.Tests.SelectionSystem;

/// <summary>A selection node named by a path such as "chart/series", whose parent is the path's head.</summary>
internal class TestSelection(string path) : ISelectionNode
{
    public string Path { get; } = path;

    public ISelectionNode CreateParentSelection()
    {
        int slash = Path.LastIndexOf('/');
        return slash < 0 ? null : new TestSelection(Path[..slash]);
    }

    public bool IsSame(ISelection selectionContainer) => selectionContainer is TestSelection other && other.Path == Path;

    public override string ToString() => Path;
}

/// <summary>A second kind of node, for the type filters.</summary>
internal sealed class OtherSelection(string path) : TestSelection(path);
