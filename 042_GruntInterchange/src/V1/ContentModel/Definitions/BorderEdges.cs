namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The edges a border rule draws.
/// </summary>
public sealed class BorderEdges
{
    public bool North { get; set; }

    public bool South { get; set; }

    public bool East { get; set; }

    public bool West { get; set; }

    public bool InnerVertical { get; set; }

    public bool InnerHorizontal { get; set; }
}
