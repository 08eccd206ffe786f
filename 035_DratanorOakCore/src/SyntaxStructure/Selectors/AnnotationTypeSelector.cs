namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A selector that accepts nodes based on annotation types.
/// </summary>
/// <typeparam name="T">The specified type of annotation.</typeparam>
public sealed class AnnotationTypeSelector<T> : ISyntaxNodeSelector
	where T : notnull
{
	/// <inheritdoc />
	public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) => path.Current.Annotation is T;
}
