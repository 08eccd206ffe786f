/*
 * Positional record for a connector auxiliary drawn between two data points. The record supplies
 * value equality and with-expressions, and the annotation is unfilled in the graphics domain.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record ConnectorAuxiliaryAnnotation(
    ISyntaxNodeProducer Producer,
    ModifierAuxiliaryKey AuxiliaryKey,
    DataPointKey FromKey,
    DataPointKey ToKey,
    ChartDirection ChartDirection
) : IAuxiliarySyntaxAnnotation
{
    public AuxiliaryType AuxiliaryType => AuxiliaryType.Connector;

    public FilterDomain Domain => FilterDomain.Graphics;

    public bool IsFilled => false;
}
