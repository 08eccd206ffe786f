/*
 * Maps each AuxiliaryType value to a selector that matches syntax nodes carrying the corresponding
 * auxiliary annotation type, so callers can find auxiliaries of one kind in a syntax tree.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.Core.SyntaxStructure.Modules;

public static class AuxiliaryModule
{
	public static ISyntaxNodeSelector AuxiliaryTypeToSelector(AuxiliaryType type)
	{
		// Each of the seven listed values gets its own annotation-type selector; any other value
		// falls to a negated AllSelector instead of throwing.
		return type switch
		{
			AuxiliaryType.ClusteredCagr => new AnnotationTypeSelector<ClusteredCagrAuxiliaryAnnotation>(),
			AuxiliaryType.ClusteredValueJump => new AnnotationTypeSelector<ClusteredValueJumpAuxiliaryAnnotation>(),
			AuxiliaryType.LevelDifference => new AnnotationTypeSelector<LevelDifferenceAuxiliaryAnnotation>(),
			AuxiliaryType.StackedCagr => new AnnotationTypeSelector<StackedCagrAuxiliaryAnnotation>(),
			AuxiliaryType.StackedValueJump => new AnnotationTypeSelector<StackedValueJumpAuxiliaryAnnotation>(),
			AuxiliaryType.ValueLine => new AnnotationTypeSelector<ValueLineAuxiliaryAnnotation>(),
			AuxiliaryType.Connector => new AnnotationTypeSelector<ConnectorAuxiliaryAnnotation>(),
			_ => new NotSelector(new AllSelector())
		};
	}
}
