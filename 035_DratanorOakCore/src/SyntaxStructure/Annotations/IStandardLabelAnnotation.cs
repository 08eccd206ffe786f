/*
 * Label annotation that also supplies a label placement.
 */
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface IStandardLabelAnnotation : ILabelAnnotation
{
    ILabelPlacement LabelPlacement { get; }
}
