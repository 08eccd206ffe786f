using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A selector for selecting axis annotations according to their <see cref="Position" />.
/// </summary>
/// <param name="position">The <see cref="Position" /> to accept.</param>
public sealed class AxisPositionSelector(Position position) : ISyntaxNodeSelector
{
	/// <summary>
	/// Gets the position.
	/// </summary>
	/// <value>
	/// An instance of <see cref="Position" />.
	/// </value>
	public Position Position { get; } = position;

	/// <inheritdoc />
	public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
		// A category axis has no stored position; it is Left for a horizontal chart and Bottom
		// otherwise.
		Position? locationToTest = path.Current.Annotation switch
		{
			CategoryAxisAnnotation ca => ca.ChartDirection == ChartDirection.Horizontal ? Position.Left : Position.Bottom,
			ValueAxisAnnotation va => va.Position,
			_ => null
		};

		// Other annotations give null, which never equals the non-null position, so they are
		// rejected.
		return locationToTest == Position;
	}
}
