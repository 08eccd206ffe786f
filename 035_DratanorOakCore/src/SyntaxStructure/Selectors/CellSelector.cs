/*
 * Accepts a syntax node path only when its closest cell annotation carries the structure key given
 * at construction.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class CellSelector:ISyntaxNodeSelector
{
	private readonly CellStructureKey _cellKey;

	#region Constructors

	public CellSelector(CellStructureKey cellKey)
	{
		_cellKey = cellKey;
	}

	#endregion

	#region Methods

	public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
		// Only the closest annotation is compared, so outer cell annotations on the path cannot
		// match; the ambient context and property resolver are not used.
		var cellAnnotation = path.GetClosestAnnotationOfType<CellSyntaxAnnotation>();
			
		// A path without any cell annotation never matches.
		if (cellAnnotation is null)
			return false;
			
		return _cellKey == cellAnnotation.StructureKey;
	}

	#endregion

}
