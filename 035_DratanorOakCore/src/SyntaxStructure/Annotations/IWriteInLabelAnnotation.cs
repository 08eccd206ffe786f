namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// A label whose text the user writes in place, such as a chart or axis title.
/// </summary>
public interface IWriteInLabelAnnotation : ILabelAnnotation
{
}
