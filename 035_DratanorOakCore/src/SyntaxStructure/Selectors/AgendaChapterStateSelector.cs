using System.Collections.Immutable;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A selector that accepts nodes based on their agenda chapter state (active, inactive, or both)
/// and/or specific chapter keys.
/// </summary>
/// <param name="includeActive">Whether to accept active chapters.</param>
/// <param name="includeInactive">Whether to accept inactive chapters.</param>
/// <param name="targetedKeys">Chapter keys to target. If empty, accepts all matching chapters regardless of key.</param>
public sealed class AgendaChapterStateSelector(
	Boolean includeActive,
	Boolean includeInactive,
	ImmutableArray<AgendaStructureChapterKey> targetedKeys) : ISyntaxNodeSelector
{
	/// <inheritdoc />
	public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
		if (path.Current.Annotation is not AgendaChapterAnnotation agendaChapterAnnotation)
			return false;

		// Both flags false rejects every chapter; both true accepts either state.
		if (!((includeActive && agendaChapterAnnotation.IsActive) || (includeInactive && !agendaChapterAnnotation.IsActive)))
			return false;

		// An empty key list means no key filter; otherwise the chapter's key must be among the
		// targeted keys.
		return targetedKeys.IsEmpty || targetedKeys.Contains(agendaChapterAnnotation.AgendaChapterKey);
	}

	/// <summary>
	/// A selector that accepts active chapter nodes.
	/// </summary>
	public static AgendaChapterStateSelector Active = new(includeActive: true, includeInactive: false, ImmutableArray<AgendaStructureChapterKey>.Empty);

	/// <summary>
	/// A selector that accepts inactive chapter nodes.
	/// </summary>
	public static AgendaChapterStateSelector AllInactive = new(includeActive: false, includeInactive: true, ImmutableArray<AgendaStructureChapterKey>.Empty);

	/// <summary>
	/// A selector that accepts both active and inactive chapter nodes.
	/// </summary>
	public static AgendaChapterStateSelector All = new(includeActive: true, includeInactive: true, ImmutableArray<AgendaStructureChapterKey>.Empty);

	/// <summary>
	/// Creates a selector that accepts inactive chapter nodes for the specified keys.
	/// </summary>
	/// <param name="keys">The chapter keys to target.</param>
	/// <returns>A selector that accepts inactive chapters with the specified keys.</returns>
	public static AgendaChapterStateSelector Inactive(IEnumerable<AgendaStructureChapterKey> keys) =>
		new(includeActive: false, includeInactive: true, keys.ToImmutableArray());
}
