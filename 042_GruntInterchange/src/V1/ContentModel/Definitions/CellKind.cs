namespace Grunt.Interchange.V1.ContentModel.Definitions;

/// <summary>
/// The kind of value a cell holds.
/// </summary>
public enum CellKind
{
    Null,
    Empty = Null,
    Boolean,
    Int64,
    Integer = Int64,
    Double,
    String,
}
