using System.Collections.Immutable;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A selector that accepts nodes based on their column key.
/// </summary>
public sealed class AgendaColumnSelector(ImmutableArray<AgendaStructureColumnKey> targetedKeys) : ISyntaxNodeSelector
{
	/// <summary>
	/// A selector that accepts all column nodes.
	/// </summary>
	public static AgendaColumnSelector All = new([]);

	/// <summary>
	/// Creates a selector that accepts only the specified column key.
	/// </summary>
	/// <param name="key">The column key to target.</param>
	/// <returns>A new selector targeting only the specified column.</returns>
	public static AgendaColumnSelector Column(AgendaStructureColumnKey key) => new([key]);

	/// <summary>
	/// Gets the columns this selector targets. If empty, all columns are targeted.
	/// </summary>
	public ImmutableArray<AgendaStructureColumnKey> TargetedKeys => targetedKeys;

	/// <inheritdoc />
	public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) =>
		path.Current.Annotation is AgendaColumnAnnotation annotation && (targetedKeys.IsEmpty || targetedKeys.Contains(annotation.ColumnKey));
}
