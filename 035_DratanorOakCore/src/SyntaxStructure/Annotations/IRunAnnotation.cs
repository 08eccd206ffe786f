namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// A run of text, number or date inside a paragraph; its data pointer gives the run.
/// </summary>
public interface IRunAnnotation : ISyntaxNodeAnnotation
{
    IDataPointer DataPointer { get; }
}
